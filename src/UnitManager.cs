using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps the units and consumables (powerups): their stats, upgrade steps and consumable levels,
/// read from the game's items document (GameManager.xmlDocument) on ResetData or handed to
/// LoadConfig; and the player's own state, asked from the server by LoadUnits: the units and
/// consumables the player has, the consumables unlocked and their levels, the unit upgrades bought
/// and the one in progress, the consumables being brewed and upgraded. Changes go back to the
/// server through the game's unit and consumable requests.
///
/// The items document's "units" array holds one entry per unit type ("type" and UnitStat's field
/// names), "unit_upgrades" one entry per step ("unit", "upgrade", "level" and UpgradeStat's field
/// names), and "consumables" one entry per consumable and level ("type", "category", "level",
/// "priority", "cost", "currency", "damage", "hitpoints", "duration", "range", "strength", "speed",
/// "brew_time", "upgrade_cost", "upgrade_time", "alchemist_level", "sprite", "gang", and for a
/// bomb that drops bomblets, "bomblets").
/// </summary>
public class UnitManager : MonoBehaviour
{
	private class ConsumableLevel
	{
		public PowerupType type;
		public PowerupCategory category;
		public int level = 1;
		public int priority;
		public int cost;
		public InGameCurrency currency = InGameCurrency.RUM;
		public int damage;
		public int hitpoints;
		public float duration;
		public float range;
		public float strength;
		public float speed;
		public float brewTime;
		public int upgradeCost;
		public float upgradeTime;
		public int alchemistLevel = 1;
		public string sprite = string.Empty;
		public bool gang;
		public int bomblets;
	}

	private class BrewItem
	{
		public PowerupType type;
		public DateTime done;
	}

	public const string UNITS_REQUEST = "GetUnits";
	public const string SAVE_UPGRADES_REQUEST = "SaveUnitUpgrades";
	public const string POUNDINGS_REQUEST = "GetPoundings";
	public const string SAVE_CONSUMABLES_REQUEST = "SaveConsumables";
	public const string UNIT_PREFAB_FOLDER = "Units/";
	public const string WEAPON_PREFAB_FOLDER = "Weapons/";

	public static string unitStatsDataHash = string.Empty;
	public static string consumableStatsDataHash = string.Empty;
	public static string unitUpgradeDataHash = string.Empty;

	/// <summary>
	/// Raised when a brew or an upgrade of a consumable starts or finishes (the queue item is not
	/// passed: null).
	/// </summary>
	public static event Action<ConsumableQueueItem> onConsumableBrewStarted;
	public static event Action<ConsumableQueueItem> onConsumableBrewFinished;
	public static event Action<ConsumableQueueItem> onConsumableUpgradeStarted;
	public static event Action<ConsumableQueueItem> onConsumableUpgradeFinished;

	/// <summary>
	/// Raised with a gang consumable a gang member used for the player (the consumable, who used it,
	/// the use's id).
	/// </summary>
	public static event Action<PowerupType, string, string> GCItemUsedAlert;

	private static UnitManager s_Instance;

	public static UnitManager Instance
	{
		get { return s_Instance; }
	}

	#region state

	private readonly Dictionary<UnitTypes, UnitStat> m_UnitStats = new Dictionary<UnitTypes, UnitStat>();
	private readonly Dictionary<UnitTypes, Dictionary<UpgradeType, List<UpgradeStat>>> m_UpgradeStats = new Dictionary<UnitTypes, Dictionary<UpgradeType, List<UpgradeStat>>>();
	private readonly List<ConsumableLevel> m_ConsumableLevels = new List<ConsumableLevel>();
	private string m_LoadedConfig;

	/// <summary>
	/// The player's units by type.
	/// </summary>
	public Dictionary<UnitTypes, int> dictUnits = new Dictionary<UnitTypes, int>();

	private readonly Dictionary<PowerupType, int> m_Consumables = new Dictionary<PowerupType, int>();
	private readonly Dictionary<PowerupType, int> m_ConsumableLevelsOwned = new Dictionary<PowerupType, int>();
	private readonly List<BrewItem> m_BrewQueue = new List<BrewItem>();
	private PowerupType m_UpgradingConsumable = PowerupType.LAST_ITEM;
	private DateTime m_ConsumableUpgradeDone;

	private Dictionary<UnitTypes, Dictionary<UpgradeType, int>> m_PlayerUpgrades = new Dictionary<UnitTypes, Dictionary<UpgradeType, int>>();
	private Dictionary<UnitTypes, Dictionary<UpgradeType, int>> m_DefenderUpgrades = new Dictionary<UnitTypes, Dictionary<UpgradeType, int>>();
	private UnitUpgrade m_UnitUpgrade;
	private DateTime m_BoostEnds = DateTime.MinValue;
	private string m_LoadedUser = string.Empty;

	public UnitTypes SelectedUnit = UnitTypes.NONE;

	/// <summary>
	/// Units asked for (in the training queues) and not yet ready.
	/// </summary>
	public int RequestedUnitCount;

	/// <summary>
	/// How many unit upgrades a player can hold at most.
	/// </summary>
	public int MaxPlayerUpgradeCount = 30;

	/// <summary>
	/// Hours between two gang consumable requests.
	/// </summary>
	public float consumableRequestHours = 8f;

	#endregion

	void Awake()
	{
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
		// The player's units are asked for once the player is known (and again for another player).
		string user = UserId();
		if (!string.IsNullOrEmpty(user) && user != m_LoadedUser && NetworkManager.Instance != null)
			LoadUnits();

		DateTime now = Now();

		// Brews finish one after the other.
		while (m_BrewQueue.Count > 0 && m_BrewQueue[0].done <= now)
			FinishBrew();

		if (m_UpgradingConsumable != PowerupType.LAST_ITEM && m_ConsumableUpgradeDone <= now)
			FinishConsumableUpgrade();

		if (m_UnitUpgrade != null && m_UnitUpgrade.UpgradingComplete <= now)
			FinishUnitUpgrade();
	}

	private static DateTime Now()
	{
		return NetworkManager.GetServerTime();
	}

	private static string UserId()
	{
		return GameManager.Instance != null ? GameManager.Instance.GetPlayerId() : string.Empty;
	}

	#region configuration

	/// <summary>
	/// Clears the player's units and reads the items document again when it changed.
	/// </summary>
	public void ResetData()
	{
		dictUnits.Clear();
		m_Consumables.Clear();
		m_BrewQueue.Clear();
		m_UpgradingConsumable = PowerupType.LAST_ITEM;
		m_UnitUpgrade = null;
		m_PlayerUpgrades = new Dictionary<UnitTypes, Dictionary<UpgradeType, int>>();
		m_DefenderUpgrades = new Dictionary<UnitTypes, Dictionary<UpgradeType, int>>();
		SelectedUnit = UnitTypes.NONE;
		RequestedUnitCount = 0;
		// The player's units are asked for again (Update).
		m_LoadedUser = string.Empty;

		if (GameManager.Instance != null && !string.IsNullOrEmpty(GameManager.Instance.xmlDocument))
			LoadConfig(GameManager.Instance.xmlDocument);
	}

	/// <summary>
	/// Reads the units, unit upgrades and consumables of the items document (see the class summary).
	/// </summary>
	public void LoadConfig(string document)
	{
		if (string.IsNullOrEmpty(document) || document == m_LoadedConfig)
			return;

		JSONObject json = new JSONObject(document);
		if (json == null || json.type != JSONObject.Type.OBJECT)
			return;
		m_LoadedConfig = document;

		m_UnitStats.Clear();
		JSONObject units = json.GetField("units");
		for (int i = 0; units != null && units.list != null && i < units.list.Count; i++)
		{
			JSONObject entry = units.list[i];
			UnitTypes type = UnitTypes.NONE;
			if (!entry.HasField("type") || !ToolKit.TryParseEnum(ref type, entry["type"].str))
				continue;
			UnitStat stat = new UnitStat();
			Fill(stat, entry);
			stat.types = type;
			m_UnitStats[type] = stat;
		}
		unitStatsDataHash = units != null ? GameUtils.CalculateMD5Hash(units.Print(false)) : string.Empty;

		m_UpgradeStats.Clear();
		JSONObject upgrades = json.GetField("unit_upgrades");
		for (int i = 0; upgrades != null && upgrades.list != null && i < upgrades.list.Count; i++)
		{
			JSONObject entry = upgrades.list[i];
			UnitTypes unit = UnitTypes.NONE;
			UpgradeType upgrade = UpgradeType.Hitpoints;
			if (!entry.HasField("unit") || !ToolKit.TryParseEnum(ref unit, entry["unit"].str))
				continue;
			if (!entry.HasField("upgrade") || !ToolKit.TryParseEnum(ref upgrade, entry["upgrade"].str))
				continue;
			int level = 1;
			entry.GetField(ref level, "level");
			UpgradeStat stat = new UpgradeStat();
			Fill(stat, entry);

			List<UpgradeStat> steps = Steps(unit, upgrade, true);
			while (steps.Count < level)
				steps.Add(null);
			steps[Mathf.Max(0, level - 1)] = stat;
		}
		unitUpgradeDataHash = upgrades != null ? GameUtils.CalculateMD5Hash(upgrades.Print(false)) : string.Empty;

		m_ConsumableLevels.Clear();
		JSONObject consumables = json.GetField("consumables");
		for (int i = 0; consumables != null && consumables.list != null && i < consumables.list.Count; i++)
		{
			JSONObject entry = consumables.list[i];
			ConsumableLevel c = new ConsumableLevel();
			if (!entry.HasField("type") || !ToolKit.TryParseEnum(ref c.type, entry["type"].str))
				continue;
			if (entry.HasField("category"))
				ToolKit.TryParseEnum(ref c.category, entry["category"].str);
			if (entry.HasField("currency"))
				ToolKit.TryParseEnum(ref c.currency, entry["currency"].str);
			entry.GetField(ref c.level, "level");
			entry.GetField(ref c.priority, "priority");
			entry.GetField(ref c.cost, "cost");
			entry.GetField(ref c.damage, "damage");
			entry.GetField(ref c.hitpoints, "hitpoints");
			entry.GetField(ref c.duration, "duration");
			entry.GetField(ref c.range, "range");
			entry.GetField(ref c.strength, "strength");
			entry.GetField(ref c.speed, "speed");
			entry.GetField(ref c.brewTime, "brew_time");
			entry.GetField(ref c.upgradeCost, "upgrade_cost");
			entry.GetField(ref c.upgradeTime, "upgrade_time");
			entry.GetField(ref c.alchemistLevel, "alchemist_level");
			entry.GetField(ref c.sprite, "sprite");
			entry.GetField(ref c.gang, "gang");
			entry.GetField(ref c.bomblets, "bomblets");
			m_ConsumableLevels.Add(c);
		}
		consumableStatsDataHash = consumables != null ? GameUtils.CalculateMD5Hash(consumables.Print(false)) : string.Empty;
	}

	// Sets the public fields (and settable properties) of the object whose names the JSON has.
	private static void Fill(object target, JSONObject json)
	{
		foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (json.HasField(field.Name))
				field.SetValue(target, Convert(json[field.Name], field.FieldType));
		}
		foreach (PropertyInfo property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
		{
			if (property.CanWrite && json.HasField(property.Name))
				property.SetValue(target, Convert(json[property.Name], property.PropertyType), null);
		}
	}

	private static object Convert(JSONObject value, Type type)
	{
		if (type == typeof(int))
			return (int)value.n;
		if (type == typeof(float))
			return value.n;
		if (type == typeof(double))
			return (double)value.n;
		if (type == typeof(bool))
			return value.b;
		if (type == typeof(string))
			return value.str;
		if (type.IsEnum)
			return Enum.Parse(type, value.str, true);
		return null;
	}

	private List<UpgradeStat> Steps(UnitTypes unit, UpgradeType upgrade, bool create)
	{
		Dictionary<UpgradeType, List<UpgradeStat>> byType;
		if (!m_UpgradeStats.TryGetValue(unit, out byType))
		{
			if (!create)
				return null;
			byType = new Dictionary<UpgradeType, List<UpgradeStat>>();
			m_UpgradeStats[unit] = byType;
		}
		List<UpgradeStat> steps;
		if (!byType.TryGetValue(upgrade, out steps))
		{
			if (!create)
				return null;
			steps = new List<UpgradeStat>();
			byType[upgrade] = steps;
		}
		return steps;
	}

	private ConsumableLevel GetConsumableData(PowerupType type, int level)
	{
		ConsumableLevel best = null;
		for (int i = 0; i < m_ConsumableLevels.Count; i++)
		{
			ConsumableLevel c = m_ConsumableLevels[i];
			if (c.type != type)
				continue;
			if (c.level == level)
				return c;
			if (c.level < level && (best == null || c.level > best.level))
				best = c;
		}
		return best;
	}

	private ConsumableLevel CurrentConsumable(PowerupType type)
	{
		return GetConsumableData(type, Mathf.Max(1, GetConsumableLevel(type)));
	}

	#endregion

	#region player's units

	/// <summary>
	/// Asks the server for the player's units, consumables and upgrades.
	/// </summary>
	public void LoadUnits()
	{
		string user = UserId();
		if (NetworkManager.Instance == null || string.IsNullOrEmpty(user))
			return;

		m_LoadedUser = user;
		Hashtable parameters = new Hashtable();
		parameters.Add("playerID", user);
		NetworkManager.Instance.Send_Request2(new ServerRequest(UNITS_REQUEST, parameters, OnUnitsLoaded, false));
	}

	private void OnUnitsLoaded(string result)
	{
		if (this == null || string.IsNullOrEmpty(result))
			return;

		JSONObject json = new JSONObject(result);
		if (json == null || json.type != JSONObject.Type.OBJECT)
			return;

		ReadCounts(json.GetField("units"), dictUnits);
		ReadCounts(json.GetField("consumables"), m_Consumables);
		ReadCounts(json.GetField("consumable_levels"), m_ConsumableLevelsOwned);
		m_PlayerUpgrades = ReadUpgrades(json.GetField("upgrades"));
		m_DefenderUpgrades = ReadUpgrades(json.GetField("defender_upgrades"));

		m_BrewQueue.Clear();
		JSONObject brewing = json.GetField("brewing");
		for (int i = 0; brewing != null && brewing.list != null && i < brewing.list.Count; i++)
		{
			BrewItem item = new BrewItem();
			float seconds = 0f;
			if (brewing.list[i].HasField("type") && ToolKit.TryParseEnum(ref item.type, brewing.list[i]["type"].str))
			{
				brewing.list[i].GetField(ref seconds, "seconds_left");
				item.done = Now().AddSeconds(seconds);
				m_BrewQueue.Add(item);
			}
		}

		m_UpgradingConsumable = PowerupType.LAST_ITEM;
		JSONObject consumableUpgrade = json.GetField("consumable_upgrade");
		if (consumableUpgrade != null && consumableUpgrade.HasField("upgrading") && ToolKit.TryParseEnum(ref m_UpgradingConsumable, consumableUpgrade["upgrading"].str))
		{
			float seconds = 0f;
			consumableUpgrade.GetField(ref seconds, "seconds_left");
			m_ConsumableUpgradeDone = Now().AddSeconds(seconds);
		}

		JSONObject upgrade = json.GetField("unit_upgrade");
		if (upgrade != null && upgrade.type == JSONObject.Type.OBJECT)
		{
			UnitUpgrade u = new UnitUpgrade();
			float seconds = 0f;
			if (upgrade.HasField("unit") && ToolKit.TryParseEnum(ref u.unitType, upgrade["unit"].str)
				&& upgrade.HasField("upgrade") && ToolKit.TryParseEnum(ref u.upgradeType, upgrade["upgrade"].str))
			{
				upgrade.GetField(ref u.level, "level");
				upgrade.GetField(ref seconds, "seconds_left");
				u.UpgradingComplete = Now().AddSeconds(seconds);
				u.upgradeTime = GetUpgradeDuration(u.unitType, u.upgradeType);
				m_UnitUpgrade = u;
			}
		}
	}

	private static void ReadCounts<T>(JSONObject json, Dictionary<T, int> counts) where T : struct
	{
		counts.Clear();
		if (json == null || json.type != JSONObject.Type.OBJECT || json.keys == null)
			return;

		for (int i = 0; i < json.keys.Count && i < json.list.Count; i++)
		{
			T key = default(T);
			if (ToolKit.TryParseEnum(ref key, json.keys[i]))
				counts[key] = (int)json.list[i].n;
		}
	}

	private static Dictionary<UnitTypes, Dictionary<UpgradeType, int>> ReadUpgrades(JSONObject json)
	{
		Dictionary<UnitTypes, Dictionary<UpgradeType, int>> upgrades = new Dictionary<UnitTypes, Dictionary<UpgradeType, int>>();
		if (json == null || json.type != JSONObject.Type.OBJECT || json.keys == null)
			return upgrades;

		for (int i = 0; i < json.keys.Count && i < json.list.Count; i++)
		{
			UnitTypes unit = UnitTypes.NONE;
			if (!ToolKit.TryParseEnum(ref unit, json.keys[i]))
				continue;
			Dictionary<UpgradeType, int> levels = new Dictionary<UpgradeType, int>();
			ReadCounts(json.list[i], levels);
			upgrades[unit] = levels;
		}
		return upgrades;
	}

	private static string CountsToJson<T>(Dictionary<T, int> counts)
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		foreach (KeyValuePair<T, int> pair in counts)
			json.AddField(pair.Key.ToString(), pair.Value);
		return json.Print(false);
	}

	private static Hashtable UnitParameters(string idKey, string user, string data)
	{
		Hashtable parameters = new Hashtable();
		parameters.Add(StringTable.LookupString(idKey == "user" ? -1075474902 : -1075454464), user);
		parameters.Add(StringTable.LookupString(-1075474340), data);
		return parameters;
	}

	/// <summary>
	/// Units trained: added to the player's units and sent to the server.
	/// </summary>
	public void UnitCreated(UnitTypes type, int amount = 1)
	{
		if (type == UnitTypes.NONE || amount <= 0)
			return;

		int current;
		dictUnits.TryGetValue(type, out current);
		dictUnits[type] = current + amount;
		RequestedUnitCount = Mathf.Max(0, RequestedUnitCount - amount);

		Dictionary<UnitTypes, int> added = new Dictionary<UnitTypes, int>();
		added[type] = amount;
		if (NetworkManager.Instance != null)
			NetworkManager.Instance.Send_Request(new AddUnitRequest(UnitParameters("user", UserId(), CountsToJson(added))));
	}

	/// <summary>
	/// Gives the player units at once (tutorials): up to the count (upTo), or that many more.
	/// </summary>
	public void CheatUnit(UnitTypes type, int count, bool upTo = false)
	{
		int current = GetUnitCountByType(type);
		int add = upTo ? count - current : count;
		if (add > 0)
			UnitCreated(type, add);
	}

	/// <summary>
	/// Units that went into battle and did not come back are taken from the player's units.
	/// </summary>
	public void RemoveUnits(Dictionary<UnitTypes, int> units)
	{
		if (units == null || units.Count == 0)
			return;

		foreach (KeyValuePair<UnitTypes, int> pair in units)
		{
			int current;
			dictUnits.TryGetValue(pair.Key, out current);
			dictUnits[pair.Key] = Mathf.Max(0, current - pair.Value);
		}

		string user = UserId();
		if (NetworkManager.Instance != null)
			NetworkManager.Instance.Send_Request(new df(user, UnitParameters("user", user, CountsToJson(units))));
	}

	/// <summary>
	/// Clears the units the scene shows (before a level change); the player's counts stay.
	/// </summary>
	public void ResetUnits()
	{
		SelectedUnit = UnitTypes.NONE;
	}

	public int GetUnitCount()
	{
		int count = 0;
		foreach (int amount in dictUnits.Values)
			count += amount;
		return count;
	}

	public int GetUnitCountByType(UnitTypes type)
	{
		int count;
		return dictUnits.TryGetValue(type, out count) ? count : 0;
	}

	/// <summary>
	/// The population the player's units take (with those in the training queues when
	/// withQueues), by the units' population need.
	/// </summary>
	public int GetCurrentPopulation(bool withQueues = true)
	{
		int population = 0;
		foreach (KeyValuePair<UnitTypes, int> pair in dictUnits)
			population += pair.Value * PopulationOf(pair.Key);

		if (withQueues && BuildingManager.Instance != null && BuildingManager.Instance.IsPlayersStronghold)
		{
			foreach (BuildingData data in BuildingManager.Instance.GetPlayerBuildings())
			{
				foreach (BuildingData.QueueItem item in data.UnitQueue)
					population += item.amount * PopulationOf(item.type);
			}
		}
		return population;
	}

	private int PopulationOf(UnitTypes type)
	{
		UnitStat stat = GetUnitStats(type);
		return stat != null ? stat.populationRequirement : 1;
	}

	/// <summary>
	/// The units of the type the player has plus those in the training queues.
	/// </summary>
	public int GetNumberOfUnitsReadyAndInQueue(UnitTypes type)
	{
		int count = GetUnitCountByType(type);
		if (BuildingManager.Instance != null && BuildingManager.Instance.IsPlayersStronghold)
		{
			foreach (BuildingData data in BuildingManager.Instance.GetPlayerBuildings())
				count += data.GetNumUnitsInQueue(type);
		}
		return count;
	}

	/// <summary>
	/// Every unit waiting in the building's queue is made ready at once.
	/// </summary>
	public void InstantHireUnitsFrom(ref Building building)
	{
		if (building == null || building.Data == null)
			return;

		if (building.Data.GetUnitQueueCount() == 0 || !PaySkulls(building.Data.GetTotalQueueTimeLeft(false).TotalMinutes))
			return;
		Dictionary<UnitTypes, int> spawns;
		building.Data.FinishQueue(out spawns);
	}

	/// <summary>
	/// Pays the skull price of finishing that many minutes of work at once: the app config's price or,
	/// without one, the game's cost curve; with too few skulls the dialog tells how many are missing
	/// and nothing is paid.
	/// </summary>
	private static bool PaySkulls(double minutes)
	{
		int price = NetworkManager.Instance.AmountToSkulls(minutes, QuabefenAppParameters.ResourceToSkullsType.TIME);
		int skulls = GameManager.Instance.GetSkulls();
		if (skulls < price)
		{
			GUIManager.Instance.ShowNotEnoughSkullsDialog(price - skulls);
			return false;
		}
		if (price > 0)
			GameManager.Instance.SetSkulls(skulls - price);
		return true;
	}

	/// <summary>
	/// Pays a consumable's price in its currency.
	/// </summary>
	private static bool Pay(InGameCurrency currency, int price)
	{
		if (currency == InGameCurrency.SKULLS)
		{
			int skulls = GameManager.Instance.GetSkulls();
			if (skulls < price)
			{
				GUIManager.Instance.ShowNotEnoughSkullsDialog(price - skulls);
				return false;
			}
			GameManager.Instance.SetSkulls(skulls - price);
			return true;
		}
		if (currency == InGameCurrency.GOLD)
		{
			int gold = GameManager.Instance.GetTotalGold();
			if (gold < price)
			{
				GUIManager.Instance.ShowNotEnoughGoldDialog(price - gold);
				return false;
			}
			GameManager.Instance.SpendGold(price);
			return true;
		}
		return PayRum(price);
	}

	/// <summary>
	/// Pays a rum price; with too little rum the dialog tells how much is missing and nothing is paid.
	/// </summary>
	private static bool PayRum(int price)
	{
		int rum = GameManager.Instance.GetTotalRum();
		if (rum < price)
		{
			GUIManager.Instance.ShowNotEnoughRumDialog(price - rum);
			return false;
		}
		if (price > 0)
			GameManager.Instance.SpendRum(price);
		return true;
	}

	/// <summary>
	/// Experience for units trained in the building, for the player.
	/// </summary>
	public void AddExpFromUnit(int experience, Building building)
	{
		if (experience <= 0 || GameManager.Instance == null)
			return;

		GameManager.Instance.Experience = GameManager.Instance.Experience + experience;
		if (GUIManager.Instance != null && building != null)
			GUIManager.Instance.ShowCollectMessage3D(experience, "XP", building.transform.position, Color.green, string.Empty, true);
	}

	public List<UnitTypes> GetAllUnlockedTavernUnitTypes()
	{
		if (BuildingManager.Instance == null)
			return new List<UnitTypes>();
		int level = BuildingManager.Instance.GetBuildingLevel(eBuildingType.TAVERN);
		return BuildingManager.Instance.GetHirableUnitsForBuilding(eBuildingType.TAVERN, level).ToList();
	}

	#endregion

	#region unit stats

	public UnitStat GetUnitStats(UnitTypes type)
	{
		UnitStat stat;
		return m_UnitStats.TryGetValue(type, out stat) ? stat : null;
	}

	public int GetUnitPrice(UnitTypes type)
	{
		UnitStat stat = GetUnitStats(type);
		return stat != null ? stat.GetUnitCost() : 0;
	}

	/// <summary>
	/// Seconds to train one unit of the type.
	/// </summary>
	public int GetTrainingTime(UnitTypes type)
	{
		UnitStat stat = GetUnitStats(type);
		return stat != null ? Mathf.CeilToInt(stat.trainingTime) : 0;
	}

	public float GetUnitCrewValue(UnitTypes type)
	{
		UnitStat stat = GetUnitStats(type);
		return stat != null ? stat.crewValue : 0f;
	}

	/// <summary>
	/// The unit's rank: the sum of its upgrade levels.
	/// </summary>
	public int getRankValueForUnit(UnitTypes type)
	{
		Dictionary<UpgradeType, int> levels;
		if (!m_PlayerUpgrades.TryGetValue(type, out levels))
			return 0;
		int rank = 0;
		foreach (int level in levels.Values)
			rank += level;
		return rank;
	}

	public string GetUnitSpriteName(UnitTypes type)
	{
		return "unit_" + type.ToString().ToLower();
	}

	public string GetUnitImageName(UnitTypes type)
	{
		return "portrait_" + type.ToString().ToLower();
	}

	public string GetRadialMenuImageName(UnitTypes type)
	{
		return "radial_" + type.ToString().ToLower();
	}

	public string GetSpriteNameByType(UnitTypes type)
	{
		return "squad_" + type.ToString().ToLower();
	}

	public string GetMenuNameSpriteNameByType(UnitTypes type)
	{
		return "name_" + type.ToString().ToLower();
	}

	public string GetUnitIconByType(UnitTypes type)
	{
		return "icon_" + type.ToString().ToLower();
	}

	public string GetLootImageName(UnitTypes type)
	{
		return "loot_" + type.ToString().ToLower();
	}

	public string GetLeaderSprite(UnitTypes leader)
	{
		return "leader_" + leader.ToString().ToLower();
	}

	/// <summary>
	/// The consumable's speed (of its flying parts).
	/// </summary>
	public float GetConsumableSpeed(PowerupType type)
	{
		ConsumableLevel c = CurrentConsumable(type);
		return c != null ? c.speed : 0f;
	}

	/// <summary>
	/// The unit's prefab (under Units/, by type and armour level; special: a special look).
	/// </summary>
	public UnityEngine.Object GetPrefabForUnitType(UnitTypes type, int armorLevel, bool forPlayer = true, string special = null)
	{
		string path = UNIT_PREFAB_FOLDER + type + "_" + Mathf.Max(1, armorLevel);
		if (!string.IsNullOrEmpty(special))
			path += "_" + special;
		UnityEngine.Object prefab = Resources.Load(path, typeof(GameObject));
		if (prefab == null)
			prefab = Resources.Load(UNIT_PREFAB_FOLDER + type, typeof(GameObject));
		// A blank placeholder (missing art) gets what the unit's prefab holds: the zeppelin and the
		// sapper fly (AirUnitAI), the others walk (SquadMemberAI on a NavMeshAgent).
		GameObject unit = prefab as GameObject;
		if (unit != null && unit.GetComponent<BaseSoldierAI>() == null)
		{
			bool flies = type == UnitTypes.ZEPPELIN || type == UnitTypes.SAPPER;
			if (!flies)
				unit.AddComponent<NavMeshAgent>();
			((BaseSoldierAI)unit.AddComponent(flies ? typeof(AirUnitAI) : typeof(SquadMemberAI))).unitType = type;
		}
		return prefab;
	}

	/// <summary>
	/// Puts the weapon of the unit's weapon level into its hand.
	/// </summary>
	public void AttachWeaponPrefabForUnitType(UnitTypes type, GameObject unit, int weaponLevel)
	{
		if (unit == null)
			return;

		UnityEngine.Object prefab = Resources.Load(WEAPON_PREFAB_FOLDER + type + "_" + Mathf.Max(1, weaponLevel), typeof(GameObject));
		GameObject weapon = prefab != null ? UnityEngine.Object.Instantiate(prefab) as GameObject : null;
		if (weapon == null)
			return;

		weapon.transform.parent = unit.transform;
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Stuns the enemy units (or the player's, when enemies is false) within the range of the
	/// position for the duration; returns them.
	/// </summary>
	public List<SquadMemberAI> Stun(float duration, Vector3 position, float range, bool enemies)
	{
		List<SquadMemberAI> stunned = new List<SquadMemberAI>();
		List<BaseSoldierAI> units = enemies ? BaseSoldierAI.EnemyInstances : BaseSoldierAI.PlayerInstances;
		float range2 = range * range;
		for (int i = 0; units != null && i < units.Count; i++)
		{
			SquadMemberAI unit = units[i] as SquadMemberAI;
			if (unit == null)
				continue;
			if (ToolKit.SqrDistance2D(unit.cachedTransform.position, position) > range2)
				continue;
			unit.SetStunned(duration);
			stunned.Add(unit);
		}
		return stunned;
	}

	#endregion

	#region unit upgrades

	public Dictionary<UnitTypes, Dictionary<UpgradeType, int>> PlayerUpgrades
	{
		get { return m_PlayerUpgrades; }
	}

	public Dictionary<UnitTypes, Dictionary<UpgradeType, int>> DefenderUpgrades
	{
		get { return m_DefenderUpgrades; }
	}

	public int GetUpgradeLevel(UnitTypes unit, UpgradeType upgrade)
	{
		Dictionary<UpgradeType, int> levels;
		int level;
		return m_PlayerUpgrades.TryGetValue(unit, out levels) && levels.TryGetValue(upgrade, out level) ? level : 0;
	}

	/// <summary>
	/// The upgrade step of that level (1 = the first step).
	/// </summary>
	public UpgradeStat GetUpgradeStat(UnitTypes unit, UpgradeType upgrade, int level)
	{
		List<UpgradeStat> steps = Steps(unit, upgrade, false);
		if (steps == null || level < 1 || level > steps.Count)
			return null;
		return steps[level - 1];
	}

	/// <summary>
	/// The upgrade levels the player has bought, all units together.
	/// </summary>
	public int CurrentUnitUpgrades()
	{
		int count = 0;
		foreach (Dictionary<UpgradeType, int> levels in m_PlayerUpgrades.Values)
		{
			foreach (int level in levels.Values)
				count += level;
		}
		return count;
	}

	/// <summary>
	/// Seconds the next upgrade step of the unit takes.
	/// </summary>
	public float GetUpgradeDuration(UnitTypes unit, UpgradeType upgrade)
	{
		UpgradeStat stat = GetUpgradeStat(unit, upgrade, GetUpgradeLevel(unit, upgrade) + 1);
		return stat != null ? Mathf.Max(1f, stat.upgradingTime) : 1f;
	}

	public bool IsAnyUnitBeingUpgraded()
	{
		return m_UnitUpgrade != null;
	}

	public bool IsAnyEquipmentBeingUpgraded()
	{
		return IsAnyUnitBeingUpgraded();
	}

	public bool IsUpgrading(UnitTypes unit, UpgradeType upgrade)
	{
		return m_UnitUpgrade != null && m_UnitUpgrade.unitType == unit && m_UnitUpgrade.upgradeType == upgrade;
	}

	public UnitUpgrade GetUpgradeUpgrading()
	{
		return m_UnitUpgrade;
	}

	/// <summary>
	/// Starts the next upgrade step of the unit (one at a time); the panel is told when it ends.
	/// </summary>
	public bool StartUpgrading(UnitTypes unit, UpgradeType upgrade, UpgradeUnitPanel panel = null)
	{
		if (m_UnitUpgrade != null || CurrentUnitUpgrades() >= MaxPlayerUpgradeCount)
			return false;

		int next = GetUpgradeLevel(unit, upgrade) + 1;
		UpgradeStat stat = GetUpgradeStat(unit, upgrade, next);
		if (stat == null || !PayRum(stat.rumPrice))
			return false;

		UnitUpgrade u = new UnitUpgrade();
		u.unitType = unit;
		u.upgradeType = upgrade;
		u.level = next;
		u.maxLevel = Steps(unit, upgrade, false).Count;
		u.upgradeTime = Mathf.Max(1f, stat.upgradingTime);
		u.UpgradingComplete = Now().AddSeconds(u.upgradeTime);
		m_UnitUpgrade = u;
		SaveUpgrades();
		return true;
	}

	public TimeSpan GetUpgradeTimeLeft()
	{
		if (m_UnitUpgrade == null)
			return TimeSpan.Zero;
		TimeSpan left = m_UnitUpgrade.UpgradingComplete - Now();
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}

	public TimeSpan GetUpgradeTimeLeft(UnitTypes unit, UpgradeType upgrade)
	{
		return IsUpgrading(unit, upgrade) ? GetUpgradeTimeLeft() : TimeSpan.Zero;
	}

	public TimeSpan GetEquipmentUpgradeTimeLeft()
	{
		return GetUpgradeTimeLeft();
	}

	public double GetEquipmentUpgradeTimeInSeconds()
	{
		return m_UnitUpgrade != null ? m_UnitUpgrade.upgradeTime : 0.0;
	}

	public void InstantFinishUpgrade()
	{
		if (m_UnitUpgrade != null && PaySkulls(GetUpgradeTimeLeft().TotalMinutes))
			FinishUnitUpgrade();
	}

	public void InstantFinishUpgrade(UnitTypes unit, UpgradeType upgrade)
	{
		if (IsUpgrading(unit, upgrade))
			InstantFinishUpgrade();
	}

	public void CancelUpgrades()
	{
		m_UnitUpgrade = null;
		SaveUpgrades();
	}

	private void FinishUnitUpgrade()
	{
		UnitUpgrade u = m_UnitUpgrade;
		m_UnitUpgrade = null;
		Dictionary<UpgradeType, int> levels;
		if (!m_PlayerUpgrades.TryGetValue(u.unitType, out levels))
		{
			levels = new Dictionary<UpgradeType, int>();
			m_PlayerUpgrades[u.unitType] = levels;
		}
		levels[u.upgradeType] = Mathf.Max(u.level, GetUpgradeLevel(u.unitType, u.upgradeType));
		SaveUpgrades();
	}

	private void SaveUpgrades()
	{
		if (NetworkManager.Instance == null)
			return;

		JSONObject upgrades = new JSONObject(JSONObject.Type.OBJECT);
		foreach (KeyValuePair<UnitTypes, Dictionary<UpgradeType, int>> pair in m_PlayerUpgrades)
			upgrades.AddField(pair.Key.ToString(), new JSONObject(CountsToJson(pair.Value)));

		Hashtable parameters = new Hashtable();
		parameters.Add("playerID", UserId());
		parameters.Add("upgrades", upgrades.Print(false));
		if (m_UnitUpgrade != null)
		{
			JSONObject upgrade = new JSONObject(JSONObject.Type.OBJECT);
			upgrade.AddField("unit", m_UnitUpgrade.unitType.ToString());
			upgrade.AddField("upgrade", m_UnitUpgrade.upgradeType.ToString());
			upgrade.AddField("level", m_UnitUpgrade.level);
			upgrade.AddField("seconds_left", (float)GetUpgradeTimeLeft().TotalSeconds);
			parameters.Add("unit_upgrade", upgrade.Print(false));
		}
		NetworkManager.Instance.Send_Request2(new ServerRequest(SAVE_UPGRADES_REQUEST, parameters, null, false));
	}

	/// <summary>
	/// A boost of the blacksmith's work is running.
	/// </summary>
	public bool IsBoostActive()
	{
		return m_BoostEnds > Now();
	}

	public double GetBoostTimeLeft()
	{
		return IsBoostActive() ? (m_BoostEnds - Now()).TotalSeconds : 0.0;
	}

	public bool IsPlayerUpgradingAnything()
	{
		return IsAnyUnitBeingUpgraded() || IsAnyConsumableBeingUpgraded();
	}

	#endregion

	#region consumables

	public static InGameCurrency GetConsumableCurrency(PowerupType type)
	{
		if (s_Instance == null)
			return InGameCurrency.RUM;
		ConsumableLevel c = s_Instance.CurrentConsumable(type);
		return c != null ? c.currency : InGameCurrency.RUM;
	}

	public bool HasConsumable(PowerupType type)
	{
		return GetConsumableAmount(type) > 0;
	}

	public int GetConsumableAmount(PowerupType type)
	{
		int count;
		return m_Consumables.TryGetValue(type, out count) ? count : 0;
	}

	/// <summary>
	/// Consumables received (tutorials, donations): added to the player's and unlocked.
	/// </summary>
	public void AddConsumable(PowerupType type, int amount)
	{
		if (amount <= 0)
			return;
		m_Consumables[type] = GetConsumableAmount(type) + amount;
		if (GetConsumableLevel(type) < 1)
			m_ConsumableLevelsOwned[type] = 1;
		SaveConsumables();
		SaveUpgradingConsumables();
	}

	/// <summary>
	/// A consumable used in battle is taken from the player's and the server is told.
	/// </summary>
	public void ConsumableUsed(PowerupType type)
	{
		int amount = GetConsumableAmount(type);
		if (amount <= 0)
			return;
		m_Consumables[type] = amount - 1;

		Dictionary<PowerupType, int> used = new Dictionary<PowerupType, int>();
		used[type] = 1;
		string user = UserId();
		if (NetworkManager.Instance != null)
			NetworkManager.Instance.Send_Request(new RemoveConsumableRequest(user, UnitParameters("user", user, CountsToJson(used))));

	}

	public void UnlockConsumable(PowerupType type, int level)
	{
		if (GetConsumableLevel(type) < level)
			m_ConsumableLevelsOwned[type] = level;
	}

	public int GetConsumableLevel(PowerupType type)
	{
		int level;
		return m_ConsumableLevelsOwned.TryGetValue(type, out level) ? level : 0;
	}

	public int GetCurrentLevel(PowerupType type)
	{
		return GetConsumableLevel(type);
	}

	public bool ConsumableAtMaxLevel(PowerupType type)
	{
		return GetConsumableData(type, GetConsumableLevel(type) + 1) == null
			|| GetConsumableData(type, GetConsumableLevel(type) + 1).level <= GetConsumableLevel(type);
	}

	/// <summary>
	/// Whether the mad alchemist's level allows the consumable's next level.
	/// </summary>
	public bool RequirementsMetForUpgrading(PowerupType type)
	{
		ConsumableLevel next = GetConsumableData(type, GetConsumableLevel(type) + 1);
		if (next == null || BuildingManager.Instance == null)
			return false;
		return BuildingManager.Instance.GetBuildingLevel(eBuildingType.MAD_ALCHEMIST) >= next.alchemistLevel;
	}

	public PowerupCategory GetCategoryForPowerup(PowerupType type)
	{
		ConsumableLevel c = GetConsumableData(type, 1);
		return c != null ? c.category : PowerupCategory.NONE;
	}

	/// <summary>
	/// The consumables of the category, by priority.
	/// </summary>
	public List<PowerupType> GetConsumablesInCategoryInPriorityOrder(PowerupCategory category)
	{
		return m_ConsumableLevels.Where(c => c.level == 1 && c.category == category)
			.OrderBy(c => c.priority).Select(c => c.type).Distinct().ToList();
	}

	public List<PowerupType> GetGangConsumableTypes()
	{
		return m_ConsumableLevels.Where(c => c.gang || c.category == PowerupCategory.Gang).Select(c => c.type).Distinct().ToList();
	}

	/// <summary>
	/// The consumables the mad alchemist's level makes available.
	/// </summary>
	public List<PowerupType> GetUnlockablePowerUpTypesForMadAlchemist(int alchemistLevel)
	{
		return m_ConsumableLevels.Where(c => c.level == 1 && c.alchemistLevel == alchemistLevel).Select(c => c.type).Distinct().ToList();
	}

	/// <summary>
	/// The unlocked consumables with the amounts the player has.
	/// </summary>
	public Dictionary<PowerupType, PowerupData> GetUnlockedConsumables()
	{
		Dictionary<PowerupType, PowerupData> unlocked = new Dictionary<PowerupType, PowerupData>();
		foreach (KeyValuePair<PowerupType, int> pair in m_ConsumableLevelsOwned)
		{
			if (pair.Value < 1)
				continue;
			PowerupData data = new PowerupData();
			data.Count = GetConsumableAmount(pair.Key);
			unlocked[pair.Key] = data;
		}
		return unlocked;
	}

	public int GetConsumableCost(PowerupType type)
	{
		ConsumableLevel c = CurrentConsumable(type);
		return c != null ? c.cost : 0;
	}

	public int GetConsumableDamage(PowerupType type)
	{
		ConsumableLevel c = CurrentConsumable(type);
		return c != null ? c.damage : 0;
	}

	public int GetConsumableHitpoints(PowerupType type)
	{
		ConsumableLevel c = CurrentConsumable(type);
		return c != null ? c.hitpoints : 0;
	}

	public float GetConsumableDuration(PowerupType type)
	{
		ConsumableLevel c = CurrentConsumable(type);
		return c != null ? c.duration : 0f;
	}

	public float GetConsumableRange(PowerupType type)
	{
		ConsumableLevel c = CurrentConsumable(type);
		return c != null ? c.range : 0f;
	}

	public float getPowerupStrength(PowerupType type)
	{
		ConsumableLevel c = CurrentConsumable(type);
		return c != null ? c.strength : 0f;
	}

	public int GetMagicValue(PowerupType type)
	{
		return GetConsumableDamage(type);
	}

	/// <summary>
	/// The bomblets a bomb of this type drops.
	/// </summary>
	public int GetGangBombCount(PowerupType type)
	{
		ConsumableLevel c = CurrentConsumable(type);
		return c != null ? c.bomblets : 0;
	}

	public int GetGangPowerUp(PowerupType type)
	{
		return GetConsumableDamage(type);
	}

	public float GetGangItemPower(PowerupType type)
	{
		return getPowerupStrength(type);
	}

	public string GetConsumableSprite(PowerupType type)
	{
		ConsumableLevel c = CurrentConsumable(type);
		return c != null && !string.IsNullOrEmpty(c.sprite) ? c.sprite : "consumable_" + type.ToString().ToLower();
	}

	public PowerUpStat GetConsumableStatsForNextLevel(PowerupType type)
	{
		ConsumableLevel next = GetConsumableData(type, GetConsumableLevel(type) + 1);
		if (next == null || next.level <= GetConsumableLevel(type))
			return null;
		PowerUpStat stat = new PowerUpStat();
		stat.upgradeCost = next.upgradeCost;
		return stat;
	}

	#endregion

	#region brewing

	public bool IsAnyConsumableBeingBrewed()
	{
		return m_BrewQueue.Count > 0;
	}

	public bool isBrewingConsumable(PowerupType type)
	{
		return m_BrewQueue.Any(b => b.type == type);
	}

	public int BrewingCount(PowerupType type)
	{
		return m_BrewQueue.Count(b => b.type == type);
	}

	/// <summary>
	/// The consumable being brewed now (LAST_ITEM when none).
	/// </summary>
	public PowerupType GetBeingBrewedType()
	{
		return m_BrewQueue.Count > 0 ? m_BrewQueue[0].type : PowerupType.LAST_ITEM;
	}

	/// <summary>
	/// Puts a brew of the consumable at the end of the queue.
	/// </summary>
	public void BrewConsumable(PowerupType type)
	{
		ConsumableLevel c = CurrentConsumable(type);
		if (c == null || !Pay(c.currency, c.cost))
			return;
		float seconds = c.brewTime;
		DateTime start = m_BrewQueue.Count > 0 ? m_BrewQueue[m_BrewQueue.Count - 1].done : Now();
		BrewItem item = new BrewItem();
		item.type = type;
		item.done = start.AddSeconds(seconds);
		m_BrewQueue.Add(item);
		SaveConsumables();
		if (onConsumableBrewStarted != null)
			onConsumableBrewStarted(null);
	}

	public TimeSpan GetBrewQueueTimeLeft()
	{
		if (m_BrewQueue.Count == 0)
			return TimeSpan.Zero;
		TimeSpan left = m_BrewQueue[m_BrewQueue.Count - 1].done - Now();
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}

	/// <summary>
	/// Seconds the whole brew queue takes.
	/// </summary>
	public float TotalBrewInSeconds
	{
		get
		{
			float total = 0f;
			for (int i = 0; i < m_BrewQueue.Count; i++)
			{
				ConsumableLevel c = CurrentConsumable(m_BrewQueue[i].type);
				total += c != null ? c.brewTime : 0f;
			}
			return total;
		}
	}

	public void InstantFinishConsumableBrews()
	{
		if (m_BrewQueue.Count == 0 || !PaySkulls(GetBrewQueueTimeLeft().TotalMinutes))
			return;
		while (m_BrewQueue.Count > 0)
			FinishBrew();
	}

	private void FinishBrew()
	{
		PowerupType type = m_BrewQueue[0].type;
		m_BrewQueue.RemoveAt(0);
		m_Consumables[type] = GetConsumableAmount(type) + 1;
		SaveConsumables();
		if (onConsumableBrewFinished != null)
			onConsumableBrewFinished(null);
	}

	/// <summary>
	/// Saves the consumables the player holds and the brews under way, as OnUnitsLoaded reads them.
	/// </summary>
	private void SaveConsumables()
	{
		if (NetworkManager.Instance == null)
			return;

		JSONObject brewing = new JSONObject(JSONObject.Type.ARRAY);
		for (int i = 0; i < m_BrewQueue.Count; i++)
		{
			JSONObject item = new JSONObject(JSONObject.Type.OBJECT);
			item.AddField("type", m_BrewQueue[i].type.ToString());
			item.AddField("seconds_left", (float)Math.Max(0.0, (m_BrewQueue[i].done - Now()).TotalSeconds));
			brewing.Add(item);
		}
		Hashtable parameters = new Hashtable();
		parameters.Add("playerID", UserId());
		parameters.Add("consumables", CountsToJson(m_Consumables));
		parameters.Add("brewing", brewing.Print(false));
		NetworkManager.Instance.Send_Request2(new ServerRequest(SAVE_CONSUMABLES_REQUEST, parameters, null, false));
	}

	#endregion

	#region consumable upgrades

	public bool IsAnyConsumableBeingUpgraded()
	{
		return m_UpgradingConsumable != PowerupType.LAST_ITEM;
	}

	public bool IsAConsumableBeingUpgraded
	{
		get { return IsAnyConsumableBeingUpgraded(); }
	}

	public PowerupType GetCunsumableTypeToUpgrade()
	{
		return m_UpgradingConsumable;
	}

	public PowerupType CurrentConsumableType
	{
		get { return m_UpgradingConsumable; }
	}

	/// <summary>
	/// Starts upgrading the consumable to its next level.
	/// </summary>
	public bool UpgradeConsumable(PowerupType type)
	{
		if (IsAnyConsumableBeingUpgraded() || ConsumableAtMaxLevel(type))
			return false;

		ConsumableLevel next = GetConsumableData(type, GetConsumableLevel(type) + 1);
		if (next == null || !PayRum(next.upgradeCost))
			return false;
		m_UpgradingConsumable = type;
		m_ConsumableUpgradeDone = Now().AddSeconds(next != null ? next.upgradeTime * 60f : 0f);
		SaveUpgradingConsumables();
		if (onConsumableUpgradeStarted != null)
			onConsumableUpgradeStarted(null);
		return true;
	}

	/// <summary>
	/// Minutes the consumable's next level takes to upgrade.
	/// </summary>
	public float GetUpgradeTimeInMinsToNextLevel(PowerupType type)
	{
		ConsumableLevel next = GetConsumableData(type, GetConsumableLevel(type) + 1);
		return next != null ? Mathf.Max(next.upgradeTime, 0.01f) : 1f;
	}

	public TimeSpan GetConsumableUpgradeTimeLeft()
	{
		if (!IsAnyConsumableBeingUpgraded())
			return TimeSpan.Zero;
		TimeSpan left = m_ConsumableUpgradeDone - Now();
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}

	public void InstantFinishConsumableUpgrades()
	{
		if (IsAnyConsumableBeingUpgraded() && PaySkulls(GetConsumableUpgradeTimeLeft().TotalMinutes))
			FinishConsumableUpgrade();
	}

	public void CancelConsumableUpgrades()
	{
		m_UpgradingConsumable = PowerupType.LAST_ITEM;
		SaveUpgradingConsumables();
	}

	private void FinishConsumableUpgrade()
	{
		PowerupType type = m_UpgradingConsumable;
		m_UpgradingConsumable = PowerupType.LAST_ITEM;
		m_ConsumableLevelsOwned[type] = GetConsumableLevel(type) + 1;
		SaveUpgradingConsumables();
		if (onConsumableUpgradeFinished != null)
			onConsumableUpgradeFinished(null);
	}

	private void SaveUpgradingConsumables()
	{
		if (NetworkManager.Instance == null)
			return;

		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("levels", new JSONObject(CountsToJson(m_ConsumableLevelsOwned)));
		if (IsAnyConsumableBeingUpgraded())
		{
			json.AddField("upgrading", m_UpgradingConsumable.ToString());
			json.AddField("seconds_left", (float)GetConsumableUpgradeTimeLeft().TotalSeconds);
		}
		string user = UserId();
		Hashtable parameters = new Hashtable();
		parameters.Add(StringTable.LookupString(-1075474340), json.Print(false));
		NetworkManager.Instance.Send_Request(new SaveUpgradingConsumablesRequest(user, parameters));
	}

	#endregion

	#region gang consumable requests

	/// <summary>
	/// Asks whether the player may ask the gang for a consumable now (showMessage: tell why not);
	/// the answer goes to the callback.
	/// </summary>
	public void CanRequestConsumable(bool showMessage, Action<bool> callback)
	{
		bool can = GameManager.Instance != null && GetTimeUntilNextRequest() == TimeSpan.Zero && !string.IsNullOrEmpty(GameManager.Instance.GetTribeId());
		if (!can && showMessage && GUIManager.Instance != null)
		{
			string message = "CONSUMABLE_REQUEST_NOT_YET";
			GUIManager.Instance.ShowImportantMessage(ref message);
		}
		if (callback != null)
			callback(can);
	}

	/// <summary>The wait left since the player's last request (GameManager.SetLastConsumableRequest, when a request is made).</summary>
	public TimeSpan GetTimeUntilNextRequest()
	{
		TimeSpan left = GameManager.Instance.GetLastConsumableRequest().AddHours(consumableRequestHours) - Now();
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}

	/// <summary>
	/// Fetches again the gang consumables used on the player's stronghold (the "poundings").
	/// </summary>
	public void FetchPoundingsBasic()
	{
		string user = UserId();
		if (NetworkManager.Instance == null || string.IsNullOrEmpty(user))
			return;

		Hashtable parameters = new Hashtable();
		parameters.Add("playerID", user);
		NetworkManager.Instance.Send_Request2(new ServerRequest(POUNDINGS_REQUEST, parameters, OnPoundingsLoaded, false));
	}

	// Each gang consumable used for the player: {"type", "used_by", "id"}.
	private void OnPoundingsLoaded(string result)
	{
		if (this == null || string.IsNullOrEmpty(result))
			return;

		JSONObject json = new JSONObject(result);
		JSONObject list = json != null && json.type == JSONObject.Type.OBJECT ? json.GetField("poundings") : json;
		for (int i = 0; list != null && list.list != null && i < list.list.Count; i++)
		{
			JSONObject entry = list.list[i];
			PowerupType type = PowerupType.LAST_ITEM;
			if (!entry.HasField("type") || !ToolKit.TryParseEnum(ref type, entry["type"].str))
				continue;
			string usedBy = entry.HasField("used_by") ? entry["used_by"].str : string.Empty;
			string id = entry.HasField("id") ? entry["id"].str : string.Empty;
			if (GCItemUsedAlert != null)
				GCItemUsedAlert(type, usedBy, id);
		}
	}

	#endregion
}
