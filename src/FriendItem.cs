/*
 * Fills one list entry either from a friend's player record or from a received invitation,
 * switching which widget groups are visible. For an invitation with a clan value, it sends a clan
 * request, and its callback SetClanInfo later colours the emblem from the JSON reply. Callers set
 * the ranking position and online colour separately. Button handlers open the profile or the gift
 * dialog, and both need a non-empty friendID.
 */
using UnityEngine;

public class FriendItem : MonoBehaviour
{
	public GameObject objectGroupFriend;
	public GameObject objectGroupInvitation;
	public GameObject objectGroupInfo;
	public UISprite clanIcon;
	public UISprite clanEdge;
	public UISprite clanSymbol;
	public ShowFriendInvite showInviteScript;	
	public UILabel description;
	public GameObject infoPosition;
	public UILabel notorietyLabel;
	public UISprite onlineStatus;
	public UITexture facebookFace;
	public LoadFriendStronghold visitScript;	
	public UIButton visitButton;	
	public UILabel positionLabel;
	public UISprite positionIcon;
	public int notoriety = 0;
	public UIButton infoButton;
	public UILabel playerName;
	
	public string friendID = string.Empty;
	
	public string PlayerName
	{
		get
		{
			return playerName.text;
		}
	}
	
	private bool mIsOnline = false;
	public bool isOnline
	{
		get
		{
			return mIsOnline;
		}
		private set
		{
			mIsOnline = value;
		}
	}
	
	private bool mIsInvite = false;
	public bool isInvite
	{
		get
		{
			return mIsInvite;
		}
		private set
		{
			mIsInvite = value;
		}
	}
	
	internal void SetFromPlayer(PlayerInfo pi)
	{
		// Friend mode shows the friend group and hides the invitation group; the info group stays
		// visible in both modes.
		isInvite = false;
		friendID = pi.id;
		NGUITools.SetActive(objectGroupFriend, true);
		NGUITools.SetActive(objectGroupInvitation, false);
		NGUITools.SetActive(objectGroupInfo, true);
		notoriety = pi.notoriety;
		if (notorietyLabel != null)
		{
			notorietyLabel.text = notoriety.ToString();
		}
		
		if (playerName != null)
			playerName.text = pi.name.ToString();
		
		if (facebookFace != null && !string.IsNullOrEmpty(pi.facebookId))
		{
			FacebookHandler.LoadFacebookPicture(pi.facebookId, facebookFace);
		}
		
		if (visitScript != null)
		{
			visitScript.SetData(friendID, pi.name, false, StringTable.LookupString(-1075475420));
			visitScript.SetSource(PirateEventCreator.VisitSource.FriendList);
		}
	}
	
	public void SetPosition(int intPosition){
		if (positionLabel != null)
		{
			positionLabel.text = intPosition.ToString();
		}
		if (positionIcon != null)
		{
			// The sprite name is built from the position, for example 2 gives "LadderPodium2", so
			// a sprite must exist for each position number used.
			positionIcon.spriteName = "LadderPodium" + intPosition;
		}
	}
	
	public void OnInfoClick()
	{
		// Does nothing until SetFromPlayer or SetFromInvite has set friendID, or while no
		// GUIManager instance exists.
		if (friendID != string.Empty && GUIManager.Instance)
		{
			GUIManager.Instance.OpenProfile(friendID, PanelContainer.ContainerID.PLAYERPROFILE);
		}
	}
	
	
	internal void SetFromInvite(StringBundle a_rInvitation)
	{
		isInvite = true;
		
		NGUITools.SetActive(objectGroupFriend, false);
		NGUITools.SetActive(objectGroupInvitation, true);
		NGUITools.SetActive(objectGroupInfo, true);
		
		// For an invitation, ValueFive becomes the id that the profile and gift actions use.
		friendID = a_rInvitation.ValueFive;
		if (description != null)
		{
			description.text = Language.Get("W_S_INVITED", "FRIEND")
				.Replace("#USER#", a_rInvitation.ValueOne);
		}
		
		if (showInviteScript != null)
		{
			showInviteScript.Init(a_rInvitation.ValueThree, a_rInvitation.ValueFive, a_rInvitation.ValueFour);
		}
		
		// Moves the info group to the invitation anchor's world position.
		if (infoPosition != null && objectGroupInfo != null && objectGroupInfo.transform != null)
		{
			objectGroupInfo.transform.position = infoPosition.transform.position;
		}
		
		// The reply arrives later through SetClanInfo, so the emblem keeps its current look until
		// then.
		if (a_rInvitation.ValueTwo != string.Empty)
		{
			GetTribeRequest crsiClanRequest = new GetTribeRequest(a_rInvitation.ValueTwo, false, SetClanInfo);
			NetworkManager.Instance.Send_Request(crsiClanRequest);
		}
	}
	
	void SetClanInfo(string returnValue)
	{
		// The callback can run after this component is destroyed; Unity then makes it compare
		// equal to null, so the widgets are left alone.
		if (this == null) return;
		
		// A literal "null" reply means there is no clan data, and the emblem is left unchanged.
		if (returnValue == "null")
		{
			return;
		}
		
		JSONObject clanInfo = new JSONObject(returnValue);
		// These defaults apply to any field missing from the reply: a dark blue icon, a light
		// green edge and symbol, and symbol 1.
		BaseTribePanel.EmblemColor iconColor = BaseTribePanel.EmblemColor.DarkBlue;
		BaseTribePanel.EmblemColor emblemColor = BaseTribePanel.EmblemColor.LightGreen;		
		int symbolIndex = 1;
		
		// Colour names are matched case-insensitively, and a name not in the enum makes Enum.Parse
		// throw.
		if (clanInfo.HasField("iconcolour")) iconColor = (BaseTribePanel.EmblemColor)System.Enum.Parse(typeof(BaseTribePanel.EmblemColor), clanInfo["iconcolour"].str, true);
		if (clanInfo.HasField("symbolcolour")) emblemColor = (BaseTribePanel.EmblemColor)System.Enum.Parse(typeof(BaseTribePanel.EmblemColor), clanInfo["symbolcolour"].str, true);
		if (clanInfo.HasField("symbolid")) symbolIndex = (int)clanInfo["symbolid"].n;
		
		clanIcon.color = BaseTribePanel.EnumToColor(iconColor);
		clanEdge.color = clanSymbol.color = BaseTribePanel.EnumToColor(emblemColor);
		// For example, symbolid 4 selects sprite "tribesymbols4".
		clanSymbol.spriteName = "tribesymbols" + symbolIndex;
	}
	
	internal string GetStringField(JSONObject a_JSON, string a_strKey)
	{
		// Returns an empty string when the key is absent.
		if (a_JSON[a_strKey] != null)
			return a_JSON[a_strKey].str;
		return string.Empty;
	}
	
	public void IsOnline(bool isPlnOnline)
	{
		this.isOnline = isPlnOnline;
		
		if (onlineStatus != null)
		{
			// Green marks online and red marks offline.
			if (isOnline)
			{
				onlineStatus.color = Color.green;
			}
			else
			{
				onlineStatus.color = Color.red;
			}
		}
	}
	
	public void GiftClicked ()
	{
		if(GUIManager.Instance && friendID != string.Empty)
		{
			GUIManager.Instance.ShowSendGiftDialog(friendID);
		}
	}
}
