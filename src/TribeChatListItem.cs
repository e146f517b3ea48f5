/*
 * Drives one chat row in the social hub: its labels, rank text, sender emblem and the expandable
 * panel of player actions. The owner calls one setup method first: SetPlayerItem for plain player
 * rows, SetTribeItem for clan rows, which also waits for the TribeChatHandler's roles to decide
 * which promote, demote and kick buttons to show, or SetMessageItem for clan link rows. Refresh
 * then fills the labels from a ChatItem and starts SetRole, which uses the chat and handler stored
 * earlier. Clicking follows a link or toggles the options and tells the parent SocialHubChat;
 * action components call RefreshCallback after a change.
 */
using UnityEngine;

public class TribeChatListItem : BaseTribePanel
{
    public GameObject           PlayerOptions;
    public GameObject           TribeOptions;
    public GameObject           InfoButton;
    public GameObject           KickButton;
    public GameObject           PromoteButton;
    public GameObject           DemoteButton;
    public GameObject           TribeObject;
    public GameObject           GiftButton;
    public GameObject           ReportButton;
    public GameObject           ShowMoreArrow;
    public GangLogo             Logo;
    public UILabel              RankLabel;
    public UISprite             greyBg;

    /// <summary>
    /// True only for rows set up by SetMessageItem; these get a green message and, when clicked,
    /// open a clan profile or shop instead of expanding.
    /// </summary>
    private bool                isTribeLink;
    private string              senderId;
    private string              senderName;
    private string              tribe;
    /// <summary>
    /// True when the sender is the local player; such rows never show gift or option buttons, and
    /// reporting does nothing.
    /// </summary>
    private bool                isMyself;
    private SocialHubChat.ChatType   chatType;
    private bool                expanded;

    private PromoteMember       PromoteAction;
    private DemoteMember        demoteAction;
    private KickMember          kickMemberAction;
    private TribeChatHandler    tribeChat;
    private ChatItem            chat;
    private SocialHubChat       ms_parentPanel                    = null;

    public SocialHubChat parentPanel
    {
        get { return ms_parentPanel; }
        set { ms_parentPanel = value; }
    }


    private void OnDestroy()
    {
        if (InfoButton)
        {
            UIEventListener.Get(InfoButton).onClick -= OnInfoButtonClicked;
        }

        if(GiftButton)
        {
            UIEventListener.Get(GiftButton).onClick -= OnGiftButtonClicked;
        }

        if(ReportButton)
        {
            UIEventListener.Get(ReportButton).onClick -= OnReportButtonClicked;
        }
    }

    private void Awake()
    {
        if (InfoButton)
        {
            UIEventListener.Get(InfoButton).onClick += OnInfoButtonClicked;
        }

        if(GiftButton)
        {
            UIEventListener.Get(GiftButton).onClick += OnGiftButtonClicked;
        }

        if(ReportButton)
        {
            UIEventListener.Get(ReportButton).onClick += OnReportButtonClicked;
        }

        // Every row starts collapsed, with its option, gift and info buttons hidden.
        Collapse();
    }

    private void OnReportButtonClicked(GameObject go)
    {
        if(isMyself)
            return;

        if(NetworkManager.m_OfflineMode)
        {
            GUIManager.Instance.ShowNoInternetPopup(true);
            return;
        }

        string text = null;

        // The message label is looked up on the parent transform; if none is found, text stays
        // null and is sent that way.
        Transform t = transform.parent.FindChild("message");
                UILabel lbl = (t != null) ? t.GetComponent<UILabel>() : null;
                if (lbl)
                {
                    text = lbl.text;
                }

        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        json.AddField("player_id", senderId);
        json.AddField("message", text);

        // The report is sent with no callback, and the confirmation below appears without waiting
        // for an answer.
        NetworkManager.Instance.Send_Request(new PostRequest("embeds/insertTribeReportedMessages?platform=" + GameManager.Instance.GetPlayerId(), new System.Collections.Hashtable
            {
                { "data", json.Print(false)}
            }, null, false));

        if(ReportButton)
        {
            
            UIButton btn = ReportButton.GetComponent<UIButton>();
            if (btn)
            {
                // Disabling the button stops further reports from this row.
                btn.isEnabled = false;
            }
        }


        string message = Language.Get("WAS_REPORTED");
        GUIManager.Instance.ShowImportantMessage(ref message);
    }

    private void OnGiftButtonClicked(GameObject go)
    {
        GUIManager.Instance.ShowSendGiftDialog(senderId);
    }

    private void OnInfoButtonClicked(GameObject go)
    {
        GUIManager.Instance.OpenProfile(senderId, PanelContainer.ContainerID.PLAYERPROFILE);
    }

    private void OnClick()
    {
        if (chatType == SocialHubChat.ChatType.PlayerChat)
            return;

        if (isTribeLink)
        {
            // ownedMadAlchemist links open the Mad Alchemist building, select its tab at index 2
            // and pick the Gang category; the click stops quietly if the player has no such
            // building or its window does not open.
            if(chat.messageType == "ownedMadAlchemist")
            {
                Building alchemistBuilding = Building.GetBuilding (eBuildingType.MAD_ALCHEMIST);
                
                if (!alchemistBuilding)
                    return;
                
                BuildingPanel panel = alchemistBuilding.OpenBuildingWindow();
                if (!panel)
                    return;
                
                UITab tab = panel.SelectTab(2);

                BuildingMadAlchemist shopPanel = tab.GetComponentInChildren<BuildingMadAlchemist>();
                shopPanel.ParentBuilding = alchemistBuilding;
                
                if (shopPanel)
                {
                    shopPanel.SelectCategory(PowerupCategory.Gang);
                }
            }
            else
            {
                GUIManager.Instance.OpenProfile(GameManager.Instance.GetTribeId(), PanelContainer.ContainerID.GANGPROFILE);
            }
        }
        else
        {
            // Non-link rows toggle between expanded and collapsed, and the parent panel is then
            // told which row was clicked.
            if (!expanded)
                OnItemShow();
            else
                Collapse();

            if (parentPanel)
                parentPanel.ItemClicked(this);
        }
    }

    private void OnItemShow()
    {
        expanded = true;
        NGUITools.SetActive(InfoButton, true);

        // The arrow turns to 90 degrees when expanded; Collapse turns it back to 270.
        if (ShowMoreArrow)
            ShowMoreArrow.transform.localEulerAngles = new Vector3(0, 0, 90);

        if (!isMyself)
        {
            NGUITools.SetActive(GiftButton, true);

            // Clan chat shows TribeOptions; every other chat type shows PlayerOptions.
            switch (chatType)
            {
                case SocialHubChat.ChatType.TribeChat: NGUITools.SetActive (TribeOptions, true); break;
                case SocialHubChat.ChatType.GlobalChat:
                case SocialHubChat.ChatType.PlayerChat:
                default: NGUITools.SetActive (PlayerOptions, true);
                    break;
            }
        }

        if (greyBg)
        {
            // The background's bottom anchor offset is -175 while expanded so it covers the opened
            // buttons; Collapse sets it back to -50.
            greyBg.bottomAnchor.absolute = -175;
            greyBg.UpdateAnchors();
        }
    }

    internal void Collapse()
    {
        expanded = false;
        NGUITools.SetActive(TribeOptions, false);
        NGUITools.SetActive(PlayerOptions, false);
        NGUITools.SetActive(GiftButton, false);
        NGUITools.SetActive(InfoButton, false);

        if (ShowMoreArrow)
            ShowMoreArrow.transform.localEulerAngles = new Vector3(0, 0, 270);

        if (greyBg)
        {
            greyBg.bottomAnchor.absolute = -50;
            greyBg.UpdateAnchors();
        }
    }

    internal void SetPlayerItem(string senderId, SocialHubChat.ChatType chatType)
    {
        this.chatType = chatType;

        // Player chat rows hide the arrow, and OnClick ignores them, so they never expand.
        if (chatType == SocialHubChat.ChatType.PlayerChat)
            NGUITools.SetActive(ShowMoreArrow, false);

        // player
        this.senderId = senderId;
        this.isTribeLink = false;

        isMyself = GameManager.Instance.IsItMe(this.senderId);

        if (isMyself)
            Collapse();
    }

    internal void SetTribeItem(string senderId, string senderName, TribeChatHandler chat)
    {
        this.chatType = SocialHubChat.ChatType.TribeChat;

        this.senderName = senderName;
        // player
        this.senderId = senderId;
        this.isTribeLink = false;
        tribeChat = chat;

        NGUITools.SetActive(ShowMoreArrow, true);

        isMyself = GameManager.Instance.IsItMe(this.senderId);

        if (isMyself)
            Collapse();

        // The role-based buttons are set only once the coroutine sees the roster loaded.
        StartCoroutine(SetRoles(chat));
    }

    public void InitLogo(ChatItem chat)
    {
        if (Logo)
        {
            Logo.SetActive(false);
            Logo.autoDisplay = true;

            // The player's own messages use their own clan name; other senders need a
            // GangInfoRequest by sender id, which LoadLogo answers.
            if (chat.senderId == GameManager.Instance.GetPlayerId())
            {
                Logo.SetID(GameManager.Instance.GetTribeId(), true);
            }
            else if(NetworkManager.Instance)
            {
                NetworkManager.Instance.Send_Request(new GangInfoRequest(chat.senderId, false, LoadLogo));
            }
    // get logo from player id
        }
    }

    private void LoadLogo(string result)
    {
        // A destroyed row compares equal to null in Unity, so a late answer is ignored.
        if (this == null)
        {
            return;
        }

        JSONObject json = new JSONObject(result);

        if (Logo && json.HasField("tribe"))
        {
            Logo.SetID(json["tribe"].str, true);
        }
    }

    internal void SetMessageItem(string senderId, SocialHubChat.ChatType chatType)
    {
        this.chatType = chatType;
        // tribe link decoration
        this.senderId = senderId;
        this.isTribeLink = true;
        this.isMyself = false;
        
        NGUITools.SetActive(ShowMoreArrow, false);
    }
    
    private void SetPlayerActions(TribeRole sender, TribeRole player)
    {
        // Own messages never get promote, demote or kick buttons.
        bool selfMessage = (senderId == GameManager.Instance.GetPlayerId());
        if (selfMessage)
        {
            NGUITools.SetActive(PromoteButton, false);
            NGUITools.SetActive(DemoteButton, false);
            NGUITools.SetActive(KickButton, false);
            
            return;
        }
        
        SetPromoteButton(sender, player);
        SetDemoteButton (sender, player);
        SetKickButton   (sender, player);
    }

	private void SetPromoteButton(TribeRole sender, TribeRole player)
	{
		if(PromoteButton)
		{
			// CanBePromoted takes the local player's role first and the sender's second; demote
			// and kick use the same order.
			bool canPromote = CanPromote(player, sender);
			NGUITools.SetActive(PromoteButton, canPromote);

			if(canPromote)
			{
				PromoteAction = PromoteButton.GetComponent<PromoteMember>() ?? PromoteButton.AddComponent<PromoteMember>();

				if(PromoteAction)
				{
					PromoteAction.ParentPanel       = this;
					PromoteAction.Player_id         = senderId;
					PromoteAction.PlayerName        = senderName;
					// Enum arithmetic adds one to the underlying value, so Role is the TribeRole
					// declared just after the sender's current one.
					PromoteAction.Role              = sender + 1;
					PromoteAction.OnPromoteCallback = RefreshCallback;
				}
			}
		}
	}

	private void SetDemoteButton(TribeRole sender, TribeRole player)
	{
		if(DemoteButton)
		{
			bool canDemote = CanApprove(player, sender);
			NGUITools.SetActive(DemoteButton, canDemote);

			if(canDemote)
			{
				demoteAction = DemoteButton.GetComponent<DemoteMember>() ?? DemoteButton.AddComponent<DemoteMember>();

				if(demoteAction)
				{
					demoteAction.ParentPanel        = this;
					demoteAction.UID                = senderId;
					demoteAction.UIDValue           = senderName;
					// The new rank is the TribeRole one below the sender's, passed as its name; if
					// no value is declared there, ToString gives the number instead.
					demoteAction.newTribeRoleString = (sender - 1).ToString();
					demoteAction.callback           = RefreshCallback;
				}
			}
		}
	}

	private void SetKickButton(TribeRole sender, TribeRole player)
	{
		if(KickButton)
		{
			bool sentMe = CanBoot(player, sender);
			NGUITools.SetActive(KickButton, sentMe);

			if(sentMe)
			{
				kickMemberAction = KickButton.GetComponent<KickMember>() ?? KickButton.AddComponent<KickMember>();

				if(kickMemberAction)
				{
					kickMemberAction.ParentPanel            = this;
					kickMemberAction.playerId               = senderId;
					kickMemberAction.playerName             = senderName;
					kickMemberAction.callback               = RefreshCallback;
				}
			}
		}
	}

    private void RefreshCallback()
    {
        // Running SetTribeItem again reloads the roster and rebuilds the action buttons for the
        // sender's new rank before the parent panel refreshes roles.
        SetTribeItem(senderId, senderName, tribeChat);
        parentPanel.RefreshTribeRoles();
    }

    private System.Collections.IEnumerator SetRoles(TribeChatHandler handler)
    {
        // Always requests a fresh roster, then polls once a second until it arrives.
        tribeChat.LoadRoles();

        while(!handler.AreRolesLoaded())
            yield return new WaitForSeconds(1);

        // Which buttons appear depends on both the sender's role and the local player's own role.
        SetPlayerActions(handler.GetRole(senderId), handler.GetRole(GameManager.Instance.GetPlayerId()));
    }

    public void Refresh(GameObject itemObj, ChatItem chatItem)
    {
        // Clan link rows get a green message label; other rows keep the label's current colour.
        if (isTribeLink)
            ApplyChatItem(itemObj, chatItem, Color.green);
        else
            ApplyChatItem(itemObj, chatItem);
    }

    private void ApplyChatItem(GameObject itemObj, ChatItem chatItem, Color setColor)
    {
        ApplyChatItem(itemObj, chatItem);

        Transform t = itemObj.transform.FindChild("message");
        UILabel lbl = (t != null) ? t.GetComponent<UILabel>() : null;

        if(lbl)
        {
            lbl.color = setColor;
        }
    }

    private void ApplyChatItem(GameObject itemObj, ChatItem chatItem)
    {
        // Stored for SetRole and OnClick, which read its systemMessage flag and messageType.
        chat = chatItem;

        Transform t = itemObj.transform;

        SetLabel(t, "message", chatItem.message);

        SetLabel(t, "Sender", chatItem.sender);

        SetLabel(t, "Tribe", chatItem.tribe);

        StartCoroutine(SetRole(false));

        System.DateTime messageDate  = NetworkManager.GetUnixDateTime(chatItem.date);
        System.TimeSpan timePassed   = NetworkManager.GetServerTime() - messageDate;
        System.Text.StringBuilder timePassedString = new System.Text.StringBuilder();
        ToolKit.TimeLeftToString(timePassed, ref timePassedString);
        SetLabel(t, "whenstamp", timePassedString.ToString());
    }

    public System.Collections.IEnumerator SetRole(bool forceReload)
    {
        // System messages never show a rank.
        if(chat.systemMessage)
        {
            RankLabel.text = string.Empty;
            yield break;
        }

        if(forceReload)
            tribeChat.LoadRoles();

        RankLabel.text = string.Empty;

        if(tribeChat && RankLabel)
        {
            while(!tribeChat.AreRolesLoaded())
                yield return null;

            // The role is also written back into the ChatItem's rank and rankString; a sender
            // missing from the roster gets UNKNOWN's name and text.
            chat.rank = tribeChat.GetRole(senderId).ToString();
            chat.rankString = (chat.rank != string.Empty) ? Language.Get(chat.rank) : string.Empty;

			// MEMBER rows keep the empty text set above; every other role shows its translated
			// name.
			if(chat.rank != "MEMBER")
			{
				RankLabel.text = chat.rankString;
			}

            // SUBSCRIBER gets its own colour; every other rank, including blank MEMBER rows, gets
            // the other.
            if(chat.rank == "SUBSCRIBER" && !chat.systemMessage)
            {
                RankLabel.color = new Color(0.5568628f, 0.8901961f, 1f);
            }
            else
            {
                RankLabel.color = new Color(1f, 0.9019608f, 0.3254902f);
            }
        }
    }

    /// <summary>
    /// The kick button's member leaves the player's own tribe.
    /// </summary>
    internal override void KickMember(string playerId, GameObject row)
    {
        SendMemberAction(GameManager.Instance.GetTribeId(), "tribe_leave", playerId, null);
    }
}
