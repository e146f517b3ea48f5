/*
 * Drives one leaderboard row, keyed by the player id set through PlayerId. That id must be set
 * before SetToplistData runs or the more button is clicked, because both read mPlayerId.
 * SetToplistData sets up the attack button depending on friend status and shows a medal for places
 * one to three. SetFacebookData requests the player's portrait and shows the face texture only
 * once an image comes back.
 */
using UnityEngine;

public class TopListItem : MonoBehaviour
{
	string mPlayerId;
	public GameObject extraStuff;
	public TopLists parentPanel;
	public GameObject MoreButton;
	public GameObject AttackButton;
	public UITexture faceTexture;
	public UISprite top3Icon;
	public UILabel ClanNameLabel;
	public UILabel ClanNotorietyLabel;
	public UILabel ClanPositionLabel;
	public UISprite ClanIcon;
	public UISprite ClanEdge;
	public UISprite ClanSymbol;
	public GameObject BGGrey;
	public GameObject BGMe;
	
	public string PlayerId
	{
		get { return mPlayerId; }
		set { mPlayerId = value; }
	}
	
	void Awake()
	{
		// Paired with the removal in OnDestroy, so the MoreButton listener does not keep calling
		// into a destroyed row.
		UIEventListener.Get(MoreButton).onClick += OnMoreClick;
	}
	
	void OnEnable()
	{
		// Hides the face whenever the row is enabled, so an earlier portrait stays hidden until
		// the image callback supplies a new one.
		if (faceTexture != null && faceTexture.cachedGameObject != null)
		{
			NGUITools.SetActive(faceTexture.cachedGameObject, false);
		}
	}
	
	void OnDestroy()
	{
		UIEventListener.Get(MoreButton).onClick -= OnMoreClick;
	}
	
	void OnMoreClick(GameObject go)
	{
		if (GUIManager.Instance)
			GUIManager.Instance.OpenProfile(mPlayerId, PanelContainer.ContainerID.PLAYERPROFILE);
	}
	
	internal void SetToplistData(bool invadeable, string playerName, int place)
	{
		// Friends get a disabled attack button. For anyone else, the stronghold loader gets this
		// player's id and name with Toplist as the visit source, and the button is enabled.
		if(!GameManager.Instance.IsFriend(mPlayerId))
		{
			LoadFriendStronghold loadStronghold = AttackButton.GetComponent<LoadFriendStronghold>();
			if (loadStronghold)
			{
				loadStronghold.SetData(mPlayerId, playerName, false, "");
				loadStronghold.SetSource(PirateEventCreator.VisitSource.Toplist);
			}
			UIButton but2 = AttackButton.GetComponent<UIButton>();
			if (but2)
			{
				but2.isEnabled = true;
			}
		}
		else
		{
			UIButton but = AttackButton.GetComponent<UIButton>();
			if (but)
			{
				but.isEnabled = false;
			}
		}
		if (top3Icon != null)
		{
			// For example, place 2 shows the silver sprite, while place 4, 0 or any negative place
			// hides the icon.
			switch(place)
			{
			case 1:
				top3Icon.spriteName = "top3_gold";
				top3Icon.enabled = true;
				break;
			case 2:
				top3Icon.spriteName = "top3_silver";
				top3Icon.enabled = true;
				break;
			case 3:
				top3Icon.spriteName = "top3_bronze";
				top3Icon.enabled = true;
				break;
			default:
				top3Icon.enabled = false;
				break;
			}
		}
	}
	
	/// <summary>
	/// The row's clan emblem, shown in full once the clan's data has arrived.
	/// </summary>
	internal void SetClanIcon(string clanData)
	{
		// A null or empty string gives 0.2 alpha to all three emblem parts, and any non-empty
		// string gives 1.
		float alpha = string.IsNullOrEmpty(clanData) ? 0.2f : 1f;
		if (ClanIcon != null) ClanIcon.alpha = alpha;
		if (ClanEdge != null) ClanEdge.alpha = alpha;
		if (ClanSymbol != null) ClanSymbol.alpha = alpha;
	}

	internal void SetClanDescription(string description)
	{
		if (ClanNameLabel != null)
		{
			ClanNameLabel.text = description;
		}
	}

	internal void SetFacebookData(string mFacebookId)
	{
		// Each early return leaves the face texture untouched, so it stays hidden if OnEnable hid
		// it.
		if (string.IsNullOrEmpty(mFacebookId))
		{
			return;
		}
		if (!FacebookCombo.isSessionValid ()) 
		{
			return;
		}
		if (faceTexture == null || null == faceTexture.cachedGameObject)
		{
			return;
		}
		
		//To ensure that we are always using NsToken (for now), we need to convert the facebook id if it is a nsid
		if(!mFacebookId.IsNumber())
		{
			mFacebookId = NetworkManager.removeNetworkIDFromString(mFacebookId);
		}
		
		// Hidden before the request so nothing shows while fetching; the callback is the Texture2D
		// overload below.
		NGUITools.SetActive(faceTexture.cachedGameObject, false);
		Facebook.instance.fetchProfileImageForUserId(mFacebookId, SetFacebookData);
	}
	
	private void SetFacebookData(Texture2D fbUserProfileImage)
	{
		// A null image leaves the face hidden.
		if (fbUserProfileImage != null)
		{
			faceTexture.mainTexture = fbUserProfileImage;
			NGUITools.SetActive(faceTexture.cachedGameObject, true);
		}
	}
}
