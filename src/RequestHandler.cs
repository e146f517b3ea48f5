using System.Collections;
using System.Text;

/// <summary>
/// Sends a command with a payload: the bytes, read as UTF-8 text, go in the form's data field
/// (the key the game's other requests use) and the request goes through NetworkManager. Returns
/// NetworkManager's request id; nobody waits for the reply.
/// </summary>
internal static class RequestHandler
{
	internal static int Request(string command, byte[] payload)
	{
		Hashtable form = new Hashtable();
		form.Add(StringTable.LookupString(-1075474340), payload == null ? string.Empty : Encoding.UTF8.GetString(payload));
		return NetworkManager.Instance.Send_Request(new Requests.ApiRequest(command, form, null, false));
	}
}
