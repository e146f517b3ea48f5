/*
 * Holds the leader tables and the player's leader state in one persistent instance, reached
 * through Instance. LoadConfig sends the leaders request for the current player id. Its answer
 * goes through Load, which rebuilds the leader list and order, then the experience table, then the
 * player's values, and then snapshots the leading leader's experience. The experience, stat and
 * talent getters read the entry of the leading leader or of a given one from that list, so they
 * give zeros, level 1 or neutral multipliers until a load has filled it. Leader switches and
 * respawn times are sent back with SaveLeaderData, while AddXP changes only the local values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Keeps the leaders: their stat tables and talents and the leaders' experience table (the leader
/// configuration the server sends on LoadConfig), and the player's leaders: which one leads, each
/// one's experience, level, spent points and talents, and when a fallen leader is back. Leader
/// changes are saved to the server with the leader request.
///
/// The server's answer: {"leaders": [{"type", "base_hitpoints", "hitpoints_upgrades": [],
/// "base_damage", "damage_upgrades": [], "base_speed", "speed_upgrades": [], "unlock_price",
/// "skills": [{"talent", "levels": [{modifier: value}]}]}], "xp_levels": [{"xplevel", "requiredxp",
/// "rewardskillpoints"}], "player": {"leader", "respawn_time", "leaders": [{"type", "xp",
/// "xp_level", "hp_level", "hp_skill_level", "speed_level", "skill_levels": [], "owned"}]}}.
/// </summary>
public class LeaderManager : MonoBehaviour
{
	/// <summary>
	/// Whether the player can lead with a leader. GetLeaderBuyState answers with this and returns
	/// only LOCKED or OWNED.
	/// </summary>
	public enum BuyState
	{
		LOCKED,
		UNLOCKED,
		OWNED
	}

	/// <summary>
	/// Groups of talent modifiers. InCategory matches them by the modifier's enum name, so one
	/// category covers several modifier types.
	/// </summary>
	public enum SkillModifierCategorys
	{
		BASEDAMAGE,
		DAMAGE,
		COOLDOWN,
		DURATION,
		RANGE,
		RANGE_HEAL,
		AREA,
		AMOUNT,
		HITPOINTS,
		RECEIVED_DAMAGE,
		SPEEDUP
	}

	/// <summary>
	/// The leader slot's values.
	/// </summary>
	public static class LeaderType
	{
		public const UnitTypes None = UnitTypes.NONE;
	}

	public const int LEADER_MAX_LEVEL = 30;
	public const string LEADERS_REQUEST = "GetLeaders";

	/// <summary>
	/// The sprite of each talent's button.
	/// </summary>
	public static readonly Dictionary<TalentTypes, string> LeaderSkillSpriteNamesPerType = new Dictionary<TalentTypes, string>();

	/// <summary>
	/// The leaders in the order the server listed them. The list is static and Load rebuilds it,
	/// and LeaderTypeToIndex reads positions from it.
	/// </summary>
	private static readonly List<UnitTypes> s_LeaderOrder = new List<UnitTypes>();

	private static LeaderManager s_Instance;

	public static LeaderManager Instance
	{
		get { return s_Instance; }
	}

	#region state

	/// <summary>
	/// Each leader's tables and the player's progress with it, keyed by unit type. Every per-leader
	/// getter reads from here and gets null for a type that was not loaded.
	/// </summary>
	private readonly Dictionary<UnitTypes, LeaderTypeData> m_Leaders = new Dictionary<UnitTypes, LeaderTypeData>();

	/// <summary>
	/// The experience table: entry i is level i.
	/// </summary>
	public List<LeaderXPLevelData> leaderXPLevels = new List<LeaderXPLevelData>();

	/// <summary>
	/// NONE until the player data names a leader, so the Leader_ getters give their empty values
	/// before then.
	/// </summary>
	private UnitTypes m_Leader = UnitTypes.NONE;
	/// <summary>
	/// MinValue means no wait, so LeaderTimespanToRespawn then gives zero.
	/// </summary>
	private DateTime m_RespawnTime = DateTime.MinValue;
	/// <summary>
	/// The four values given to SetConfigValues, read back by index through GetConfigValue.
	/// </summary>
	private readonly int[] m_ConfigValues = new int[4];
	/// <summary>
	/// Set once LoadConfig has run. Update asks again only after that, and only when the player id
	/// differs from m_LoadedUser.
	/// </summary>
	private bool m_Requested;
	private string m_LoadedUser = string.Empty;

	/// <summary>
	/// The leader's experience and level before the last battle's experience was added.
	/// </summary>
	public float previousXP;
	public int previousLevel = 1;

	/// <summary>
	/// Minutes a fallen leader needs to come back.
	/// </summary>
	public float respawnMinutes = 30f;

	#endregion

	void Awake()
	{
		// A second instance destroys its own object, so Instance keeps the first one.
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;
		ToolKit.DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (s_Instance == this)
			s_Instance = null;
	}

	void Update()
	{
		// The player's leaders are asked for again once the player is known.
		string user = GameManager.Instance != null ? GameManager.Instance.GetPlayerId() : string.Empty;
		// Example: a request made before login used an empty id. Once GetPlayerId gives an id, it
		// differs from m_LoadedUser and the request goes out again with it.
		if (m_Requested && !string.IsNullOrEmpty(user) && user != m_LoadedUser)
			LoadConfig();
	}

	private static DateTime Now()
	{
		// Server time, so a respawn time set here and compared later is not moved by the device
		// clock.
		return NetworkManager.GetServerTime();
	}

	#region loading

	/// <summary>
	/// Asks the server for the leader configuration and the player's leaders.
	/// </summary>
	public void LoadConfig()
	{
		if (NetworkManager.Instance == null)
			return;

		string user = GameManager.Instance != null ? GameManager.Instance.GetPlayerId() : string.Empty;
		// Both fields are set before sending, so Update does not send again while the answer for
		// this id is on its way.
		m_Requested = true;
		m_LoadedUser = user ?? string.Empty;
		Hashtable parameters = new Hashtable();
		parameters.Add("playerID", user);
		NetworkManager.Instance.Send_Request2(new ServerRequest(LEADERS_REQUEST, parameters, OnConfigLoaded, false));
	}

	private void OnConfigLoaded(string result)
	{
		// A destroyed component compares equal to null in Unity, so an answer that arrives after
		// destruction is dropped.
		if (this == null || string.IsNullOrEmpty(result))
			return;
		Load(new JSONObject(result));
	}

	/// <summary>
	/// Takes the leader configuration and the player's leaders (see the class summary).
	/// </summary>
	public void Load(JSONObject json)
	{
		if (json == null || json.type != JSONObject.Type.OBJECT)
			return;

		JSONObject leaders = json.GetField("leaders");
		if (leaders != null && leaders.list != null)
		{
			// A leaders field replaces the whole list, and every leader starts locked until
			// ReadPlayer marks the owned ones. Without the field, the earlier list stays.
			m_Leaders.Clear();
			s_LeaderOrder.Clear();
			for (int i = 0; i < leaders.list.Count; i++)
			{
				LeaderBaseData data = ReadLeader(leaders.list[i]);
				if (data == null)
					continue;
				LeaderTypeData leader = new LeaderTypeData();
				leader.leaderData = data;
				leader.BuyState = BuyStates.LOCKED;
				m_Leaders[data.leaderType] = leader;
				s_LeaderOrder.Add(data.leaderType);
			}
		}

		JSONObject levels = json.GetField("xp_levels");
		if (levels != null && levels.list != null)
		{
			leaderXPLevels.Clear();
			for (int i = 0; i < levels.list.Count; i++)
			{
				LeaderXPLevelData level = new LeaderXPLevelData();
				levels.list[i].GetField(ref level.xplevel, "xplevel");
				levels.list[i].GetField(ref level.requiredxp, "requiredxp");
				levels.list[i].GetField(ref level.rewardskillpoints, "rewardskillpoints");
				// Pads the table with empty entries so that each entry sits at the index of its
				// level. Example: levels 1 and 3 give a blank at 0, level 1 at 1, a blank at 2 and
				// level 3 at 3. A level 2 that arrives later replaces that blank.
				while (leaderXPLevels.Count < level.xplevel)
					leaderXPLevels.Add(new LeaderXPLevelData());
				if (leaderXPLevels.Count == level.xplevel)
					leaderXPLevels.Add(level);
				else
					leaderXPLevels[level.xplevel] = level;
			}
		}

		JSONObject player = json.GetField("player");
		// Read after the leader list, because player entries only fill leaders already in
		// m_Leaders.
		if (player != null && player.type == JSONObject.Type.OBJECT)
			ReadPlayer(player);

		// The snapshot is taken from the state just loaded, so the before-battle values match it.
		previousXP = Leader_XP;
		previousLevel = Leader_XPLevel;
	}

	private static LeaderBaseData ReadLeader(JSONObject json)
	{
		UnitTypes type = UnitTypes.NONE;
		// An entry without a type that parses to UnitTypes is skipped by Load.
		if (json == null || !json.HasField("type") || !ToolKit.TryParseEnum(ref type, json["type"].str))
			return null;

		LeaderBaseData data = new LeaderBaseData();
		data.leaderType = type;
		int value = 0;
		float f = 0f;
		json.GetField(ref value, "base_hitpoints");
		data.baseHitpoints = value;
		// Reset before each read, so a missing field gives 0 instead of the last field's value,
		// because GetField leaves the ref unchanged when the field is absent.
		value = 0;
		json.GetField(ref value, "base_damage");
		data.baseDamage = value;
		json.GetField(ref f, "base_speed");
		data.baseSpeed = f;
		value = 0;
		json.GetField(ref value, "unlock_price");
		data.unlockPrice = value;

		JSONObject list = json.GetField("hitpoints_upgrades");
		// Only as many values as both the answer and the fixed-size arrays hold are copied; the
		// rest keep their defaults.
		for (int i = 0; list != null && list.list != null && i < list.list.Count && i < data.hitpointsUpgrades.Length; i++)
			data.hitpointsUpgrades[i] = (int)list.list[i].n;
		list = json.GetField("damage_upgrades");
		for (int i = 0; list != null && list.list != null && i < list.list.Count && i < data.damageUpgrades.Length; i++)
			data.damageUpgrades[i] = (int)list.list[i].n;
		list = json.GetField("speed_upgrades");
		for (int i = 0; list != null && list.list != null && i < list.list.Count && i < data.speedUpgrades.Length; i++)
			data.speedUpgrades[i] = list.list[i].n;

		JSONObject skills = json.GetField("skills");
		// Every skill slot gets a talent. It is NONE where the answer has fewer skills or no
		// parsable talent name.
		for (int s = 0; s < data.skills.Length; s++)
		{
			TalentBase talent = new TalentBase();
			talent.talentType = TalentTypes.NONE;
			if (skills != null && skills.list != null && s < skills.list.Count)
			{
				JSONObject skill = skills.list[s];
				if (skill.HasField("talent"))
					ToolKit.TryParseEnum(ref talent.talentType, skill["talent"].str);
				JSONObject skillLevels = skill.GetField("levels");
				for (int l = 0; skillLevels != null && skillLevels.list != null && l < skillLevels.list.Count && l < talent.skillLevels.Length; l++)
				{
					JSONObject mods = skillLevels.list[l];
					for (int k = 0; mods.keys != null && k < mods.keys.Count && k < mods.list.Count; k++)
					{
						SkillModifierType modifier = default(SkillModifierType);
						// Modifier names that do not parse to SkillModifierType are skipped.
						if (ToolKit.TryParseEnum(ref modifier, mods.keys[k]))
							talent.skillLevels[l][modifier] = mods.list[k].n;
					}
				}
			}
			data.skills[s] = talent;
		}
		return data;
	}

	private void ReadPlayer(JSONObject player)
	{
		UnitTypes leader = UnitTypes.NONE;
		if (player.HasField("leader"))
			ToolKit.TryParseEnum(ref leader, player["leader"].str);

		// When a fallen leader is back: a point in time, so the wait runs while the game is closed.
		string respawn = string.Empty;
		player.GetField(ref respawn, "respawn_time");
		DateTime back;
		// Round-trip parsing reads back what SaveLeaderData writes with the "o" format. An empty
		// or unparsable text gives MinValue, meaning no wait.
		m_RespawnTime = DateTime.TryParse(respawn, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out back) ? back : DateTime.MinValue;

		JSONObject leaders = player.GetField("leaders");
		for (int i = 0; leaders != null && leaders.list != null && i < leaders.list.Count; i++)
		{
			JSONObject entry = leaders.list[i];
			UnitTypes type = UnitTypes.NONE;
			LeaderTypeData data = null;
			// Entries whose type does not parse, or whose leader is not in the loaded list, are
			// skipped.
			if (!entry.HasField("type") || !ToolKit.TryParseEnum(ref type, entry["type"].str) || !m_Leaders.TryGetValue(type, out data))
				continue;

			int value = 0;
			entry.GetField(ref value, "xp");
			data.xpPoints = value;
			// The level defaults to 1 and is raised to at least 1, so a loaded leader never has a
			// lower level.
			value = 1;
			entry.GetField(ref value, "xp_level");
			data.xpLevel = Mathf.Max(1, value);
			value = 0;
			entry.GetField(ref value, "hp_level");
			data.hpLevel = value;
			value = 0;
			entry.GetField(ref value, "hp_skill_level");
			data.hpSkillLevel = value;
			value = 0;
			entry.GetField(ref value, "speed_level");
			data.speedLevel = value;
			JSONObject skills = entry.GetField("skill_levels");
			for (int s = 0; skills != null && skills.list != null && s < skills.list.Count && s < data.skillLevel.Length; s++)
				data.skillLevel[s] = (int)skills.list[s].n;
			bool owned = false;
			entry.GetField(ref owned, "owned");
			// An owned leader becomes UNLOCKED, and a missing owned field leaves it LOCKED.
			data.BuyState = owned ? BuyStates.UNLOCKED : BuyStates.LOCKED;
		}
		// Set after the loop. A missing or unparsable leader field gives NONE.
		m_Leader = leader;
	}

	/// <summary>
	/// The leader values of the server's login answer (valid keys): the first is the minutes a
	/// fallen leader needs to come back.
	/// </summary>
	public void SetConfigValues(int value1, int value2, int value3, int value4)
	{
		m_ConfigValues[0] = value1;
		m_ConfigValues[1] = value2;
		m_ConfigValues[2] = value3;
		m_ConfigValues[3] = value4;
		// A zero or negative first value keeps the earlier respawnMinutes.
		if (value1 > 0)
			respawnMinutes = value1;
	}

	public int GetConfigValue(int index)
	{
		// Indexes outside the four slots give 0.
		return index >= 0 && index < m_ConfigValues.Length ? m_ConfigValues[index] : 0;
	}

	/// <summary>
	/// Saves the player's leaders to the server.
	/// </summary>
	public void SaveLeaderData()
	{
		if (NetworkManager.Instance == null || GameManager.Instance == null)
			return;

		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		// Every loaded leader is written, not only the leading one, with the respawn time in
		// round-trip form so ReadPlayer can parse it back.
		json.AddField("leader", m_Leader.ToString());
		json.AddField("respawn_time", m_RespawnTime.ToString("o", CultureInfo.InvariantCulture));
		JSONObject leaders = new JSONObject(JSONObject.Type.ARRAY);
		foreach (LeaderTypeData data in m_Leaders.Values)
		{
			JSONObject entry = new JSONObject(JSONObject.Type.OBJECT);
			entry.AddField("type", data.Leader.ToString());
			entry.AddField("xp", (int)data.xpPoints);
			entry.AddField("xp_level", data.xpLevel);
			entry.AddField("hp_level", (int)data.hpLevel);
			entry.AddField("hp_skill_level", (int)data.hpSkillLevel);
			entry.AddField("speed_level", (int)data.speedLevel);
			JSONObject skills = new JSONObject(JSONObject.Type.ARRAY);
			for (int s = 0; s < data.skillLevel.Length; s++)
				skills.Add(new JSONObject(((int)data.skillLevel[s]).ToString()));
			entry.AddField("skill_levels", skills);
			entry.AddField("owned", data.BuyState != BuyStates.LOCKED);
			leaders.Add(entry);
		}
		json.AddField("leaders", leaders);

		Hashtable form = new Hashtable();
		form.Add(StringTable.LookupString(-1075474340), json.Print(false));
		NetworkManager.Instance.Send_Request(new da(GameManager.Instance.GetPlayerId(), form));
	}

	#endregion

	#region leaders

	public static bool IsLeader(UnitTypes type)
	{
		// Leadership is read from the enum name: a type counts as a leader when its name starts
		// with LEADER_.
		return type != UnitTypes.NONE && type.ToString().StartsWith("LEADER_", StringComparison.Ordinal);
	}

	public bool UnitIsLeader(UnitTypes type)
	{
		return IsLeader(type);
	}

	/// <summary>
	/// The leader's place in the leader list, -1 for a unit that is no leader.
	/// </summary>
	public static int LeaderTypeToIndex(UnitTypes type)
	{
		int index = s_LeaderOrder.IndexOf(type);
		if (index >= 0)
			return index;
		// Example with the order [A, B]: B gives 1, a LEADER_ type not in the list gives 2 (the
		// count), and a non-leader gives -1.
		return IsLeader(type) ? s_LeaderOrder.Count : -1;
	}

	/// <summary>
	/// The leader who leads the player's squads.
	/// </summary>
	public UnitTypes Leader
	{
		get { return m_Leader; }
		set { SwitchLeader(value); }
	}

	/// <summary>
	/// Makes the leader the one who leads (a fallen leader's replacement, or the player's choice).
	/// </summary>
	public void SwitchLeader(UnitTypes leader)
	{
		// The snapshot is taken after the switch, so previousXP and previousLevel belong to the
		// new leader. The switch is then saved.
		m_Leader = leader;
		previousXP = Leader_XP;
		previousLevel = Leader_XPLevel;
		SaveLeaderData();
	}

	/// <summary>
	/// The unit in battle becomes the leader (a leader the battle brings in, and back).
	/// </summary>
	public void SwitchLeader(SquadMemberAI leaderUnit)
	{
		if (leaderUnit != null)
			SwitchLeader(leaderUnit.unitType);
	}

	public LeaderTypeData GetLeaderByUnit(UnitTypes leader)
	{
		LeaderTypeData data;
		return m_Leaders.TryGetValue(leader, out data) ? data : null;
	}

	private LeaderTypeData Current
	{
		get { return GetLeaderByUnit(m_Leader); }
	}

	public BuyState GetLeaderBuyState(UnitTypes leader)
	{
		// The leading leader counts as owned even if his entry is locked or missing.
		if (leader == m_Leader && leader != UnitTypes.NONE)
			return BuyState.OWNED;
		LeaderTypeData data = GetLeaderByUnit(leader);
		if (data == null)
			return BuyState.LOCKED;
		// An UNLOCKED entry maps to OWNED.
		return data.BuyState == BuyStates.LOCKED ? BuyState.LOCKED : BuyState.OWNED;
	}

	public DateTime Leader_RespawnTime
	{
		get { return m_RespawnTime; }
	}

	/// <summary>
	/// The leader fell: he is back after the respawn time.
	/// </summary>
	public void SetLeaderRespawnTime()
	{
		// Example: with respawnMinutes at 30, the leader is back thirty minutes of server time
		// from now. The time is saved at once.
		m_RespawnTime = Now().AddMinutes(respawnMinutes);
		SaveLeaderData();
	}

	public TimeSpan LeaderTimespanToRespawn()
	{
		TimeSpan left = m_RespawnTime - Now();
		// Clamped to zero once the time has passed or was never set.
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}

	#endregion

	#region experience

	public int Leader_XP
	{
		get { return GetXP(m_Leader); }
	}

	public int Leader_XPLevel
	{
		get { return GetLevel(m_Leader); }
	}

	public int Leader_XPNext
	{
		get { return GetXPNext(m_Leader); }
	}

	public int GetXP(UnitTypes leader)
	{
		LeaderTypeData data = GetLeaderByUnit(leader);
		return data != null ? (int)data.xpPoints : 0;
	}

	public int GetLevel(UnitTypes leader)
	{
		LeaderTypeData data = GetLeaderByUnit(leader);
		// Level 1 for a leader that was not loaded.
		return data != null ? data.xpLevel : 1;
	}

	/// <summary>
	/// The experience the next level needs (0 at the highest level).
	/// </summary>
	public int GetXPNext(UnitTypes leader)
	{
		// Entry i of the table is level i, so the next level's requirement sits at level + 1. It
		// is compared with the leader's total xpPoints, so the table holds running totals.
		// Example: at level 1 with four entries this gives entry 2's requiredxp; at level 3 it
		// gives 0.
		int next = GetLevel(leader) + 1;
		return next < leaderXPLevels.Count && next <= LEADER_MAX_LEVEL ? leaderXPLevels[next].requiredxp : 0;
	}

	public bool GetLeaderIsMaxLevel(UnitTypes leader)
	{
		int level = GetLevel(leader);
		// Example: with entries 0 to 3, level 3 is the highest, since entry 4 does not exist.
		// Level 30 is the highest whatever the table holds.
		return level >= LEADER_MAX_LEVEL || level + 1 >= leaderXPLevels.Count;
	}

	/// <summary>
	/// How far the leader is from his level to the next (0 to 1).
	/// </summary>
	public float GetCurrentXPProgress(UnitTypes leader)
	{
		if (GetLeaderIsMaxLevel(leader))
			return 1f;

		int level = GetLevel(leader);
		// Progress runs from this level's requirement to the next one. Example: from 100 to 250
		// with 175 xp gives 0.5.
		int from = level < leaderXPLevels.Count ? leaderXPLevels[level].requiredxp : 0;
		int to = GetXPNext(leader);
		// When the next level needs no more than this one, the result is 0 instead of a division
		// by zero or by a negative number.
		if (to <= from)
			return 0f;
		return Mathf.Clamp01((GetXP(leader) - from) / (float)(to - from));
	}

	/// <summary>
	/// Adds experience to the leader and raises his level as far as it reaches.
	/// </summary>
	public void AddXP(int experience)
	{
		LeaderTypeData data = Current;
		if (data == null || experience <= 0)
			return;

		// The state before this experience is added, kept in previousXP and previousLevel.
		previousXP = (int)data.xpPoints;
		previousLevel = data.xpLevel;
		data.xpPoints = (int)data.xpPoints + experience;
		// Raises the level one step at a time while the total reaches the next requirement.
		// Example: level 1 with 90 xp plus 50 gives 140; with entry 2 at 100 and entry 3 at 250,
		// the leader reaches level 2 and stops. The max-level check comes first, so the 0 that
		// GetXPNext gives at the top is never taken as reached.
		while (!GetLeaderIsMaxLevel(m_Leader) && (int)data.xpPoints >= GetXPNext(m_Leader))
			data.xpLevel++;
	}

	/// <summary>
	/// The skill points the leader's levels have given.
	/// </summary>
	public int Leader_Skillpoints
	{
		get
		{
			int level = Leader_XPLevel;
			int points = 0;
			// Sums the rewards of entries 0 through the level. Example: level 2 adds entries 0, 1
			// and 2.
			for (int i = 0; i <= level && i < leaderXPLevels.Count; i++)
				points += leaderXPLevels[i].rewardskillpoints;
			return points;
		}
	}

	public int GetLeaderUsedSkillpoints()
	{
		LeaderTypeData data = Current;
		return data != null ? data.GivenSkillpointSum : 0;
	}

	#endregion

	#region stats

	public int Leader_Points_Hitpoints
	{
		get { return GetHealthPoints(m_Leader); }
	}

	public int Leader_Points_Damage
	{
		get { return GetDamagePoints(m_Leader); }
	}

	public int Leader_Points_Movement
	{
		get { return GetSpeedPoints(m_Leader); }
	}

	public int Leader_Points_Active1
	{
		get { return GetSkillsPoints(m_Leader, 0); }
	}

	public int Leader_Points_Active2
	{
		get { return GetSkillsPoints(m_Leader, 1); }
	}

	public int Leader_Points_Passive1
	{
		get { return GetSkillsPoints(m_Leader, 2); }
	}

	public int Leader_Points_Passive2
	{
		get { return GetSkillsPoints(m_Leader, 3); }
	}

	public int GetHealthPoints(UnitTypes leader)
	{
		LeaderTypeData data = GetLeaderByUnit(leader);
		return data != null ? (int)data.hpSkillLevel : 0;
	}

	public int GetDamagePoints(UnitTypes leader)
	{
		LeaderTypeData data = GetLeaderByUnit(leader);
		return data != null ? (int)data.hpLevel : 0;
	}

	public int GetSpeedPoints(UnitTypes leader)
	{
		LeaderTypeData data = GetLeaderByUnit(leader);
		return data != null ? (int)data.speedLevel : 0;
	}

	public int GetSkillsPoints(UnitTypes leader, int skillIndex)
	{
		LeaderTypeData data = GetLeaderByUnit(leader);
		// An index outside the leader's skill slots gives 0.
		if (data == null || skillIndex < 0 || skillIndex >= data.skillLevel.Length)
			return 0;
		return data.skillLevel[skillIndex];
	}

	public int Leader_Hitpoints
	{
		get
		{
			LeaderTypeData data = Current;
			return data != null ? data.GetHP() : 0;
		}
	}

	public int Leader_Damage
	{
		get
		{
			LeaderTypeData data = Current;
			return data != null ? data.GetDamage() : 0;
		}
	}

	public float Leader_Speed
	{
		get
		{
			LeaderTypeData data = Current;
			return data != null ? data.GetSpeed() : 0f;
		}
	}

	// The bonus of the upgrade at the level (increase: only what that level adds).
	public int GetHitpointsUpgrade(UnitTypes leader, int level, bool increase)
	{
		LeaderTypeData data = GetLeaderByUnit(leader);
		// A level outside the upgrade table, or a leader that was not loaded, gives 0.
		if (data == null || level < 0 || level >= data.leaderData.hitpointsUpgrades.Length)
			return 0;
		return increase ? data.leaderData.GetHitpointsIncreaseForLevel(level) : (int)data.leaderData.hitpointsUpgrades[level];
	}

	public int GetDamageUpgrade(UnitTypes leader, int level, bool increase)
	{
		LeaderTypeData data = GetLeaderByUnit(leader);
		if (data == null || level < 0 || level >= data.leaderData.damageUpgrades.Length)
			return 0;
		return increase ? data.leaderData.GetDamageIncreaseForLevel(level) : (int)data.leaderData.damageUpgrades[level];
	}

	public float GetSpeedUpgrade(UnitTypes leader, int level, bool increase)
	{
		LeaderTypeData data = GetLeaderByUnit(leader);
		if (data == null || level < 0 || level >= data.leaderData.speedUpgrades.Length)
			return 0f;
		return increase ? data.leaderData.GetSpeedIncreaseForLevel(level) : (float)data.leaderData.speedUpgrades[level];
	}

	#endregion

	#region talents

	public TalentTypes Active_Talent
	{
		get { return TalentAt(0); }
	}

	public TalentTypes Active_Talent_1
	{
		get { return TalentAt(1); }
	}

	public TalentTypes Passive_Talent
	{
		get { return TalentAt(2); }
	}

	// The leader's talent in the slot, when he has spent a point on it.
	private TalentTypes TalentAt(int slot)
	{
		LeaderTypeData data = Current;
		// Slots 0 and 1 hold the active talents and slot 2 the passive one. A slot that is missing
		// or has level 0 gives NONE.
		if (data == null || slot >= data.skillLevel.Length || data.skillLevel[slot] <= 0)
			return TalentTypes.NONE;
		return data.GetTalentByIndex(slot);
	}

	public Dictionary<SkillModifierType, float> GetTalent(TalentTypes talent, UnitTypes leader)
	{
		LeaderTypeData data = GetLeaderByUnit(leader);
		return data != null ? data.GetTalent(talent) : null;
	}

	public Dictionary<SkillModifierType, float> GetTalentByLevel(TalentTypes talent, UnitTypes leader, int levelIndex)
	{
		LeaderTypeData data = GetLeaderByUnit(leader);
		if (data == null)
			return new Dictionary<SkillModifierType, float>();
		// The level index is clamped to 0 through 7, and a null answer becomes an empty
		// dictionary, so callers can read it without a null check.
		Dictionary<SkillModifierType, float> values = data.GetTalentByLevel(talent, Mathf.Clamp(levelIndex, 0, 7));
		return values ?? new Dictionary<SkillModifierType, float>();
	}

	/// <summary>
	/// The value of the modifier of the category in the leader's active talent (0 when it has none).
	/// </summary>
	public float GetTalentModifier(UnitTypes leader, SkillModifierCategorys category)
	{
		// The talent type is the leading leader's slot 0 talent, looked up in the given leader's
		// data. It is NONE when no point has been spent on it.
		Dictionary<SkillModifierType, float> values = GetTalent(Active_Talent, leader);
		if (values == null)
			return 0f;

		foreach (KeyValuePair<SkillModifierType, float> pair in values)
		{
			// The first modifier in the dictionary's order that fits the category wins.
			if (InCategory(pair.Key, category))
				return pair.Value;
		}
		return 0f;
	}

	private static bool InCategory(SkillModifierType modifier, SkillModifierCategorys category)
	{
		string name = modifier.ToString();
		switch (category)
		{
			case SkillModifierCategorys.BASEDAMAGE:
				return name.StartsWith("BASEDAMAGE", StringComparison.Ordinal);
			case SkillModifierCategorys.DAMAGE:
				return name.StartsWith("SPECIAL_DAMAGE", StringComparison.Ordinal);
			case SkillModifierCategorys.COOLDOWN:
				return name.Contains("COOLDOWN");
			case SkillModifierCategorys.DURATION:
				return name.Contains("DURATION");
			case SkillModifierCategorys.RANGE:
				// Names containing HEAL are left out, so the heal range modifiers fall only into
				// RANGE_HEAL.
				return name.Contains("RANGE") && !name.Contains("HEAL");
			case SkillModifierCategorys.RANGE_HEAL:
				return name.StartsWith("RANGE_HEAL", StringComparison.Ordinal);
			case SkillModifierCategorys.AREA:
				return name.Contains("AREA");
			case SkillModifierCategorys.AMOUNT:
				return name.StartsWith("AMOUNT", StringComparison.Ordinal);
			case SkillModifierCategorys.HITPOINTS:
				return name.StartsWith("HITPOINTS", StringComparison.Ordinal);
			case SkillModifierCategorys.RECEIVED_DAMAGE:
				return name.StartsWith("RECEIVED_DAMAGE", StringComparison.Ordinal);
			case SkillModifierCategorys.SPEEDUP:
				// Any modifier whose name starts with SPEED counts.
				return name.StartsWith("SPEED", StringComparison.Ordinal);
		}
		return false;
	}

	// The product of the multipliers of the category in the leader's passive talents (1 without).
	private float PassiveMultiplier(UnitTypes leader, SkillModifierType modifier)
	{
		LeaderTypeData data = GetLeaderByUnit(leader);
		if (data == null)
			return 1f;

		float multiplier = 1f;
		// Slots from 2 on are the passive ones, and only slots with a spent point count.
		for (int slot = 2; slot < data.skillLevel.Length; slot++)
		{
			if (data.skillLevel[slot] <= 0)
				continue;
			Dictionary<SkillModifierType, float> values = data.GetTalent(data.GetTalentByIndex(slot));
			float value;
			// Only positive values multiply. Example: 1.1 and 1.2 give 1.32, and a slot without
			// the modifier leaves the product unchanged.
			if (values != null && values.TryGetValue(modifier, out value) && value > 0f)
				multiplier *= value;
		}
		return multiplier;
	}

	public float GetLeaderDamageBuffPercents(UnitTypes leader)
	{
		return PassiveMultiplier(leader, SkillModifierType.BASEDAMAGE_PERCENT);
	}

	public float GetLeaderHitpointsBuffPercents(UnitTypes leader)
	{
		return PassiveMultiplier(leader, SkillModifierType.HITPOINTS_PERCENT);
	}

	public float GetLeaderArmorBuffPercents(UnitTypes leader)
	{
		return PassiveMultiplier(leader, SkillModifierType.RECEIVED_DAMAGE_PERCENT);
	}

	public float GetLeaderSpeedBuffPercents(UnitTypes leader)
	{
		LeaderTypeData data = GetLeaderByUnit(leader);
		if (data == null)
			return 1f;
		float bonus = 0f;
		for (int slot = 2; slot < data.skillLevel.Length; slot++)
		{
			if (data.skillLevel[slot] <= 0)
				continue;
			Dictionary<SkillModifierType, float> values = data.GetTalent(data.GetTalentByIndex(slot));
			float value;
			if (values != null && values.TryGetValue(SkillModifierType.SPEED_VALUE, out value))
				bonus += value;
		}
		// Speed values add up as percents instead of multiplying. Example: 10 and 5 give 1.15.
		return 1f + bonus / 100f;
	}

	#endregion
}
