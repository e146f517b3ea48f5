using UnityEngine;

/// <summary>
/// The clan's donation request, once loaded, decides whether the local player may donate.
/// </summary>
public partial class TribeChatDonation
{
    private void OnDonationLoaded(TribeChatHandler.DonationRequest donation)
    {
        if (this == null)
            return;

        if (DonatedLabel)
            DonatedLabel.text = donation.donations != null ? donation.donations.Count.ToString() : "0";

        // The requester cannot donate to their own request, nor can anyone donate twice or to a
        // full request.
        string me = GameManager.Instance.GetPlayerId();
        bool canDonate = !donation.IsFull() && !donation.IsSentBy(me) && !donation.HasPlayerDonated(me);
        if (DonateButton)
        {
            UIEventListener.Get(DonateButton).onClick -= OnDonate;
            if (canDonate)
                UIEventListener.Get(DonateButton).onClick += OnDonate;
            NGUITools.SetActive(DonateButton, canDonate);
        }
    }
}
