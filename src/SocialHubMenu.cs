/*
 * Runs the social hub menu: it shows the player's gang profile and switches to gang creation or to
 * the search tab. It also keeps two badge counters, one for gang invites and one for friend
 * invites. Init computes both badges once, and static GameManager events then refresh them.
 * OnDestroy undoes every subscription that Init made and shows the HUD buttons again after Init
 * hid them. Only one hub lives at a time.
 */
using UnityEngine;

public class SocialHubMenu : MenuWindow
{
    public GangProfile	_profilePanel;
    public CreateGang	_creationPanel;
    public SearchPanel	_searchPanel;
    public FriendsPanel	_friendsPanel;
    
    public GameObject	_createGang;
    public GameObject	_searchGang;

    public GameObject	_gangIndicator;
    public UILabel		_gangIndicatorLabel;

    public GameObject	_friendsIndicator;
    public UILabel		_friendsIndicatorLabel;

    public DisplayRudder	_rudder;
    
    #region Instance

    /// <summary>
    /// Holds the most recently initialised menu. SetInstance destroys any earlier one, so at most
    /// one hub survives.
    /// </summary>
    static private SocialHubMenu __i;
    static public SocialHubMenu Instance { get { return __i; } }

	#endregion

    protected override void Init()
    {
        if (_rudder)
        {
            _rudder.Init(_rudder.gameObject);
        }

		// This must run before the badge updates, because a hub that already exists loses its
		// whole GameObject here.
		SetInstance();
        
		ShowProfile();

        if (_createGang != null)
        {
            UIEventListener.Get(_createGang).onClick += CreateGang;
        }

        if (_searchGang != null)
        {
            UIEventListener.Get(_searchGang).onClick += SearchGang;
        }

        if (_tabGroup != null)
        {
            _tabGroup.OnChange += OnTabChanged;
        }

        UpdateGangIndicator();
        OnUpdateFriendInvite();

        GameManager.onGangInvitationsLoaded += OnUpdateFriendInvite;
        GameManager.onNotificationsLoaded += OnUpdateFriendInvite;
		GameManager.onMyTribeLoaded += UpdateGangIndicator;
		GameManager.onMyTribeLoaded += UpdateGangIndicator;
        
        HUDElement.HideAllHudButtons();
    }
    
	void OnDestroy()
	{
		if (_createGang != null)
		{
			UIEventListener.Get(_createGang).onClick -= CreateGang;
		}
		
		if (_searchGang != null)
		{
			UIEventListener.Get(_searchGang).onClick -= SearchGang;
		}
		
		if (_tabGroup != null)
		{
			_tabGroup.OnChange -= OnTabChanged;
		}

        if (GameManager.Instance)
        {
            GameManager.onGangInvitationsLoaded -= OnUpdateFriendInvite;
            GameManager.onNotificationsLoaded -= OnUpdateFriendInvite;
            GameManager.onMyTribeLoaded -= UpdateGangIndicator;
            GameManager.onMyTribeLoaded -= UpdateGangIndicator;
        }

        HUDElement.ShowAllHudButtons();
    }
    
	void SetInstance()
    {
		if (__i != null)
		{
			Destroy(__i.gameObject);
		}
		
		__i = this;
    }
    
    public void ShowProfile()
    {
		// Hides the creation panel so the profile is the only content, then reloads the profile
		// from the player's current tribe ID.
		NGUITools.SetActive(_creationPanel.gameObject, false);

		_profilePanel.UpdateGangInfo(GameManager.Instance.GetTribeId());
    }
    
    public void HideProfile()
    {
        _profilePanel.Hide();
    }	
    
    public void UpdateGangIndicator()
    {
        // Unity's overloaded equality reports a destroyed component as null. A static event that
        // fires after this menu is destroyed therefore returns here instead of touching missing
        // widgets.
        if(this == null)
        {
            return;
        }

		if (!GameManager.Instance || !_gangIndicatorLabel)
		{
			NGUITools.SetActive(_gangIndicator, false);
			return;
		}


        int Count = 0;

		// Example: a player with no gang and 2 pending gang invitations sees "2". In a gang, only
		// officers and leaders see TribeInvites, so a plain member's badge stays hidden.
		if (string.IsNullOrEmpty(GameManager.Instance.GetTribeId()))
		{
            Count = GameManager.Instance.GetGangInvitations().Count;
		}
		else
		{
            TribeBasicInfo tribe = GameManager.Instance.GetMyTribe();

			if (tribe.role == BaseTribePanel.TribeRole.OFFICER || GameManager.Instance.GetMyTribe().role == BaseTribePanel.TribeRole.LEADER)
			{
                Count = GameManager.Instance.GetPendingRequests().Count;
			}
		}

		if (Count > 0)
		{
            NGUITools.SetActive(_gangIndicator, true);
			_gangIndicatorLabel.text = Count.ToString();
		}
		else
		{
            NGUITools.SetActive(_gangIndicator, false);
		}
	}
    
    #region Friends Accept/Reject
    /// <summary>
    /// Init uses this parameterless form. The string form matches the event signatures and ignores
    /// its argument.
    /// </summary>
    void OnUpdateFriendInvite()
    {
        OnUpdateFriendInvite(string.Empty);
    }

    void OnUpdateFriendInvite(string s)
    {
        if(this == null)
        {
            return;
        }

		if (_friendsIndicator && _friendsIndicatorLabel)
		{
			int FriendCount  = GameManager.Instance.incomingFriendRequests.Count;

			if (FriendCount > 0)
			{
                NGUITools.SetActive(_friendsIndicator, true);
				_friendsIndicatorLabel.text = FriendCount.ToString();
			}
			else
			{
				NGUITools.SetActive(_friendsIndicator, false);
			}
		}
    }
    
    public void RemoveFriendInvite(GameObject go)
    {
        _friendsPanel.RemoveFriend(go);
    }
    #endregion
    
    #region Creation
    /// <summary>
    /// Both creation entry points take a GameObject only to match the NGUI click delegate. The
    /// argument is never read, which is why OpenCreateGang can pass null.
    /// </summary>
    public void ModifyGang(GameObject go)
    {
		HideProfile();
        _creationPanel.InitTribeCreation(true);
    }
    
    void CreateGang(GameObject go)
    {
		HideProfile();
        _creationPanel.InitTribeCreation(false);
    }
    #endregion
    
    #region Search
    public void SearchGang(GameObject go)
    {
        // Set Tab
        SetTabActive(2);
        // Tab 2 is the search tab, and the search type is set once the tab is active.
        _searchPanel.SetSearchType(SearchPanel.eSearchType.GANG);
    }
    
    public void SearchPlayer(GameObject go)
    {
        // Set Tab
        SetTabActive(2);
        _searchPanel.SetSearchType(SearchPanel.eSearchType.PLAYER);
    }
    #endregion

    public void OpenCreateGang()
    {
        SetTabActive(1);
        CreateGang(null);
    }
    
    /// <summary>
    /// Any tab change hides the rudder. Moving to tab 0 or 1 resets the search panel to NONE, while
    /// other tabs keep the type set by SearchGang or SearchPlayer.
    /// </summary>
    void OnTabChanged(int nState)
    {
        if (_rudder)
        {
            _rudder.SetActive(false);
        }
        
        switch (nState)
        {
			case 0:
			case 1:
				_searchPanel.SetSearchType(SearchPanel.eSearchType.NONE);
				break;
        }
    }
}
