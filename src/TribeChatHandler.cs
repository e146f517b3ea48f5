/*
 * Loads and caches the clan data that chat rows need, and builds the clan message URLs for the
 * ChatHandler base. Reload, called from Awake, sends two requests: the member roster, whose answer
 * fills tribeMembers, and all donation requests, whose answer fills tribeDonationList. Each answer
 * sets a loaded flag, which list items and donation rows poll before they call GetRole or
 * GetDonation. When the player has no clan, no request is sent and both flags are set at once, so
 * those waits end. ToggleFilter switches whether system messages are requested and fetches the
 * messages again from the start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class TribeChatHandler : ChatHandler
{
    /// <summary>
    /// Each flag goes false when its request is sent and true when the answer is handled; an empty
    /// answer, or 'no members' for roles, returns early but still sets the flag.
    /// </summary>
    private bool rolesLoaded = false;
    private bool donationsLoaded = false;
    private bool shouldFilterAchievements = false;

    /// <summary>
    /// Maps player id to clan role; each roster answer adds or overwrites entries, and nothing in
    /// this class removes them.
    /// </summary>
    private Dictionary<string, BaseTribePanel.TribeRole> tribeMembers     = new Dictionary<string, BaseTribePanel.TribeRole>();
    /// <summary>
    /// Keyed by each request's tribeID field in the getAllDonations answer, with an empty key when
    /// that field is missing.
    /// </summary>
    private Dictionary<string, DonationRequest>          tribeDonationList     = new Dictionary<string,DonationRequest>();

	public bool AreRolesLoaded()
	{
		return rolesLoaded;
	}

    public bool AreDonationsLoaded()
    {
        return donationsLoaded;
    }

    private void Awake()
    {
        Reload();
    }

    /// <summary>
    /// Unlike Reload, this requests only the roster and leaves the donation list and its flag
    /// alone.
    /// </summary>
    public void LoadRoles()
    {
        if (GameManager.Instance.GetTribeId() != string.Empty)
        {
            rolesLoaded = false;

            NetworkManager.Instance.Send_Request(new GetTribeRequest(GameManager.Instance.GetTribeId(), false, OnRolesReceived));
        }
        else
        {
            rolesLoaded = true;
        }
    }

    public void Reload()
    {
        if (GameManager.Instance.GetTribeId() != string.Empty)
        {
            rolesLoaded = false;
            donationsLoaded = false;

            NetworkManager.Instance.Send_Request(new GetTribeRequest(GameManager.Instance.GetTribeId(), false, OnRolesReceived));
            NetworkManager.Instance.Send_Request(new PostRequest("donations-manager/getAllDonations/" + GameManager.Instance.GetTribeId(), null, OnDonationDataReceived, false));
        }
        else
        {
            donationsLoaded = true;
            rolesLoaded = true;
        }
    }

    protected override string GetRequestUrl()
    {
        if (shouldFilterAchievements)
        {
            // With the filter on, allowSystemMessage is left out of the query; lastId is sent as
            // fetchSince.
            return string.Format("embeds/getTribeMessages?platform={0}&name={1}&fetchSince={2}", GameManager.Instance.GetPlayerId(), GameManager.Instance.GetTribeId(), lastId);
        }
        else
        {
            return string.Format("embeds/getTribeMessages?platform={0}&name={1}&fetchSince={2}&allowSystemMessage=true", GameManager.Instance.GetPlayerId(), GameManager.Instance.GetTribeId(), lastId );
        }
    }

    protected override string GetSendUrl()
    {
        return "embeds/insertTribeMessage?name=" + GameManager.Instance.GetTribeId() + "&platform=" + GameManager.Instance.GetPlayerId();
    }

    protected override Hashtable GetPostData()
    {
        return null;
    }

    public override bool ShouldShowTribeEmblem()
    {
        return false;
    }

    public override void ToggleFilter()
    {
        shouldFilterAchievements = !shouldFilterAchievements;
        // Clearing lastId makes the next request fetch from the start instead of after the last
        // message received.
        lastId = string.Empty;
        RequestMessages();
    }

    public override SocialHubChat.ChatType GetChatType()
    {
        return SocialHubChat.ChatType.TribeChat;
    }

    public BaseTribePanel.TribeRole GetRole(string id)
    {
        // Players not in the roster, including every lookup before the first answer, get UNKNOWN.
        if(tribeMembers.ContainsKey(id))
            return tribeMembers[id];
        return BaseTribePanel.TribeRole.UNKNOWN;
    }

    public void GetDonation(string requesterId2, System.Action<DonationRequest> callback)
    {
        // A cached request reaches the callback at once, in the same call; otherwise one request
        // is fetched, and the lambda carries the id and callback to OnDonationReceived.
        if (tribeDonationList.ContainsKey(requesterId2))
        {
            callback(tribeDonationList[requesterId2]);
        }
        else
        {
            NetworkManager.Instance.Send_Request(new PostRequest("donations-manager/getDonations/" + requesterId2, null, (response) =>  OnDonationReceived(response, requesterId2, callback), false));
        }
    }

    private void OnDonationDataReceived(string result)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so an
        // answer arriving after destruction is dropped.
        if (this == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(result) || result == NetworkManager.FAILED_RESULT)
        {
            donationsLoaded = true;
            return;
        }

        JSONObject json = new JSONObject(result);

        foreach(var obj in json.list)
        {
            string id = (obj.HasField("tribeID")) ? obj["tribeID"].str : string.Empty;
            DonationRequest request = new DonationRequest(obj);

            // A later entry with the same id replaces the earlier one, so Add is never reached
            // with a duplicate key.
            if (tribeDonationList.ContainsKey(id))
                tribeDonationList[id] = request;
            else
                tribeDonationList.Add(id, request);
        }
        
        donationsLoaded = true;
    }

    private void OnRolesReceived(string result)
    {
        if (this == null)
        {
            return;
        }

        if (result == "no members")
        {
            rolesLoaded = true;
            return;
        }

        if (string.IsNullOrEmpty(result))
        {
            rolesLoaded = true;
            return;
        }

        JSONObject json = new JSONObject(result);

        if (json["data"] != null && json["data"].isContainer)
        {
            foreach (JSONObject data in json["data"].list)
            {
                string id = GetString(data, "player_id");
                string roleStr = GetString(data, "rank");
                // Parsing ignores case, so a rank of 'member' gives the same value as 'MEMBER'.
                BaseTribePanel.TribeRole role = (BaseTribePanel.TribeRole)System.Enum.Parse(typeof(BaseTribePanel.TribeRole), roleStr, true);

                if (tribeMembers.ContainsKey(id))
                    tribeMembers[id] = role;
                else
                    tribeMembers.Add(id, role);
            }
        }

        rolesLoaded = true;
    }

    public struct DonationRequest
    {
        public string                       tribeId;
        public string                       requesterId;
        public System.DateTime              sent;
        public Dictionary<string, PowerupType> donations;

        public DonationRequest(JSONObject json)
        {
            requesterId = json.HasField("requesterID") ? json["requesterID"].str : string.Empty;
            tribeId = json.HasField("tribe") ? json["tribe"].str : string.Empty;

            string zeTime = json.HasField("date") ? json["date"].str : string.Empty;

            // A missing or empty date counts as sent now.
            if (string.IsNullOrEmpty(zeTime))
                sent = NetworkManager.GetServerTime();
            else
                sent = NetworkManager.GetUnixDateTime(zeTime);

            this.donations = new Dictionary<string, PowerupType>();

            if (json["donations"]  != null)
            {
                foreach (JSONObject obj in json["donations"].list)
                {
                    string playerId = (obj.HasField("playerID")) ? obj["playerID"].str : string.Empty;
                    string powerupType = (obj.HasField("powerupType")) ? obj["powerupType"].str : string.Empty;

                    if(!string.IsNullOrEmpty(playerId) && !string.IsNullOrEmpty(powerupType))
                    {
                        // Only a player's first donation is kept; a repeat is logged and skipped,
                        // so donations.Count counts distinct donors.
                        if (!donations.ContainsKey(playerId))
                        {
                            // GangBottleOfGrog is the value kept when TryParseEnum does not
                            // overwrite it with the parsed powerupType.
                            PowerupType t = PowerupType.GangBottleOfGrog;
                            ToolKit.TryParseEnum<PowerupType>(ref t, powerupType);

                            this.donations.Add(playerId, t);
                        }
                        else
                        {
                            Debug.LogWarning("Duplicate Entry in Donation List!");
                        }
                    }
                }
            }
        }

        public bool HasPlayerDonated(string playerId)
        {
            return (donations.ContainsKey(playerId));
        }

        public bool IsSentBy(string playerId)
        {
            return requesterId == playerId;
        }

        public bool IsFull()
        {
            // Example: donations from three distinct players give Count 3, so the request is full.
            return (donations.Count >= 3);
        }
    }
}
