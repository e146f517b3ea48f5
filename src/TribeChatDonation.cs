/*
 * Shows a clan chat row for an item donation request and opens the donation flow. Init stores the
 * sender and clan ids and starts a coroutine that waits for the shared TribeChatHandler to load
 * its donation list, then asks it for this clan's request. Refresh fills the row's labels and
 * starts SetRole, which reads the handler stored by that coroutine, so Init must run first.
 * OnDonate fetches the request again, and CheckDonation picks between a warning and the donation
 * dialog.
 */
using UnityEngine;

public partial class TribeChatDonation : MonoBehaviour
{
    public                  GameObject   DonateButton;
    public                  UISprite     greyBg;
    public                  UILabel      DonatedLabel;
    public                  UILabel      RankLabel;
    private                 TribeChatHandler         tribeChatHandler;
    private  string                  senderId;
    private  string                  senderName;
    private  string                  tribeID;
    private            SocialHubChat       ms_parentPanel                      = null;

    public SocialHubChat parentPanel
    {
        get { return ms_parentPanel; }
        set { ms_parentPanel = value; }
    }


    private void Awake()
    {
        NGUITools.SetActive(DonateButton, false);
    }

    private void OnDestroy()
    {
        if(DonateButton)
        {
            UIEventListener.Get(DonateButton).onClick -= OnDonate;
        }
    }

    private void OnDonate(GameObject obj)
    {
        // Fetches this clan's current request instead of using the handler's cached copy, so
        // CheckDonation sees donations made since the list loaded; the button is hidden at once,
        // so one press sends one request.
        NetworkManager.Instance.Send_Request(new PostRequest("donations-manager/getDonations/" + tribeID, null, CheckDonation, false));
        NGUITools.SetActive(DonateButton, false);
    }

    public void Init(string senderId, string senderName, string tribeID, TribeChatHandler chat)
    {
        this.senderName = senderName;
        this.senderId = senderId;
        this.tribeID = tribeID;

        StartCoroutine(SetDonationInfo(chat));
    }

    public void Refresh(GameObject go, ChatItem chatItem)
    {
        Transform t = go.transform;

        // The message label always gets the NO_LONGER_PERMITTED text, whatever chatItem.message
        // holds.
        SetLabel(t, "message", Language.Get("NO_LONGER_PERMITTED"));

        SetLabel(t, "Sender", chatItem.sender);

        StartCoroutine(SetRole(false));

        System.DateTime messageDate = NetworkManager.GetUnixDateTime(chatItem.date);
        // Elapsed time is now minus the message's Unix timestamp, and ToolKit.TimeLeftToString
        // turns it into the whenstamp text.
        System.TimeSpan timePassed = NetworkManager.GetServerTime() - messageDate;
        System.Text.StringBuilder timePassedString = new System.Text.StringBuilder();
        ToolKit.TimeLeftToString(timePassed, ref timePassedString);
        SetLabel(t, "whenstamp", timePassedString.ToString());
    }

    private System.Collections.IEnumerator SetDonationInfo(TribeChatHandler handler)
    {
        tribeChatHandler = handler;
        // Polls every half second; when the player has no clan, Reload marks donations as loaded
        // at once, so this loop ends on its first check.
        while(!handler.AreDonationsLoaded()) // wait for donations
            yield return new WaitForSeconds(0.5f);
        
        handler.GetDonation(tribeID, OnDonationLoaded);
    }

    public System.Collections.IEnumerator SetRole(bool forceReload)
    {
        if(forceReload)
            tribeChatHandler.LoadRoles();

        RankLabel.text = string.Empty;

        if(tribeChatHandler && RankLabel)
        {
            while(!tribeChatHandler.AreRolesLoaded())
                yield return null;

            // A sender missing from the roster maps to TribeRole.UNKNOWN, so that role's
            // translated text is shown.
            string roleName = tribeChatHandler.GetRole(senderId).ToString();
            string rankText = (roleName != string.Empty) ? Language.Get(roleName) : string.Empty;

            // Plain members get no rank text and their donate button is hidden; every other role,
            // SUBSCRIBER included, shows its name.
            if(roleName != "MEMBER")
            {
                RankLabel.text = rankText;
            }
            else
            {
                NGUITools.SetActive(DonateButton, false);
            }

            if(roleName == "SUBSCRIBER")
            {
                RankLabel.color = new Color(0.5568628f, 0.8901961f, 1f);
            }
            else
            {
                RankLabel.color = new Color(1f, 0.9019608f, 0.3254902f);
            }
        }
    }

    private void SetLabel(Transform child, string childName, string replacementString)
    {
        Transform subChild = child.FindChild(childName);

        UILabel lbl = (subChild != null) ? subChild.GetComponent<UILabel>() : null;

        if(lbl)
        {
            lbl.text = replacementString;
        }
    }

    private void CheckDonation(string result)
    {
        TribeChatHandler.DonationRequest donation = new TribeChatHandler.DonationRequest(new JSONObject(result));

        // IsFull is true once three or more distinct players have donated; then only a warning is
        // shown.
        if(donation.IsFull())
        {
            string message = Language.Get("WARNING");
            GUIManager.Instance.ShowImportantMessage(ref message);
        }
        else
        {
            GUIManager.Instance.ShowConsumableDonation(tribeID);
        }
    }
}
