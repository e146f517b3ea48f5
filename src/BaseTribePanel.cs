/*
 * Shared base for gang (tribe) panels. It turns server JSON into TribeData values, fills list rows
 * from them, decides which role may approve, boot or promote which, and sends gang requests
 * through NetworkManager. ParseTribeResults walks the "items" array and calls ParseTribe for each
 * entry, turning the index into a 1-based rank. UpdateTribeItem then writes one TribeData into a
 * TribeListItem row. Several of the internal row actions send a command through SendMemberAction
 * and then destroy the row with RemoveApplicantRow. Subclasses override the empty virtual handlers
 * for the screens they show.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseTribePanel : MonoBehaviour
{
	/// <summary>
	/// The permission checks below compare specific values rather than relying on the order of this
	/// enum.
	/// </summary>
	public enum TribeRole
	{
		UNKNOWN,
		MEMBER,
		VETERAN,
		OFFICER,
		LEADER
	}
	/// <summary>
	/// ParseTribe reads these by name from JSON, ignoring case; EnumToColor maps each one to an RGB
	/// color.
	/// </summary>
	public enum EmblemColor
	{
		Red = 0,
		Green = 1,
		Blue = 2,
		Yellow = 3,
		Purple = 4,
		DarkBlue = 5,
		DarkRed = 6,
		LightBlue = 7,
		LightGreen = 8,
		Orange = 9,
		Silver = 10,
		Cyan = 11,
	}
	/// <summary>
	/// One parsed gang as shown in list rows. members counts the entries in the gang's members
	/// array, and notoriety is the sum of their notoriety values.
	/// </summary>
	public struct TribeData
	{
		public string id;
		public int rank;
		public string name;
		public string description;
		public int notoriety;
		public int members;
		public EmblemColor PrimaryColor;
		public EmblemColor SecondaryColor;
		public int Emblem;
		public int MembersMax;
		public int Type;

		public TribeData(string anId, int rank, string name, string description, int notoriety, int members, EmblemColor primary, EmblemColor secondary, int emblem, int type)
		{
			this.id = anId;
			this.rank = rank;
			this.name = name;
			this.description = description;
			this.notoriety = notoriety;
			this.members = members;
			this.PrimaryColor = primary;
			this.SecondaryColor = secondary;
			this.Emblem = emblem;
			// The constructor always sets the member cap to 50, which UpdateTribeItem shows as
			// members/50.
			MembersMax = 50;
			Type = type;
		}
	}
	/// <summary>
	/// Emblem palettes. ParseTribe's defaults for an absent color, DarkBlue and LightGreen, are the
	/// first entries of these two arrays.
	/// </summary>
	public static EmblemColor[] PrimaryColors = new[]
	                                      {
	                                              EmblemColor.DarkBlue, EmblemColor.DarkRed, EmblemColor.Green, EmblemColor.LightBlue,
	                                              EmblemColor.Purple
	                                      };
	public static EmblemColor[] SecondaryColors = new[]
	                                      {
	                                              EmblemColor.LightGreen, EmblemColor.Orange, EmblemColor.Silver, EmblemColor.Cyan,
	                                              EmblemColor.Yellow
	                                      };
	public static string PendingApprovalGangID = string.Empty;
	private Transform m_CachedTransform;
    public Transform cachedTransform
    {
        get
        {
            if (m_CachedTransform == null)
			{
				m_CachedTransform = this.transform;
			}
            return m_CachedTransform;
        }
    }

	/// <summary>
	/// Channels are written as 0-255 values divided by 255. Orange, for example, is (1, 159/255,
	/// 25/255), about (1, 0.62, 0.1). Any value outside the listed cases returns white.
	/// </summary>
	public static Color EnumToColor(EmblemColor enumIn)
	{
		switch (enumIn)
		{
		case EmblemColor.Red:
			return Color.red;
		case EmblemColor.Green:
			return new Color(0, 101.0f/255.0f, 7.0f/255.0f);
		case EmblemColor.Blue:
			return new Color(45.0f/255.0f, 43.0f/255.0f, 200.0f/255.0f);
		case EmblemColor.Yellow:
			return new Color(254.0f/255.0f, 255.0f/255.0f, 41.0f/255.0f);
		case EmblemColor.Purple:
			return new Color(122.0f/255.0f, 0, 180.0f/255.0f);
		case EmblemColor.DarkBlue:
			return new Color(3.0f/255.0f, 0, 228.0f/255.0f);
		case EmblemColor.DarkRed:
			return new Color(116.0f/255.0f, 0, 0);
		case EmblemColor.LightBlue:
			return new Color(0, 111.0f/255.0f, 201.0f/255.0f);
		case EmblemColor.LightGreen:
			return new Color(140.0f/255.0f, 1, 61.0f/255.0f);
		case EmblemColor.Orange:
			return new Color(1, 159.0f/255.0f, 25.0f/255.0f);
		case EmblemColor.Silver:
			return new Color(234.0f/255.0f, 223.0f/255.0f, 223.0f/255.0f);
		case EmblemColor.Cyan:
			return new Color(98.0f/255.0f, 240.0f/255.0f, 220.0f/255.0f);

		default:
			return Color.white;
		}
	}

    virtual protected void OnMemberSelected(string memberId, GameObject sender)
    {
    }
    virtual protected void OnApproveMember(string memberId, GameObject sender)
    {
    }
    virtual protected void OnBootMember(string memberId, GameObject sender)
    {
    }
    virtual protected void OnChangeMemberRole(string memberId, string role, GameObject sender)
    {
    }
    virtual protected void OnPromoteMember(string memberId, GameObject sender)
    {
    }
    virtual protected void OnDemoteMember(string memberId, GameObject sender)
    {
    }
    virtual protected void OnMemberAction(string memberId, string action, GameObject sender)
    {
    }
    virtual protected void OnViewProfile(string memberId, GameObject sender)
    {
    }
    virtual protected void OnTribeSelected(string tribeId, bool isMember)
    {
    }
    virtual protected void OnCloseClicked(GameObject sender)
    {
    }

    /// <summary>
    /// Returns null with an error log when id or name is missing. Returns null without a log when
    /// members is absent or not a container.
    /// </summary>
    protected TribeData? ParseTribe(JSONObject json, int rank)
    {
        JSONObject tmp = json.GetField("id");
        JSONObject nameObj = json.GetField("name");
        if (!tmp || !nameObj)
        {
            Debug.LogError("bad clan data:" + json.Print(false));
            return null;
        }
        EmblemColor primaryColor = EmblemColor.DarkBlue;
        EmblemColor secondaryColor = EmblemColor.LightGreen;
		int emblem = 1;

		tmp = json.GetField("primarycolor");
		if (tmp){
			// Colors match by enum name ignoring case, so "darkred" gives DarkRed. A name that
			// matches no member makes Enum.Parse throw.
			primaryColor = (EmblemColor)Enum.Parse(typeof (EmblemColor), tmp.str, true);
		}
		tmp = json.GetField("secondarycolor");
		if (tmp){
			secondaryColor = (EmblemColor)Enum.Parse(typeof (EmblemColor), tmp.str, true);
		}
		JSONObject tmp2 = json.GetField("emblem");
		if (tmp2){
			// The numeric emblem value is truncated to int.
			emblem = (int)tmp2.n;
		}

        int notoriety = 0;
        int count = 0;
        int i = 0;
        JSONObject members = json.GetField("members");
        if (members == null || !members.isContainer)
        {
            return null;
        }

        // The member count includes null entries; only the notoriety sum skips them. Two members
        // with notoriety 10 and 5 give members 2 and notoriety 15.
        count = members.list.Count;
        notoriety = 0;
        for (i = 0; i < count; ++i)
        {
            JSONObject obj = members.list[i];
            if (obj == null)
            {
                continue;
            }
            notoriety += GetInt(obj, "notoriety");
        }

        int Type = 0;
        if (json.HasField("type"))
        {
            Type = (int) json["type"].n;
        }
        // The name arrives Base64-encoded and the description URL-escaped; both are decoded here
        // before storing.
        return new TribeData(json.GetField("id").str, rank + 1, 
		                     NetworkManager.Base64Decode(nameObj.str), NetworkManager.UnEscapeURL(json.GetField("description").str),
			notoriety, count, 
						primaryColor, secondaryColor, emblem,Type);
    }

    /// <summary>
    /// Each entry's index in "items" is passed as rank, so the first entry gets rank 1. Entries
    /// that fail to parse are skipped but still use up an index, which leaves a gap in the ranks.
    /// </summary>
    protected void ParseTribeResults(JSONObject json, ref List<TribeData> output)
    {
        JSONObject results = json.GetField("items");
        if (results == null || !results.isContainer)
        {
            return;
        }

        int length = results.list.Count;
        for (int i = 0; i < length; ++i)
        {
            JSONObject obj = results.list[i];
            if (obj == null)
            {
                continue;
            }

            TribeData? tribe = ParseTribe(obj, i);
            if (tribe.HasValue)
            {
                output.Add(tribe.Value);
            }
        }
    }

    /// <summary>
    /// Each label and sprite is optional and set only when wired. The player's own gang is marked
    /// through MeObject and the alternative background sprite. A Type of 1 tints the type sprite
    /// red, and any other value tints it green.
    /// </summary>
    protected void UpdateTribeItem(TribeData tribe, TribeListItem item)
    {
        if (item.ClanNameLabel)
        {
            item.ClanNameLabel.text = tribe.name;
        }
        if (item.ClanNotorietyLabel)
        {
            item.ClanNotorietyLabel.text = tribe.notoriety.ToString();
        }
        if (item.ClanRankLabel)
        {
            item.ClanRankLabel.text = tribe.rank.ToString();
        }
        if (item.MeObject)
        {
            NGUITools.SetActive(item.MeObject, tribe.id == GameManager.Instance.GetTribeId());
        }
        if (item.ClanMemberLabel)
        {
            // Shows, for example, "12/50".
            item.ClanMemberLabel.text = tribe.members + "/" + tribe.MembersMax;
        }
		if (item.type){
			item.type.color = tribe.Type == 1 ? Color.red : Color.green;
		}
        if (item.BG)
        {
			item.BG.spriteName = (tribe.id == GameManager.Instance.GetTribeId()) ? "whitePixelColored" : "whitePixel";
        }
        if (item.Logo)
        {
			item.Logo.SetLogo(tribe.PrimaryColor,tribe.SecondaryColor, tribe.Emblem, tribe.name);
        }
    }

    /// <summary>
    /// A missing child, or a child without a UILabel, leaves everything unchanged; SetColor below
    /// does the same for UISprite.
    /// </summary>
    protected void SetLabel(Transform parent, string childName, string text)
    {
        Transform child = parent.FindChild(childName);
        UILabel label = child != null ? child.GetComponent<UILabel>() : null;
        if (label)
        {
            label.text = text;
        }
    }

	protected void SetColor(Transform parent, string childName, Color color)
	{
		Transform child = parent.FindChild(childName);
		UISprite sprite = child != null ? child.GetComponent<UISprite>() : null;
		if (sprite)
		{
			sprite.color = color;
		}
	}

    /// <summary>
    /// A missing field gives 0. The int cast truncates toward zero, so 3.9 gives 3.
    /// </summary>
    protected int GetInt(JSONObject json, string field)
    {
        return json[field] == null ? 0 : (int)json[field].n;
    }

    /// <summary>
    /// The three request builders differ only in the key that carries the player ID: playerID,
    /// citadelIDToCancel or citadelID. The JSON travels as the "data" form field of a PostPacket
    /// addressed by requestKey, and callback receives the response.
    /// </summary>
    protected virtual void GetRequest(string requestType, string requestKey, Action<string> callback)
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("requestType", "javaServerName");
        json.AddField("action", requestType);
        json.AddField("playerID", GameManager.Instance.GetPlayerId());

        NetworkManager.Instance.Send_Request(new PostPacket(requestKey, new Hashtable {{"data", json.Print(false)}}, callback, false));
    }

    protected virtual void CancelRequest(string requestType, string requestKey, Action<string> callback)
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("requestType", "javaServerName");
        json.AddField("action", requestType);
        json.AddField("citadelIDToCancel", GameManager.Instance.GetPlayerId());

        NetworkManager.Instance.Send_Request(new PostPacket(requestKey, new Hashtable { { "data", json.Print(false) } }, callback, false));
    }

	protected virtual void RetreatRequest(string requestType, string requestKey, Action<string> callback)
	{
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField("requestType", "javaServerName");
        json.AddField("action", requestType);
        json.AddField("citadelID", GameManager.Instance.GetPlayerId());

        NetworkManager.Instance.Send_Request(new PostPacket(requestKey, new Hashtable { { "data", json.Print(false) } }, callback, false));
        // After the retreat request is sent, cache entries under both the request key and the
        // request type are removed.
        Cache.Remove(requestKey);
        Cache.Remove(requestType);
	}

	/// <summary>
	/// A missing field gives an empty string.
	/// </summary>
	protected string getResponseString(JSONObject json, string field)
	{
		return json[field] == null ? string.Empty : json[field].str;
	}
	
	/// <summary>
	/// Leaders may approve members, veterans and officers; officers may approve members and
	/// veterans. Any other acting role, or a target role of UNKNOWN or LEADER, gives false.
	/// </summary>
	protected bool CanApprove(TribeRole tribeRole, TribeRole tribeRole2)
	{
		bool toReturn = false;
		if (tribeRole == TribeRole.LEADER)
		{
			if (tribeRole2 == TribeRole.MEMBER
			    || tribeRole2 == TribeRole.VETERAN
			    || tribeRole2 == TribeRole.OFFICER)
			{
				toReturn = true;
			}
		}
		if (tribeRole == TribeRole.OFFICER)
		{
			if (tribeRole2 == TribeRole.MEMBER
			    || tribeRole2 == TribeRole.VETERAN)
			{
				toReturn = true;
			}
		}
		
		return toReturn;
	}
	
	/// <summary>
	/// Officers may boot only members, while leaders may boot members, veterans and officers.
	/// </summary>
	protected bool CanBoot(TribeRole tribeRole, TribeRole tribeRole2)
	{
		bool toReturn = false;
		if (tribeRole == TribeRole.LEADER)
		{
			if (tribeRole2 == TribeRole.MEMBER
			    || tribeRole2 == TribeRole.VETERAN
			    || tribeRole2 == TribeRole.OFFICER)
			{
				toReturn = true;
			}
		}
		if (tribeRole == TribeRole.OFFICER)
		{
			if (tribeRole2 == TribeRole.MEMBER)
			{
				toReturn = true;
			}
		}

		return toReturn;
	}
	
	/// <summary>
	/// No one here can promote a plain member. Leaders may promote veterans and officers; officers
	/// may promote only veterans.
	/// </summary>
	protected bool CanPromote(TribeRole tribeRole, TribeRole tribeRole2)
	{
		bool toReturn = false;
		if (tribeRole == TribeRole.LEADER)
		{
			if (tribeRole2 == TribeRole.VETERAN
			    || tribeRole2 == TribeRole.OFFICER)
			{
				toReturn = true;
			}
		}
		if (tribeRole == TribeRole.OFFICER)
		{
			if (tribeRole2 == TribeRole.VETERAN)
			{
				toReturn = true;
			}
		}
		return toReturn;
	}

    virtual protected void OnGetRequestComplete(string res)
    {
        
    }
    virtual protected void OnCancelRequestComplete(string res)
	{
		
	}
	
	virtual protected void OnRetreatRequestComplete(string res)
	{
		
	}

	// Actions that the panels' rows (applications, invitations, members) ask of their panel. The
	// screens that show such rows override the ones they offer; the others keep these.
	internal virtual void ApplyToTribe(string tribeId)
	{
	}
	/// <summary>
	/// By default, joining is handled the same as applying.
	/// </summary>
	internal virtual void TryJoinTribe(string tribeId)
	{
		ApplyToTribe(tribeId);
	}
	internal virtual void ShowTribeInfo(string tribeId, bool showBackButton)
	{
	}
	internal virtual void OpenTribeInfo(string tribeId, bool showBackButton)
	{
		ShowTribeInfo(tribeId, showBackButton);
	}
	internal virtual void LoadTribeDetail(string tribeId, GameObject actionButton)
	{
	}
	internal virtual void OnInfoPanelClosed(GameObject go)
	{
	}
	internal virtual void OnShow(GameObject infoPopup)
	{
	}
	/// <summary>
	/// A non-empty id opens that gang's info at once, without a back button.
	/// </summary>
	internal virtual void PanelInit(string id)
	{
		if (!string.IsNullOrEmpty(id))
			OpenTribeInfo(id, false);
	}
	internal virtual void OpenPlayerProfile(string playerId)
	{
		GUIManager.Instance.OpenProfile(playerId, PanelContainer.ContainerID.PLAYERPROFILE);
	}
	/// <summary>
	/// The row is removed immediately, without waiting for a server reply, since no callback is
	/// passed.
	/// </summary>
	internal virtual void ApproveApplicant(string playerId, GameObject row)
	{
		SendMemberAction(GameManager.Instance.GetTribeId(), "tribe_accept", playerId, null);
		RemoveApplicantRow(playerId, row);
	}
	internal virtual void DeclineMember(string playerId, GameObject row)
	{
		SendMemberAction(GameManager.Instance.GetTribeId(), "tribe_decline", playerId, null);
		RemoveApplicantRow(playerId, row);
	}
	/// <summary>
	/// Declining a join request is handled as declining a member.
	/// </summary>
	internal virtual void DeclineJoin(string playerId, GameObject row)
	{
		DeclineMember(playerId, row);
	}
	internal virtual void KickMember(string playerId, GameObject row)
	{
	}
	internal virtual void TransferLeadership(string playerId, GameObject row)
	{
	}
	/// <summary>
	/// Accepts the first gang invitation held by the player (the invitation row's accept button).
	/// </summary>
	internal virtual void __n2affde9a6626e357d60e513f(string playerId, GameObject row)
	{
		// When the player holds no invitations, nothing is sent and the row stays.
		List<string> invitations = GameManager.Instance.GetGangInvitations();
		if (invitations != null && invitations.Count > 0)
			AcceptInvitation(playerId, invitations[0], row);
	}
	internal virtual void OnMemberRemoved(string playerId, GameObject row)
	{
		RemoveApplicantRow(playerId, row);
	}
	internal virtual void RemoveApplicantRow(string playerId, GameObject row)
	{
		if (row != null)
			Destroy(row);
	}
	internal virtual void DemoteMember(string playerId, string tribeId, Action<string> callback)
	{
		// An empty tribe ID falls back to the player's own gang. The callback is passed through to
		// the request.
		SendMemberAction(string.IsNullOrEmpty(tribeId) ? GameManager.Instance.GetTribeId() : tribeId, "tribe_demote", playerId, callback);
	}
	internal virtual void CancelApplication(string playerId, string tribeId, GameObject row)
	{
		SendMemberAction(tribeId, "tribe_cancel", playerId, null);
		RemoveApplicantRow(playerId, row);
	}
	internal virtual void OnCancelJoinRequest(string playerId, GameObject row)
	{
	}
	internal virtual void AcceptInvitation(string playerId, string tribeId, GameObject row)
	{
		// The join event is recorded before the request is sent, whatever the server answers.
		EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Join));
		SendMemberAction(tribeId, "tribe_join", playerId, null);
		RemoveApplicantRow(playerId, row);
	}
	internal virtual void RejectInvitation(string playerId, GameObject row)
	{
		// The gang ID comes from the row's GangApplicationItem when present, otherwise from the
		// first held invitation. The row is destroyed even if neither gives an ID and nothing is
		// sent.
		GangApplicationItem item = row != null ? row.GetComponent<GangApplicationItem>() : null;
		List<string> invitations = GameManager.Instance.GetGangInvitations();
		if (item != null && !string.IsNullOrEmpty(item._tribeId))
			SendMemberAction(item._tribeId, "tribe_reject", playerId, null);
		else if (invitations != null && invitations.Count > 0)
			SendMemberAction(invitations[0], "tribe_reject", playerId, null);
		RemoveApplicantRow(playerId, row);
	}
	/// <summary>
	/// Rejects the gang invitation of the local player.
	/// </summary>
	internal virtual void RejectInvite(GameObject row)
	{
		RejectInvitation(GameManager.Instance.GetPlayerId(), row);
	}

	/// <summary>
	/// Sends a gang command for one player ("cmd" and "id" in the "data" form field), as the clan
	/// screen does for applying and leaving.
	/// </summary>
	protected void SendMemberAction(string tribeId, string cmd, string playerId, Action<string> callback)
	{
		// Returns silently without a gang ID or a NetworkManager. The callback, which may be null,
		// receives the response.
		if (string.IsNullOrEmpty(tribeId) || NetworkManager.Instance == null)
			return;
		JSONObject action = new JSONObject(JSONObject.Type.OBJECT);
		action.AddField("cmd", cmd);
		action.AddField("id", playerId);
		NetworkManager.Instance.Send_Request(new GangActionRequest(tribeId, new Hashtable() { { "data", action.Print(false) } }, callback, false));
	}
}
