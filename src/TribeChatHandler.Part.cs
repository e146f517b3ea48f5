/// <summary>
/// The answer to one clan's donation request: it is kept with the others and handed to the row
/// that asked for it.
/// </summary>
public partial class TribeChatHandler
{
    private void OnDonationReceived(string response, string requesterId, System.Action<DonationRequest> callback)
    {
        if (this == null || string.IsNullOrEmpty(response))
            return;

        JSONObject json = new JSONObject(response);
        // The answer is either the request itself or a list holding it.
        if (!json.HasField("requesterID") && json.list != null && json.list.Count > 0)
            json = json.list[0];

        DonationRequest request = new DonationRequest(json);
        tribeDonationList[requesterId] = request;

        if (callback != null)
            callback(request);
    }
}
