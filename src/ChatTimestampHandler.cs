using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Time of the last chat message with each player, by player id, kept in PlayerPrefs so the chat
/// list can put recent conversations first. The object made last is Instance; Initialize makes
/// one when there is none and loads the stored times. A player with no time gets DateTime.MinValue.
/// </summary>
public class ChatTimestampHandler
{
	private const string PrefsKey = "ChatTimestampHandler.timestamps";

	internal static ChatTimestampHandler Instance;

	private readonly Dictionary<string, DateTime> timestamps = new Dictionary<string, DateTime>();

	internal ChatTimestampHandler()
	{
		Instance = this;
	}

	internal static void Initialize()
	{
		if (Instance == null)
		{
			new ChatTimestampHandler();
		}
		GetAllTimestamps();
	}

	/// <summary>
	/// Reloads every stored time into Instance. The store holds one line per player: the id, a
	/// tab and the time in UTC ticks; a line that does not read is skipped.
	/// </summary>
	internal static void GetAllTimestamps()
	{
		if (Instance == null)
		{
			return;
		}
		Instance.timestamps.Clear();
		string stored = PlayerPrefs.GetString(PrefsKey, string.Empty);
		foreach (string line in stored.Split('\n'))
		{
			int tab = line.LastIndexOf('\t');
			long ticks;
			if (tab <= 0 || !long.TryParse(line.Substring(tab + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks) || ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
			{
				continue;
			}
			Instance.timestamps[line.Substring(0, tab)] = new DateTime(ticks, DateTimeKind.Utc);
		}
	}

	internal DateTime GetTimestamp(string playerId)
	{
		DateTime time;
		if (playerId != null && this.timestamps.TryGetValue(playerId, out time))
		{
			return time;
		}
		return DateTime.MinValue;
	}

	/// <summary>
	/// Records the time of a player's last message when it is newer than the one held, and
	/// stores all times.
	/// </summary>
	internal void SetTimestamp(string playerId, DateTime time)
	{
		DateTime held;
		if (string.IsNullOrEmpty(playerId) || (this.timestamps.TryGetValue(playerId, out held) && held >= time))
		{
			return;
		}
		this.timestamps[playerId] = time;
		StringBuilder stored = new StringBuilder();
		foreach (KeyValuePair<string, DateTime> entry in this.timestamps)
		{
			stored.Append(entry.Key).Append('\t').Append(entry.Value.Ticks.ToString(CultureInfo.InvariantCulture)).Append('\n');
		}
		PlayerPrefs.SetString(PrefsKey, stored.ToString());
		PlayerPrefs.Save();
	}
}
