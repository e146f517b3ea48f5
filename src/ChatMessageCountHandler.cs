using System;
using System.Collections.Generic;

/// <summary>
/// Unread chat counts from GameManager's two polls. The player poll replies with a JSON array of
/// {"id": sender player id, "unread": count, "time": last message time in
/// Communications.DATETIME_FORMAT}; the gang poll with {"unread": count, "last_id": id of the
/// gang's last message}. Each reply replaces the counts it covers, passes the message times to
/// ChatTimestampHandler and raises OnMessagesReceived; a reply that is not of that shape (an
/// error) changes nothing.
/// </summary>
public class ChatMessageCountHandler
{
	internal event Action OnMessagesReceived;

	private readonly Dictionary<string, int> unreadByPlayer = new Dictionary<string, int>();

	private int unreadTribe;

	private string lastTribeChatId = string.Empty;

	internal void OnPlayerPollCompleted(string response)
	{
		JSONObject reply = string.IsNullOrEmpty(response) ? null : new JSONObject(response);
		if (reply == null || reply.type != JSONObject.Type.ARRAY)
		{
			return;
		}
		this.unreadByPlayer.Clear();
		foreach (JSONObject entry in reply.list)
		{
			if (entry == null || !entry.HasField("id") || !entry["id"].IsString)
			{
				continue;
			}
			string playerId = entry["id"].str;
			this.unreadByPlayer[playerId] = entry.HasField("unread") ? (int)entry["unread"].n : 0;
			if (entry.HasField("time") && entry["time"].IsString && ChatTimestampHandler.Instance != null)
			{
				ChatTimestampHandler.Instance.SetTimestamp(playerId, NetworkManager.StringToData(entry["time"].str));
			}
		}
		this.RaiseMessagesReceived();
	}

	internal void OnGangPollCompleted(string response)
	{
		JSONObject reply = string.IsNullOrEmpty(response) ? null : new JSONObject(response);
		if (reply == null || reply.type != JSONObject.Type.OBJECT)
		{
			return;
		}
		this.unreadTribe = reply.HasField("unread") ? (int)reply["unread"].n : 0;
		if (reply.HasField("last_id") && reply["last_id"].IsString)
		{
			this.lastTribeChatId = reply["last_id"].str;
		}
		this.RaiseMessagesReceived();
	}

	internal int GetUnread(string playerId)
	{
		int count;
		if (playerId != null && this.unreadByPlayer.TryGetValue(playerId, out count))
		{
			return count;
		}
		return 0;
	}

	internal int GetUnreadTribe()
	{
		return this.unreadTribe;
	}

	/// <summary>
	/// Unread messages from players; the gang's come from GetUnreadTribe.
	/// </summary>
	internal int GetTotalUnread()
	{
		int total = 0;
		foreach (int count in this.unreadByPlayer.Values)
		{
			total += count;
		}
		return total;
	}

	internal string GetLastTribeChatID()
	{
		return this.lastTribeChatId;
	}

	private void RaiseMessagesReceived()
	{
		if (this.OnMessagesReceived != null)
		{
			this.OnMessagesReceived();
		}
	}
}
