using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game played without the server: the requests that have a local path (ApplyLocally) keep
/// their data here, in the local store per player, and answer from it the way the server would.
/// Every change is also written to a sync log that UploadSyncDataRequest sends once the game is
/// online again. It also holds the configuration the server sent at login (data config params and
/// valid keys), which is the game's configuration, and the time offset to the server.
/// </summary>
public class LocalGame
{
	/// <summary>
	/// The server's "data_config_params" of the last login, as one object of name to value.
	/// </summary>
	public static JSONObject DataConfigParams;

	/// <summary>
	/// The server's "valid_keys" of the last login, as one object of name to value.
	/// </summary>
	public static JSONObject ValidKeys;

	/// <summary>
	/// Named data entries already at hand (answered without a request).
	/// </summary>
	public static JSONObject DataAtHand;

	/// <summary>
	/// The game's configuration: the config params the server sent.
	/// </summary>
	public static JSONObject GameConfig
	{
		get { return DataConfigParams; }
	}

	private const string KEY_PREFIX = "LocalGame_";
	private const string UNITS = "units";
	private const string CONSUMABLES = "consumables";
	private const string UPGRADING_CONSUMABLES = "upgrading_consumables";
	private const string LEADER = "leader";
	private const string TUTORIALS = "tutorials";
	private const string TUTORIAL_REWARDS = "tutorial_rewards";
	private const string DAILY_MISSIONS = "daily_missions";
	private const string NEXT_MISSION_TIME = "next_mission_time";
	private const string SYNC_LOG = "sync_log";
	private const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

	private static TimeSpan s_TimeOffset = TimeSpan.Zero;

	#region store

	private static string CurrentUser()
	{
		return GameManager.Instance != null ? GameManager.Instance.GetPlayerId() : string.Empty;
	}

	private static string Key(string user, string name)
	{
		return KEY_PREFIX + (user ?? string.Empty) + "_" + name;
	}

	private static JSONObject Load(string user, string name, JSONObject.Type type)
	{
		string key = Key(user, name);
		if (LocalDB.HasKey(key))
		{
			string text = LocalDB.LoadString(key);
			if (!string.IsNullOrEmpty(text))
			{
				JSONObject json = new JSONObject(text);
				if (json != null && json.type == type)
					return json;
			}
		}
		return new JSONObject(type);
	}

	private static void Save(string user, string name, JSONObject json)
	{
		LocalDB.SaveString(Key(user, name), json.Print(false));
	}

	private static JSONObject Parse(string data)
	{
		if (string.IsNullOrEmpty(data))
			return new JSONObject(JSONObject.Type.NULL);
		JSONObject json = new JSONObject(data);
		return json ?? new JSONObject(JSONObject.Type.NULL);
	}

	/// <summary>
	/// Adds the change to the player's sync log.
	/// </summary>
	private static void Log(string user, string action, JSONObject data)
	{
		JSONObject log = Load(user, SYNC_LOG, JSONObject.Type.ARRAY);
		JSONObject entry = new JSONObject(JSONObject.Type.OBJECT);
		entry.AddField("action", action);
		entry.AddField("time", Now().ToString(TIME_FORMAT, CultureInfo.InvariantCulture));
		entry.AddField("data", data ?? new JSONObject(JSONObject.Type.NULL));
		log.Add(entry);
		Save(user, SYNC_LOG, log);
	}

	/// <summary>
	/// Server time as the game knows it: the device's UTC time corrected by the last sync.
	/// </summary>
	public static DateTime Now()
	{
		return DateTime.UtcNow + s_TimeOffset;
	}

	#endregion

	#region units, consumables, leader

	/// <summary>
	/// Adds the units (an object of unit type to count) to the player's units and answers with all
	/// the player's units.
	/// </summary>
	public static JSONObject AddUnit(string user, string data)
	{
		JSONObject units = ChangeCounts(Load(user, UNITS, JSONObject.Type.OBJECT), Parse(data), 1);
		Save(user, UNITS, units);
		Log(user, "add_units", Parse(data));
		return units;
	}

	/// <summary>
	/// Takes the units (an object of unit type to count) from the player's units.
	/// </summary>
	public static void RemoveUnits(string user, string data)
	{
		JSONObject units = ChangeCounts(Load(user, UNITS, JSONObject.Type.OBJECT), Parse(data), -1);
		Save(user, UNITS, units);
		Log(user, "remove_units", Parse(data));
	}

	/// <summary>
	/// Takes the consumables (an object of type to count) from the player's consumables.
	/// </summary>
	public static void RemoveConsumable(string user, string data)
	{
		JSONObject consumables = ChangeCounts(Load(user, CONSUMABLES, JSONObject.Type.OBJECT), Parse(data), -1);
		Save(user, CONSUMABLES, consumables);
		Log(user, "remove_consumables", Parse(data));
	}

	/// <summary>
	/// Keeps the consumables being upgraded (the data replaces what was kept).
	/// </summary>
	public static void SaveUpgradingConsumables(string user, string data)
	{
		JSONObject json = Parse(data);
		Save(user, UPGRADING_CONSUMABLES, json);
		Log(user, "upgrading_consumables", json);
	}

	/// <summary>
	/// Keeps the player's leader (the data replaces what was kept).
	/// </summary>
	public static void SaveLeader(string user, string data)
	{
		JSONObject json = Parse(data);
		Save(user, LEADER, json);
		Log(user, "leader", json);
	}

	// Adds (sign 1) or takes (sign -1) the counts of the change to those of the store and returns the
	// new store; a count never goes below zero. A change that is an array of names counts one for
	// each.
	private static JSONObject ChangeCounts(JSONObject store, JSONObject change, int sign)
	{
		Dictionary<string, int> counts = new Dictionary<string, int>();
		List<string> order = new List<string>();
		ReadCounts(store, 1, counts, order);
		ReadCounts(change, sign, counts, order);

		JSONObject result = new JSONObject(JSONObject.Type.OBJECT);
		for (int i = 0; i < order.Count; i++)
			result.AddField(order[i], Mathf.Max(0, counts[order[i]]));
		return result;
	}

	private static void ReadCounts(JSONObject json, int sign, Dictionary<string, int> counts, List<string> order)
	{
		if (json == null)
			return;

		if (json.type == JSONObject.Type.OBJECT && json.keys != null)
		{
			for (int i = 0; i < json.keys.Count && i < json.list.Count; i++)
				AddCount(counts, order, json.keys[i], sign * (int)json.list[i].n);
		}
		else if (json.type == JSONObject.Type.ARRAY && json.list != null)
		{
			for (int i = 0; i < json.list.Count; i++)
			{
				JSONObject item = json.list[i];
				if (item.IsString)
					AddCount(counts, order, item.str, sign);
				else if (item.type == JSONObject.Type.OBJECT)
					ReadCounts(item, sign, counts, order);
			}
		}
		else if (json.IsString)
		{
			AddCount(counts, order, json.str, sign);
		}
	}

	private static void AddCount(Dictionary<string, int> counts, List<string> order, string name, int amount)
	{
		if (string.IsNullOrEmpty(name))
			return;

		int current;
		if (!counts.TryGetValue(name, out current))
			order.Add(name);
		counts[name] = current + amount;
	}

	// A JSON string value.
	private static JSONObject Text(string value)
	{
		string escaped = (value ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");
		return new JSONObject("\"" + escaped + "\"");
	}

	#endregion

	#region tutorials

	public static void TutorialCompleted(string user, string tutorial)
	{
		AddToList(user, TUTORIALS, tutorial);
		Log(user, "tutorial_completed", Text(tutorial));
	}

	public static void TutorialRewardCollected(string user, string reward)
	{
		AddToList(user, TUTORIAL_REWARDS, reward);
		Log(user, "tutorial_reward", Text(reward));
	}

	public static List<string> GetCompletedTutorials(string user)
	{
		return ReadList(user, TUTORIALS);
	}

	private static void AddToList(string user, string name, string value)
	{
		if (string.IsNullOrEmpty(value))
			return;
		List<string> values = ReadList(user, name);
		if (values.Contains(value))
			return;

		JSONObject list = Load(user, name, JSONObject.Type.ARRAY);
		list.Add(Text(value));
		Save(user, name, list);
	}

	private static List<string> ReadList(string user, string name)
	{
		List<string> values = new List<string>();
		JSONObject list = Load(user, name, JSONObject.Type.ARRAY);
		for (int i = 0; list.list != null && i < list.list.Count; i++)
		{
			if (list.list[i].IsString)
				values.Add(list.list[i].str);
		}
		return values;
	}

	#endregion

	#region daily missions

	/// <summary>
	/// The player's current daily missions as an array; "{}" when there are none.
	/// </summary>
	public static string GetDailyMissions(string user)
	{
		JSONObject missions = Load(user, DAILY_MISSIONS, JSONObject.Type.ARRAY);
		if (missions.list == null || missions.list.Count == 0)
			return "{}";
		return missions.Print(false);
	}

	/// <summary>
	/// The current daily missions after one was swapped.
	/// </summary>
	public static string GetDailyMissionsAfterSwap(string user)
	{
		return GetDailyMissions(user);
	}

	/// <summary>
	/// Keeps the mission (replacing the kept one of the same id, or of the same kind when it has no
	/// id yet, which then gets one) and answers with the kept mission.
	/// </summary>
	public static string UpdateDailyMission(string missionData)
	{
		string user = CurrentUser();
		JSONObject mission = Parse(missionData);
		if (mission.type != JSONObject.Type.OBJECT)
			return "{}";

		JSONObject missions = Load(user, DAILY_MISSIONS, JSONObject.Type.ARRAY);
		string id = mission.HasField("id") ? mission["id"].str : string.Empty;
		string subtype = mission.HasField("subtype") ? mission["subtype"].str : string.Empty;
		int index = -1;
		for (int i = 0; missions.list != null && i < missions.list.Count; i++)
		{
			JSONObject kept = missions.list[i];
			string keptId = kept.HasField("id") ? kept["id"].str : string.Empty;
			string keptSubtype = kept.HasField("subtype") ? kept["subtype"].str : string.Empty;
			if ((!string.IsNullOrEmpty(id) && keptId == id) || (string.IsNullOrEmpty(id) && keptSubtype == subtype))
			{
				index = i;
				if (string.IsNullOrEmpty(id))
					id = keptId;
				break;
			}
		}

		if (string.IsNullOrEmpty(id))
			id = Guid.NewGuid().ToString("N");
		mission = WithId(mission, id);

		JSONObject updated = new JSONObject(JSONObject.Type.ARRAY);
		for (int i = 0; missions.list != null && i < missions.list.Count; i++)
			updated.Add(i == index ? mission : missions.list[i]);
		if (index < 0)
			updated.Add(mission);

		Save(user, DAILY_MISSIONS, updated);
		Log(user, "update_daily_mission", mission);
		return mission.Print(false);
	}

	// A copy of the mission object whose "id" field holds the id.
	private static JSONObject WithId(JSONObject mission, string id)
	{
		JSONObject copy = new JSONObject(JSONObject.Type.OBJECT);
		for (int i = 0; mission.keys != null && i < mission.keys.Count && i < mission.list.Count; i++)
		{
			if (mission.keys[i] != "id")
				copy.AddField(mission.keys[i], mission.list[i]);
		}
		copy.AddField("id", id);
		return copy;
	}

	/// <summary>
	/// Removes the mission with that id and answers with the missions left.
	/// </summary>
	public static string DeleteDailyMission(string missionId)
	{
		string user = CurrentUser();
		JSONObject missions = Load(user, DAILY_MISSIONS, JSONObject.Type.ARRAY);
		JSONObject kept = new JSONObject(JSONObject.Type.ARRAY);
		for (int i = 0; missions.list != null && i < missions.list.Count; i++)
		{
			JSONObject mission = missions.list[i];
			string id = mission.HasField("id") ? mission["id"].str : string.Empty;
			if (id != missionId)
				kept.Add(mission);
		}
		Save(user, DAILY_MISSIONS, kept);
		Log(user, "delete_daily_mission", Text(missionId));

		// The next mission is due once the delay after the removal has passed.
		JSONObject time = new JSONObject(JSONObject.Type.OBJECT);
		time.AddField(NEXT_MISSION_TIME, Now().Add(MissionDelay()).ToString(TIME_FORMAT, CultureInfo.InvariantCulture));
		Save(user, NEXT_MISSION_TIME, time);

		if (kept.list == null || kept.list.Count == 0)
			return "{}";
		return kept.Print(false);
	}

	/// <summary>
	/// When the next daily mission is due: {"next_mission_time": time} (empty time: now).
	/// </summary>
	public static string GetNextDailyMissionTime()
	{
		string user = CurrentUser();
		JSONObject time = Load(user, NEXT_MISSION_TIME, JSONObject.Type.OBJECT);
		string text = time.HasField(NEXT_MISSION_TIME) ? time[NEXT_MISSION_TIME].str : string.Empty;

		JSONObject result = new JSONObject(JSONObject.Type.OBJECT);
		DateTime due;
		if (!string.IsNullOrEmpty(text) && TryParseTime(text, out due) && due > Now())
			result.AddField(NEXT_MISSION_TIME, text);
		else
			result.AddField(NEXT_MISSION_TIME, string.Empty);
		return result.Print(false);
	}

	/// <summary>
	/// The first time from the given one on, a whole number of mission delays later, that is not in
	/// the past.
	/// </summary>
	public static string NextTimeExpected(string time)
	{
		DateTime now = Now();
		DateTime expected;
		if (!TryParseTime(time, out expected))
			expected = now;

		TimeSpan delay = MissionDelay();
		if (expected < now && delay > TimeSpan.Zero)
		{
			long steps = (long)Math.Ceiling((now - expected).TotalSeconds / delay.TotalSeconds);
			expected = expected.AddSeconds(steps * delay.TotalSeconds);
		}
		return expected.ToString(TIME_FORMAT, CultureInfo.InvariantCulture);
	}

	private static bool TryParseTime(string text, out DateTime time)
	{
		if (!string.IsNullOrEmpty(text))
		{
			text = text.Trim('"');
			if (DateTime.TryParseExact(text, TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time))
				return true;
			if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time))
				return true;
		}
		time = DateTime.MinValue;
		return false;
	}

	// The delay between daily missions from the server's configuration (seconds); a day without it.
	private static TimeSpan MissionDelay()
	{
		if (DataConfigParams != null && DataConfigParams.HasField("daily_mission_update_delay"))
		{
			float seconds = DataConfigParams.GetField("daily_mission_update_delay").n;
			if (seconds > 0f)
				return TimeSpan.FromSeconds(seconds);
		}
		return TimeSpan.FromDays(1);
	}

	#endregion

	#region sync

	/// <summary>
	/// The changes made without the server since the last upload, as a JSON array, ending with the
	/// player record as last saved offline (SaveDataRequest keeps it in LocalDB); the log is
	/// emptied, the upload carries them now.
	/// </summary>
	public static string GetSyncData()
	{
		string user = CurrentUser();
		JSONObject record = Parse(LocalDB.LoadString(StringTable.LookupString(-1075450020)));
		if (record.type == JSONObject.Type.OBJECT)
			Log(user, "player_data", record);
		JSONObject log = Load(user, SYNC_LOG, JSONObject.Type.ARRAY);
		Save(user, SYNC_LOG, new JSONObject(JSONObject.Type.ARRAY));
		return log.Print(false);
	}

	/// <summary>
	/// Keeps the difference between the server's clock and the device's (server minus device).
	/// </summary>
	public static void SyncTime(TimeSpan difference)
	{
		s_TimeOffset = difference;
	}

	#endregion
}
