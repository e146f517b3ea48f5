/*
 * Lets a group member post the text of _message to the group's message endpoint.
 */
using System.Collections;
using UnityEngine;

public class CreateNewBroadCastMessage : MonoBehaviour
{
	public UILabel _message;

	private void Start()
	{
		// The button shows only when the game is online and the player's gang name is not the
		// string "0".
		if (NetworkManager.Instance.IsOnline() && GameManager.Instance.GetMyTribeName() != "0")
		{
			NGUITools.SetActive(base.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(base.gameObject, false);
		}
	}

	private void OnClick()
	{
		if (NetworkManager.Instance.IsOnline())
		{
			JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
			// Newlines are removed and every ".com" is replaced with a looked-up string before the
			// text is sent.
			string text = _message.text.Replace("\n", string.Empty);
			text = text.Replace(".com", StringTable.LookupString(-1075475909));
			jSONObject.AddField("message", text);
			NetworkManager instance = NetworkManager.Instance;
			string phpMethodName = "tribe/send_message?id=" + GameManager.Instance.GetPlayerId();
			Hashtable hashtable = new Hashtable();
			hashtable.Add("data", jSONObject.Print(prettyPrint: false));
			// The request is sent with no callback, so no reply is handled; when offline, a click
			// does nothing.
			instance.Send_Request(new PostRequest(phpMethodName, hashtable, null, false));
		}
	}
}
