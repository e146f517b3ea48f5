/*
 * Global chat handler that fetches messages after the last seen id, sends with the player id
 * appended to the URL, and posts no extra data.
 */
using System.Collections;
using UnityEngine;

public class GlobalChatHandler : ChatHandler
{
	protected override string GetRequestUrl()
	{
		return CommonURL.GLOBAL_CHAT_RECEIVE + lastId;
	}

	protected override string GetSendUrl()
	{
		return CommonURL.GLOBAL_CHAT_SEND + GameManager.Instance.GetPlayerId();
	}

	protected override Hashtable GetPostData()
	{
		return null;
	}

	public override SocialHubChat.ChatType GetChatType()
	{
		return SocialHubChat.ChatType.GlobalChat;
	}
}
