using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the buildings: the catalogue of building types with their levels (read from the game's
/// items document, GameManager.xmlDocument, on ResetData, or handed to LoadConfig), and the buildings
/// of the stronghold that is loaded (asked from the server when a stronghold level starts, created
/// in the scene, kept up to date as they are placed, changed, moved and removed, and saved to the
/// server). It answers what the game asks about them: prices, levels, limits, storages, carpenters,
/// defensive points and bonuses, and raises onBuildingsLoaded, onNewBuildingDataAdded,
/// onBuildingUpgraded and onBuildingDestroyed.
///
/// The items document is a JSON object; its "buildings" array holds one entry per building type in
/// the form BuildingBaseData.Load reads (plus an optional "currency": GOLD, RUM, SKULLS, ...), and
/// its "mansion_unlocks" array holds, per mansion level ("level"), the number of each building type
/// allowed from that level on ("unlocks": [{"type", "max"}]).
/// </summary>
public class BuildingManager : MonoBehaviour
{
	public enum GoldCostType
	{
		NORMAL,
		PREMIUM
	}

	/// <summary>
	/// Size of the building grid the buildings snap to.
	/// </summary>
	public static float gridSize = 1f;

	/// <summary>
	/// Raised by a building when it is destroyed.
	/// </summary>
	public static Action<Building> onBuildingDestroyed;

	/// <summary>
	/// Raised by a building when an upgrade has finished.
	/// </summary>
	public static Action<Building> onBuildingUpgraded;

	/// <summary>
	/// Raised when a building's data is added to the stronghold (a new building is placed).
	/// </summary>
	public static event Action<BuildingData> onNewBuildingDataAdded;

	/// <summary>
	/// Raised when the buildings of a stronghold have been loaded (false: loading failed).
	/// </summary>
	public event Action<bool> onBuildingsLoaded;

	public const string BUILDINGS_REQUEST = "GetBuildings";
	public const string ADD_BUILDING_REQUEST = "AddBuilding";
	public const string SAVE_BUILDING_REQUEST = "SaveBuilding";
	public const string BUILDING_PREFAB_FOLDER = "Buildings/";

	private static BuildingManager s_Instance;

	public static BuildingManager Instance
	{
		get { return s_Instance; }
	}

	#region Inspector

	public GameObject buildGrid;
	public GameObject moveButtons;
	public GameObject giftBarrelButtons;

	#endregion

	#region state

	private class MansionUnlock
	{
		public int level;
		public Dictionary<eBuildingType, int> max = new Dictionary<eBuildingType, int>();
	}

	private readonly Dictionary<eBuildingType, BuildingBaseData> m_BaseData = new Dictionary<eBuildingType, BuildingBaseData>();
	private readonly List<BuildingBaseData> m_BaseDataList = new List<BuildingBaseData>();
	private readonly Dictionary<eBuildingType, InGameCurrency> m_Currency = new Dictionary<eBuildingType, InGameCurrency>();
	private readonly List<MansionUnlock> m_MansionUnlocks = new List<MansionUnlock>();
	private string m_LoadedConfig;

	private readonly List<BuildingData> m_Buildings = new List<BuildingData>();
	private LevelData m_LoadedLevel;
	private string m_LoadedPlayerId = string.Empty;
	private bool m_BuildingsLoaded;

	private int m_BusyCarpenters;
	private int m_CachedMansionLevel = -1;
	private int m_CachedCarpenterLevel = -1;
	private int m_CachedUsedDefensivePoints = -1;
	private int m_CachedGoldSpace = -1;
	private int m_CachedRumSpace = -1;
	private int m_CachedConstructionCount = -1;

	private GameObject m_MovedBuilding;
	private GameObject m_BuildingPreview;
	private bool m_BuildMode;
	private bool m_Moving;
	private bool m_PlacingMode;
	private bool m_Rotating;

	public GameObject activeBuilding;
	public bool canTouchBuilding = true;
	public bool isBuildingHeld;
	public Vector3 movePosition;

	/// <summary>
	/// Level of the stronghold's statue (the village level shown on the radial menu).
	/// </summary>
	public int statueLevel;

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

	// The level GameManager last reported loaded: buildings made before the level load would be destroyed by it.
	private LevelData m_StartedLevel;

	void Start()
	{
		GameManager.Instance.OnLevelLoaded += delegate(LevelData started) { m_StartedLevel = started; };
	}

	void Update()
	{
		if (GameManager.Instance == null)
			return;

		// A stronghold level that has started gets its buildings.
		LevelData level = m_StartedLevel;
		if (level == m_LoadedLevel)
			return;

		m_LoadedLevel = level;
		if (level == null)
			return;

		LevelType type = level.LevelType;
		if (type == LevelType.STRONGHOLD || type == LevelType.FRIEND_STRONGHOLD || type == LevelType.ENEMY_STRONGHOLD)
			LoadBuildings(level.PlayerId);
	}

	#region configuration

	/// <summary>
	/// Clears the stronghold's buildings and state and reads the items document again when it changed.
	/// </summary>
	public void ResetData()
	{
		m_Buildings.Clear();
		m_BuildingsLoaded = false;
		m_LoadedPlayerId = string.Empty;
		m_LoadedLevel = null;
		m_BusyCarpenters = 0;
		m_MovedBuilding = null;
		activeBuilding = null;
		isBuildingHeld = false;
		canTouchBuilding = true;
		statueLevel = 0;
		InvalidateAll();

		if (GameManager.Instance != null && !string.IsNullOrEmpty(GameManager.Instance.xmlDocument))
			LoadConfig(GameManager.Instance.xmlDocument);
	}

	/// <summary>
	/// Reads the building types of the items document (see the class summary).
	/// </summary>
	public void LoadConfig(string document)
	{
		if (string.IsNullOrEmpty(document) || document == m_LoadedConfig)
			return;

		JSONObject json = new JSONObject(document);
		if (json == null || json.type != JSONObject.Type.OBJECT)
		{
			Debug.LogWarning("[BuildingManager] the items document is no JSON object");
			return;
		}
		m_LoadedConfig = document;

		m_BaseData.Clear();
		m_BaseDataList.Clear();
		m_Currency.Clear();
		m_MansionUnlocks.Clear();

		JSONObject buildings = json.GetField("buildings");
		if (buildings != null && buildings.list != null)
		{
			for (int i = 0; i < buildings.list.Count; i++)
			{
				JSONObject entry = buildings.list[i];
				BuildingBaseData data = new BuildingBaseData();
				data.Load(entry);
				if (data.BuildingType == eBuildingType.NONE || data.GetLevelCount() == 0)
					continue;

				// A type listed twice keeps its last entry.
				BuildingBaseData earlier;
				if (m_BaseData.TryGetValue(data.BuildingType, out earlier))
					m_BaseDataList.Remove(earlier);
				m_BaseData[data.BuildingType] = data;
				m_BaseDataList.Add(data);

				InGameCurrency currency = DefaultCurrency(data);
				if (entry.HasField("currency"))
					ToolKit.TryParseEnum(ref currency, entry["currency"].str);
				m_Currency[data.BuildingType] = currency;
			}
		}

		JSONObject unlocks = json.GetField("mansion_unlocks");
		if (unlocks != null && unlocks.list != null)
		{
			for (int i = 0; i < unlocks.list.Count; i++)
			{
				JSONObject entry = unlocks.list[i];
				MansionUnlock unlock = new MansionUnlock();
				entry.GetField(ref unlock.level, "level");
				JSONObject list = entry.GetField("unlocks");
				for (int j = 0; list != null && list.list != null && j < list.list.Count; j++)
				{
					eBuildingType type = eBuildingType.NONE;
					int max = 0;
					if (list.list[j].HasField("type") && ToolKit.TryParseEnum(ref type, list.list[j]["type"].str))
					{
						list.list[j].GetField(ref max, "max");
						unlock.max[type] = max;
					}
				}
				m_MansionUnlocks.Add(unlock);
			}
			m_MansionUnlocks.Sort((a, b) => a.level.CompareTo(b.level));
		}
		InvalidateAll();
	}

	private static InGameCurrency DefaultCurrency(BuildingBaseData data)
	{
		switch (data.BuildingCategory)
		{
			case eBuildingCategory.SKULLS:
			case eBuildingCategory.IMMUNITY:
				return InGameCurrency.SKULLS;
			case eBuildingCategory.PEARLSHOP:
				return InGameCurrency.PEARLS;
			default:
				return InGameCurrency.GOLD;
		}
	}

	public bool IsConfigLoaded
	{
		get { return m_BaseData.Count > 0; }
	}

	private BuildingBaseData GetBaseData(eBuildingType type)
	{
		BuildingBaseData data;
		return m_BaseData.TryGetValue(type, out data) ? data : null;
	}

	/// <summary>
	/// The building types of the catalogue.
	/// </summary>
	public List<BuildingBaseData> GetAllBuildings()
	{
		return new List<BuildingBaseData>(m_BaseDataList);
	}

	/// <summary>
	/// Fills the list with the building types of the category, by priority.
	/// </summary>
	public void GetBuildingsByCategory(ref List<BuildingBaseData> list, eBuildingCategory category)
	{
		if (list == null)
			list = new List<BuildingBaseData>();
		list.Clear();
		for (int i = 0; i < m_BaseDataList.Count; i++)
		{
			if (m_BaseDataList[i].BuildingCategory == category)
				list.Add(m_BaseDataList[i]);
		}
		list.Sort((a, b) => a.Priority.CompareTo(b.Priority));
	}

	public eBuildingCategory GetBuildingCategoryFor(eBuildingType type)
	{
		BuildingBaseData data = GetBaseData(type);
		return data != null ? data.BuildingCategory : eBuildingCategory.NONE;
	}

	public BuildingLevel GetBuildingLevelDataFor(eBuildingType type, int level)
	{
		BuildingBaseData data = GetBaseData(type);
		return data != null ? data.GetLevel(level) : null;
	}

	/// <summary>
	/// The highest level that can be built: the level before the first impossible one, else the
	/// highest level of the catalogue.
	/// </summary>
	public int GetBuildingMaxLevel(eBuildingType type)
	{
		BuildingBaseData data = GetBaseData(type);
		if (data == null)
			return 0;

		int max = data.GetMaxLevel();
		if (max >= 0)
			return max;

		int highest = 0;
		List<BuildingLevel> levels = data.GetLevels();
		for (int i = 0; i < levels.Count; i++)
		{
			if (levels[i] != null && levels[i].level > highest)
				highest = levels[i].level;
		}
		return highest;
	}

	public int GetPriceForLevel(eBuildingType type, int level = 1)
	{
		BuildingLevel data = GetBuildingLevelDataFor(type, level);
		return data != null ? (int)data.price : 0;
	}

	public int GetBuildingHitPointsMax(eBuildingType type, int level)
	{
		BuildingLevel data = GetBuildingLevelDataFor(type, Mathf.Max(1, level));
		return data != null ? (int)data.hitpoints : 0;
	}

	public float GetProductionSpeed(eBuildingType type, int level)
	{
		BuildingLevel data = GetBuildingLevelDataFor(type, level);
		return data != null ? (float)data.productionspeed : 0f;
	}

	/// <summary>
	/// Colony buildings use the catalogue's level that matches the colony's difficulty.
	/// </summary>
	public BuildingLevel GetColonyBuildingLevelDataFor(eBuildingType type, int level)
	{
		return GetBuildingLevelDataFor(type, level);
	}

	public BuildingData GetColonyBuildingData(eBuildingType type, eColonyDifficulty difficulty)
	{
		int level = Mathf.Min((int)difficulty + 1, Mathf.Max(1, GetBuildingMaxLevel(type)));
		BuildingLevel levelData = GetBuildingLevelDataFor(type, level);
		if (levelData == null)
			return null;

		BuildingData data = new BuildingData();
		data.Id = Guid.NewGuid().ToString();
		data.Type = type;
		data.Level = level;
		data.HitPoints = (int)levelData.hitpoints;
		data.GoldStorageSpace = (int)levelData.storage1;
		data.RumStorageSpace = (int)levelData.storage2;
		return data;
	}

	public IEnumerable<UnitTypes> GetHirableUnitsForBuilding(eBuildingType type)
	{
		BuildingBaseData data = GetBaseData(type);
		return data != null ? data.GetHireableUnits() : Enumerable.Empty<UnitTypes>();
	}

	/// <summary>
	/// The units the building can hire at the given level.
	/// </summary>
	public IEnumerable<UnitTypes> GetHirableUnitsForBuilding(eBuildingType type, int level)
	{
		BuildingBaseData data = GetBaseData(type);
		if (data == null)
			return Enumerable.Empty<UnitTypes>();

		List<UnitTypes> units = new List<UnitTypes>();
		List<BuildingLevel> levels = data.GetLevels();
		for (int i = 0; i < levels.Count; i++)
		{
			if (levels[i] == null || levels[i].level > level)
				continue;
			foreach (HireableUnit unit in levels[i].GetUnits())
			{
				if (unit != null && unit.UnitType != UnitTypes.NONE && !units.Contains(unit.UnitType))
					units.Add(unit.UnitType);
			}
		}
		return units;
	}

	/// <summary>
	/// The first level of the building that hires the unit (int.MaxValue: never).
	/// </summary>
	public int GetLevelRequirementToUnlockUnitType(eBuildingType type, UnitTypes unit)
	{
		BuildingBaseData data = GetBaseData(type);
		if (data == null)
			return int.MaxValue;

		int first = int.MaxValue;
		List<BuildingLevel> levels = data.GetLevels();
		for (int i = 0; i < levels.Count; i++)
		{
			if (levels[i] == null)
				continue;
			foreach (HireableUnit hireable in levels[i].GetUnits())
			{
				if (hireable != null && hireable.UnitType == unit && levels[i].level < first)
					first = levels[i].level;
			}
		}
		return first;
	}

	public int GetUnitLevelRequirement(eBuildingType type, UnitTypes unit)
	{
		return GetLevelRequirementToUnlockUnitType(type, unit);
	}

	public int GetBuildingTypeDefensivePoints(eBuildingType type)
	{
		BuildingBaseData data = GetBaseData(type);
		return data != null ? data.DefensivePoints : 0;
	}

	public int GetDefensivePointsFromWall(eBuildingType type)
	{
		return GetBuildingTypeDefensivePoints(type);
	}

	/// <summary>
	/// Experience for a construction of that many seconds: the square root of the seconds, or the
	/// configured experience per second ("xp_per_build_second") when the server sets one.
	/// </summary>
	public int GetXPGained(float buildingTime)
	{
		if (buildingTime <= 0f)
			return 0;

		JSONObject config = LocalGame.DataConfigParams;
		if (config != null && config.HasField("xp_per_build_second"))
			return Mathf.RoundToInt(buildingTime * config.GetField("xp_per_build_second").f);
		return Mathf.RoundToInt(Mathf.Sqrt(buildingTime));
	}

	#endregion

	#region currencies

	public InGameCurrency TypeToCurrency(eBuildingType type)
	{
		InGameCurrency currency;
		return m_Currency.TryGetValue(type, out currency) ? currency : InGameCurrency.GOLD;
	}

	/// <summary>
	/// The currency an upgrade of the building costs (gold or rum).
	/// </summary>
	public InGameCurrency GetCurrencyRequiredForUpgradeToo(eBuildingType type)
	{
		InGameCurrency currency = TypeToCurrency(type);
		return currency == InGameCurrency.RUM ? InGameCurrency.RUM : InGameCurrency.GOLD;
	}

	public LeaderItem.CurrencyType GetCurrencyTypeForBuilding(eBuildingType type)
	{
		return TypeToCurrency(type) == InGameCurrency.GOLD ? LeaderItem.CurrencyType.GOLD : LeaderItem.CurrencyType.RUM;
	}

	public GoldCostType GetBuildingGoldCostType(eBuildingType type)
	{
		InGameCurrency currency = TypeToCurrency(type);
		return (currency == InGameCurrency.SKULLS || currency == InGameCurrency.PEARLS) ? GoldCostType.PREMIUM : GoldCostType.NORMAL;
	}

	#endregion

	#region stronghold buildings

	/// <summary>
	/// Asks the server for the buildings of the player's stronghold and creates them.
	/// </summary>
	public void LoadBuildings(string playerId)
	{
		m_Buildings.Clear();
		m_BuildingsLoaded = false;
		m_LoadedPlayerId = playerId ?? string.Empty;
		InvalidateAll();

		if (NetworkManager.Instance == null || string.IsNullOrEmpty(playerId))
		{
			RaiseBuildingsLoaded(false);
			return;
		}

		Hashtable parameters = new Hashtable();
		parameters.Add("playerID", playerId);
		string requested = m_LoadedPlayerId;
		NetworkManager.Instance.Send_Request2(new ServerRequest(BUILDINGS_REQUEST, parameters, delegate(string result)
		{
			if (this != null && requested == m_LoadedPlayerId)
				OnBuildingsReceived(result);
		}, false));
	}

	private void OnBuildingsReceived(string result)
	{
		if (string.IsNullOrEmpty(result))
		{
			RaiseBuildingsLoaded(false);
			return;
		}

		JSONObject json = new JSONObject(result);
		JSONObject list = json != null && json.type == JSONObject.Type.OBJECT ? json.GetField("buildings") : json;
		if (list == null || list.type != JSONObject.Type.ARRAY)
		{
			RaiseBuildingsLoaded(false);
			return;
		}

		for (int i = 0; i < list.list.Count; i++)
		{
			BuildingData data = DataFromJson(list.list[i]);
			if (data == null)
				continue;

			m_Buildings.Add(data);
			GameObject go = CreateBuilding(data.Type);
			if (go == null)
				continue;

			go.transform.position = data.Position;
			go.transform.rotation = data.Rotation;
			Building building = go.GetComponentInChildren<Building>();
			if (building != null)
			{
				building.InitLevel = data.Level;
				building.Data = data;
				// It stands where it was placed: a collectable asks its own placement check at Start.
				if (building is BuildingCollectable)
				{
					building.Moving = true;
					building.CheckPlacement();
				}
				building.Moving = false;
				if (data.HitPoints > 0)
				{
					building.maxHitpoints = data.HitPoints;
					building.Hitpoints = data.HitPoints;
				}
				if (data.Upgrading)
				{
					// An upgrade under way goes on where it was: its times, its carpenter.
					building.Upgrading = true;
					building.m_bConstructing = data.Level <= 0;
					building.ConstructionStarted = data.ConstructionStarted;
					building.ConstructionReady = ReadyTime(data);
					building.BuildingTime = (float)(building.ConstructionReady - data.ConstructionStarted).TotalSeconds;
					UpdateCarpenterAsleep(1);
				}
				// Already placed and paid for: destroying it with the level must not remove it from the server.
				building.Placed = true;
				building.buildingStarted = true;
			}
		}
		InvalidateAll();
		RaiseBuildingsLoaded(true);
	}

	private void RaiseBuildingsLoaded(bool success)
	{
		m_BuildingsLoaded = success;
		if (onBuildingsLoaded != null)
			onBuildingsLoaded(success);
	}

	public bool BuildingsLoaded
	{
		get { return m_BuildingsLoaded; }
	}

	/// <summary>
	/// The stronghold loaded is the player's own.
	/// </summary>
	public bool IsPlayersStronghold
	{
		get
		{
			return GameManager.Instance != null && !string.IsNullOrEmpty(m_LoadedPlayerId)
				&& m_LoadedPlayerId == GameManager.Instance.GetPlayerId();
		}
	}

	/// <summary>
	/// The buildings of the loaded stronghold.
	/// </summary>
	public List<BuildingData> GetPlayerBuildings()
	{
		return new List<BuildingData>(m_Buildings);
	}

	private static BuildingData DataFromJson(JSONObject json)
	{
		if (json == null || json.type != JSONObject.Type.OBJECT)
			return null;

		eBuildingType type = eBuildingType.NONE;
		if (!json.HasField("type") || !ToolKit.TryParseEnum(ref type, json["type"].str))
			return null;

		BuildingData data = new BuildingData();
		string id = string.Empty;
		json.GetField(ref id, "id");
		data.Id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
		data.Type = type;
		int level = 0;
		json.GetField(ref level, "level");
		data.Level = level;

		float x = 0f, y = 0f, z = 0f, w = 1f;
		JSONObject position = json.GetField("position");
		if (position != null)
		{
			position.GetField(ref x, "x");
			position.GetField(ref y, "y");
			position.GetField(ref z, "z");
		}
		data.Position = new Vector3(x, y, z);

		x = 0f; y = 0f; z = 0f; w = 1f;
		JSONObject rotation = json.GetField("rotation");
		if (rotation != null)
		{
			rotation.GetField(ref x, "x");
			rotation.GetField(ref y, "y");
			rotation.GetField(ref z, "z");
			rotation.GetField(ref w, "w");
		}
		data.Rotation = new Quaternion(x, y, z, w);

		float rotationOffset = 0f;
		json.GetField(ref rotationOffset, "rotation_offset");
		data.RotationOffset = rotationOffset;

		int hitpoints = 0;
		json.GetField(ref hitpoints, "hitpoints");
		data.HitPoints = hitpoints;

		int gold = 0;
		json.GetField(ref gold, "gold");
		data.SetGoldAmount(gold);
		int rum = 0;
		json.GetField(ref rum, "rum");
		data.SetRumAmount(rum);
		float items = 0f;
		json.GetField(ref items, "items");
		data.SetItemAmount(items);

		bool upgrading = false;
		json.GetField(ref upgrading, "upgrading");
		data.Upgrading = upgrading;
		data.ConstructionStarted = TimeFromJson(json, "upgrade_started", data.ConstructionStarted);
		data.UnitQueueNextTime = TimeFromJson(json, "unit_queue_next", data.UnitQueueNextTime);
		JSONObject queue = json.GetField("unit_queue");
		for (int i = 0; queue != null && queue.list != null && i < queue.list.Count; i++)
		{
			UnitTypes unit = UnitTypes.NONE;
			int amount = 0;
			queue.list[i].GetField(ref amount, "amount");
			if (queue.list[i].HasField("type") && ToolKit.TryParseEnum(ref unit, queue.list[i]["type"].str) && amount > 0)
				data.UnitQueue.AddLast(new BuildingData.QueueItem(unit, amount));
		}
		ApplyLevelValues(data);

		string wall = string.Empty;
		json.GetField(ref wall, "wall_connection");
		data.wallConnectionID = wall ?? string.Empty;
		// A gift's message and its sender (LeaveMessageDialog, GiftBarrelItem), shown to the one who finds it.
		json.GetField(ref data.messageText, "message_text");
		json.GetField(ref data.messageAuthor, "message_author");
		json.GetField(ref data.messageAuthorName, "message_author_name");

		// A gift barrel carries what its sender sent with it (SendGiftDialog.SendGift's fields).
		JSONObject gift = json.GetField("gift");
		if (gift != null)
		{
			gift.GetField(ref data.giftGoldAmount, "gold");
			gift.GetField(ref data.giftRumAmount, "rum");
			gift.GetField(ref data.giftSkullsAmount, "skull");
			gift.GetField(ref data.messageText, "message");
		}
		return data;
	}

	private static DateTime TimeFromJson(JSONObject json, string field, DateTime otherwise)
	{
		string text = string.Empty;
		json.GetField(ref text, field);
		DateTime time;
		return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out time) ? time : otherwise;
	}

	/// <summary>
	/// When an upgrade under way ends: its start and the build time of the level it leads to.
	/// </summary>
	private static DateTime ReadyTime(BuildingData data)
	{
		BuildingLevel next = s_Instance != null ? s_Instance.GetBuildingLevelDataFor(data.Type, data.Level + 1) : null;
		return data.ConstructionStarted.AddSeconds(next != null ? next.buildingtime : 0f);
	}

	/// <summary>
	/// The values of the building's level in the items document, as Building.ReloadLevelData applies them.
	/// </summary>
	private static void ApplyLevelValues(BuildingData data)
	{
		BuildingLevel level = s_Instance != null ? s_Instance.GetBuildingLevelDataFor(data.Type, data.Level) : null;
		if (level == null)
			return;
		data.GoldStorageSpace = level.storage1;
		data.RumStorageSpace = level.storage2;
		data.ItemStorageSpace = level.itemStorageAmount;
		data.UnitQueueMax = level.queuesize;
		data.HitPoints = level.hitpoints;
		data.Range = level.range;
		data.Damage = level.damage;
		data.FireRate = level.attackspeed;
	}

	private static JSONObject DataToJson(BuildingData data)
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("id", data.Id);
		json.AddField("type", data.Type.ToString());
		json.AddField("level", data.Level);

		JSONObject position = new JSONObject(JSONObject.Type.OBJECT);
		position.AddField("x", data.Position.x);
		position.AddField("y", data.Position.y);
		position.AddField("z", data.Position.z);
		json.AddField("position", position);

		JSONObject rotation = new JSONObject(JSONObject.Type.OBJECT);
		rotation.AddField("x", data.Rotation.x);
		rotation.AddField("y", data.Rotation.y);
		rotation.AddField("z", data.Rotation.z);
		rotation.AddField("w", data.Rotation.w);
		json.AddField("rotation", rotation);

		json.AddField("rotation_offset", data.RotationOffset);
		json.AddField("hitpoints", data.HitPoints);
		json.AddField("gold", data.GoldAmount);
		json.AddField("rum", data.RumAmount);
		json.AddField("items", data.ItemAmount);
		json.AddField("upgrading", data.Upgrading);
		if (data.Upgrading)
		{
			json.AddField("upgrade_started", data.ConstructionStarted.ToString("o", CultureInfo.InvariantCulture));
			json.AddField("upgrade_ready", ReadyTime(data).ToString("o", CultureInfo.InvariantCulture));
		}
		JSONObject queue = new JSONObject(JSONObject.Type.ARRAY);
		foreach (BuildingData.QueueItem item in data.UnitQueue)
		{
			JSONObject entry = new JSONObject(JSONObject.Type.OBJECT);
			entry.AddField("type", item.type.ToString());
			entry.AddField("amount", item.amount);
			queue.Add(entry);
		}
		json.AddField("unit_queue", queue);
		json.AddField("unit_queue_next", data.UnitQueueNextTime.ToString("o", CultureInfo.InvariantCulture));
		json.AddField("wall_connection", data.wallConnectionID ?? string.Empty);
		json.AddField("message_text", data.messageText ?? string.Empty);
		json.AddField("message_author", data.messageAuthor ?? string.Empty);
		json.AddField("message_author_name", data.messageAuthorName ?? string.Empty);
		return json;
	}

	// The player's own stronghold is saved, also while another level (a camp, a colony, the map)
	// is loaded over it, except in a spar on it.
	private bool IsOwnStronghold()
	{
		if (GameManager.Instance == null)
			return false;
		LevelData level = GameManager.Instance.CurrentLevel;
		return level != null && (level.LevelType == LevelType.STRONGHOLD || IsPlayersStronghold && level.LevelType != LevelType.ENEMY_STRONGHOLD);
	}

	private void SendBuilding(string request, BuildingData data)
	{
		// A gift barrel placed in a friend's stronghold is saved for the friend (his stronghold is the one loaded).
		if (NetworkManager.Instance == null || data == null || !IsOwnStronghold() && !(data.Type == eBuildingType.GIFT_BARREL && GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_STRONGHOLD))
			return;

		Hashtable parameters = new Hashtable();
		parameters.Add("playerID", m_LoadedPlayerId);
		parameters.Add("buildingID", data.Id);
		parameters.Add("data", DataToJson(data).Print(false));
		NetworkManager.Instance.Send_Request2(new ServerRequest(request, parameters, null, false));
	}

	/// <summary>
	/// Adds a newly placed building to the stronghold and saves it.
	/// </summary>
	public void AddBuildingDataToBackEnd(BuildingData data)
	{
		if (data == null || m_Buildings.Contains(data))
			return;

		m_Buildings.Add(data);
		InvalidateAll();
		SendBuilding(ADD_BUILDING_REQUEST, data);
		if (onNewBuildingDataAdded != null)
			onNewBuildingDataAdded(data);
	}

	public bool ContainsData(BuildingData data)
	{
		return data != null && m_Buildings.Contains(data);
	}

	/// <summary>
	/// Takes the changed data of a building of the stronghold and saves it (updateFromScene: the
	/// change comes from the scene's object, whose data it is).
	/// </summary>
	public void SetBuildingData(BuildingData data, bool updateFromScene = false)
	{
		if (data == null)
			return;

		int index = m_Buildings.FindIndex(b => b == data || (b != null && b.Id == data.Id));
		if (index < 0)
			return;

		m_Buildings[index] = data;
		InvalidateAll();
		SendBuilding(SAVE_BUILDING_REQUEST, data);
	}

	public BuildingData GetBuildingDataById(string id)
	{
		if (string.IsNullOrEmpty(id))
			return null;
		return m_Buildings.Find(b => b != null && b.Id == id);
	}

	public BuildingData GetPlayerBuildingOfType(eBuildingType type)
	{
		BuildingData best = null;
		for (int i = 0; i < m_Buildings.Count; i++)
		{
			BuildingData data = m_Buildings[i];
			if (data != null && data.Type == type && (best == null || data.Level > best.Level))
				best = data;
		}
		return best;
	}

	public BuildingData GetPlayerCarpenter()
	{
		return GetPlayerBuildingOfType(eBuildingType.CARPENTER);
	}

	public int GetAmountOfBuilding(eBuildingType type)
	{
		int count = 0;
		for (int i = 0; i < m_Buildings.Count; i++)
		{
			if (m_Buildings[i] != null && m_Buildings[i].Type == type)
				count++;
		}
		return count;
	}

	/// <summary>
	/// The highest level of the stronghold's buildings of the type, 0 when it has none.
	/// </summary>
	public int GetBuildingLevel(eBuildingType type)
	{
		BuildingData data = GetPlayerBuildingOfType(type);
		return data != null ? data.Level : 0;
	}

	public bool isBuildingConstructed(eBuildingType type)
	{
		return GetBuildingLevel(type) >= 1;
	}

	public bool isBuildingUnderConstruction(eBuildingType type)
	{
		for (int i = 0; i < m_Buildings.Count; i++)
		{
			BuildingData data = m_Buildings[i];
			if (data != null && data.Type == type && data.Upgrading)
				return true;
		}
		return false;
	}

	public bool HasLighthouse()
	{
		return isBuildingConstructed(eBuildingType.LIGHTHOUSE);
	}

	public int GetMansionLevel()
	{
		if (m_CachedMansionLevel < 0)
			m_CachedMansionLevel = GetBuildingLevel(eBuildingType.MANSION);
		return m_CachedMansionLevel;
	}

	/// <summary>
	/// The building types whose number allowed grows at that mansion level.
	/// </summary>
	public List<eBuildingType> GetMansionUnlocks(int mansionLevel)
	{
		List<eBuildingType> unlocked = new List<eBuildingType>();
		MansionUnlock unlock = m_MansionUnlocks.Find(u => u.level == mansionLevel);
		if (unlock == null)
			return unlocked;

		foreach (KeyValuePair<eBuildingType, int> pair in unlock.max)
		{
			if (pair.Value > MaxAmountAt(pair.Key, mansionLevel - 1))
				unlocked.Add(pair.Key);
		}
		return unlocked;
	}

	// The number of buildings of the type allowed at the mansion level: the entry of the highest
	// unlock level at or below it; none before the first entry that names the type. A type no entry
	// names may be built once.
	private int MaxAmountAt(eBuildingType type, int mansionLevel)
	{
		bool named = false;
		int max = 0;
		for (int i = 0; i < m_MansionUnlocks.Count; i++)
		{
			int value;
			if (!m_MansionUnlocks[i].max.TryGetValue(type, out value))
				continue;
			named = true;
			if (m_MansionUnlocks[i].level <= mansionLevel)
				max = value;
		}
		return named ? max : 1;
	}

	public int GetMaxAmountOfBuilding(eBuildingType type)
	{
		return MaxAmountAt(type, GetMansionLevel());
	}

	/// <summary>
	/// Adds what the building's level unlocks to the list: the buildings a mansion level allows
	/// more of, the units a level starts to hire.
	/// </summary>
	public void GetUnlocks(ref List<UpgradeNoticeItem> list, eBuildingType type, int level)
	{
		if (list == null)
			list = new List<UpgradeNoticeItem>();

		if (type == eBuildingType.MANSION)
		{
			foreach (eBuildingType unlocked in GetMansionUnlocks(level))
			{
				UpgradeNoticeItem item = new UpgradeNoticeItem();
				item.isLevelUp = true;
				item.text = Language.Get(unlocked.ToString(), "Buildings");
				item.imageSprite = unlocked.ToString().ToLower();
				list.Add(item);
			}
		}

		List<UnitTypes> before = GetHirableUnitsForBuilding(type, level - 1).ToList();
		foreach (UnitTypes unit in GetHirableUnitsForBuilding(type, level))
		{
			if (before.Contains(unit))
				continue;
			UpgradeNoticeItem item = new UpgradeNoticeItem();
			item.isLevelUp = true;
			item.text = Language.Get(unit.ToString(), "Units");
			item.imageSprite = unit.ToString().ToLower();
			list.Add(item);
		}
	}

	/// <summary>
	/// What upgrading the building (and the others of its type at its level) adds to the storage of
	/// its currency; the buildings it concerns come back in the list.
	/// </summary>
	public int GetUpgradeCostForBuilding(ref Building building, out List<Building> buildings)
	{
		buildings = null;
		if (building == null)
			return 0;

		BuildingLevel current = GetBuildingLevelDataFor(building.buildingType, building.Level);
		BuildingLevel next = GetBuildingLevelDataFor(building.buildingType, building.Level + 1);
		if (next == null)
			return 0;

		buildings = new List<Building>();
		List<Building> all = Building.AllInstances;
		for (int i = 0; all != null && i < all.Count; i++)
		{
			if (all[i] != null && all[i].buildingType == building.buildingType && all[i].Level == building.Level)
				buildings.Add(all[i]);
		}

		int gain = (int)next.storage1 - (current != null ? (int)current.storage1 : 0);
		if (gain <= 0)
			gain = (int)next.storage2 - (current != null ? (int)current.storage2 : 0);
		return Mathf.Max(0, gain);
	}

	#endregion

	#region rules

	public bool CanBuild(eBuildingType type)
	{
		string message = string.Empty;
		return CanBuild(type, 0, ref message, false);
	}

	public bool CanBuild(eBuildingType type, int level)
	{
		string message = string.Empty;
		return CanBuild(type, level, ref message, false);
	}

	/// <summary>
	/// Whether the building can be built (level 0: a new one) or brought to the level; message gets
	/// the key of the reason it cannot, shown when verbose is set.
	/// </summary>
	public bool CanBuild(eBuildingType type, int level, ref string message, bool verbose)
	{
		message = GetReason(type, level);
		if (string.IsNullOrEmpty(message))
			return true;

		if (verbose && GUIManager.Instance != null)
		{
			string text = message;
			GUIManager.Instance.ShowImportantMessage(ref text);
		}
		return false;
	}

	public bool CanUpgradeToLevel(eBuildingType type, int level)
	{
		return CanBuild(type, level);
	}

	private string GetReason(eBuildingType type, int level)
	{
		BuildingBaseData data = GetBaseData(type);
		if (data == null)
			return "BUILDING_NOT_AVAILABLE";

		int target = Mathf.Max(1, level);
		BuildingLevel levelData = data.GetLevel(target);
		if (levelData == null || target > GetBuildingMaxLevel(type))
			return "BUILDING_MAX_LEVEL_REACHED";
		if (levelData.GetRequirementByType(eBuildingRequirementType.IMPOSSIBLE) != null)
			return "BUILDING_MAX_LEVEL_REACHED";

		if (level <= 0 && GetAmountOfBuilding(type) >= GetMaxAmountOfBuilding(type))
			return "BUILDING_LIMIT_REACHED";

		return string.Empty;
	}

	/// <summary>
	/// The text of the reason the building cannot be built now, empty when it can.
	/// </summary>
	public string GetDisabledReason(eBuildingType type)
	{
		string reason = GetReason(type, 0);
		return string.IsNullOrEmpty(reason) ? string.Empty : Language.Get(reason);
	}

	public bool HasDefensivePoints(eBuildingType type, int level, ref string message, bool showMessage)
	{
		int needed = GetBuildingTypeDefensivePoints(type);
		if (needed <= 0 || GetUsedDefensivePoints() + needed <= GetMaxDefensivePoints())
		{
			message = string.Empty;
			return true;
		}

		message = "NOT_ENOUGH_DEFENSIVE_POINTS";
		if (showMessage && GUIManager.Instance != null)
		{
			string text = message;
			GUIManager.Instance.ShowImportantMessage(ref text);
		}
		return false;
	}

	/// <summary>
	/// The defensive points the mansion's level allows.
	/// </summary>
	public int GetMaxDefensivePoints()
	{
		BuildingLevel mansion = GetBuildingLevelDataFor(eBuildingType.MANSION, Mathf.Max(1, GetMansionLevel()));
		return mansion != null ? (int)mansion.MaximumDefensePoints : 0;
	}

	public int GetUsedDefensivePoints()
	{
		if (m_CachedUsedDefensivePoints < 0)
		{
			int used = 0;
			for (int i = 0; i < m_Buildings.Count; i++)
			{
				if (m_Buildings[i] != null)
					used += GetBuildingTypeDefensivePoints(m_Buildings[i].Type);
			}
			m_CachedUsedDefensivePoints = used;
		}
		return m_CachedUsedDefensivePoints;
	}

	#endregion

	#region carpenters

	/// <summary>
	/// The number of carpenters: the level of the stronghold's carpenter.
	/// </summary>
	public int GetCarpenterLevel()
	{
		if (m_CachedCarpenterLevel < 0)
			m_CachedCarpenterLevel = GetBuildingLevel(eBuildingType.CARPENTER);
		return m_CachedCarpenterLevel;
	}

	public int GetAvailableCarpenters()
	{
		return Mathf.Max(0, GetCarpenterLevel() - m_BusyCarpenters);
	}

	/// <summary>
	/// A carpenter starts (+1) or ends (-1) work on a building.
	/// </summary>
	public void UpdateCarpenterAsleep(int change)
	{
		m_BusyCarpenters = Mathf.Max(0, m_BusyCarpenters + change);
	}

	/// <summary>
	/// Whether a carpenter is free to work on the building (the carpenter works on itself).
	/// </summary>
	public bool IsCarpenterAvailable(eBuildingType type)
	{
		return type == eBuildingType.CARPENTER || GetAvailableCarpenters() > 0;
	}

	public int GetConstructionCount()
	{
		if (m_CachedConstructionCount < 0)
			m_CachedConstructionCount = m_Buildings.Count(b => b != null && b.Upgrading);
		return m_CachedConstructionCount;
	}

	#endregion

	#region storages

	public int GetGoldStorageSpace()
	{
		if (m_CachedGoldSpace < 0)
			m_CachedGoldSpace = m_Buildings.Where(b => b != null).Sum(b => b.GetGoldStorageSpace(true));
		return m_CachedGoldSpace;
	}

	public int GetRumStorageSpace()
	{
		if (m_CachedRumSpace < 0)
			m_CachedRumSpace = m_Buildings.Where(b => b != null).Sum(b => b.RumStorageSpace);
		return m_CachedRumSpace;
	}

	public int GoldStorageSpace
	{
		get { return GetGoldStorageSpace(); }
	}

	public int RumStorageSpace
	{
		get { return GetRumStorageSpace(); }
	}

	public int GetGoldAmountInStorages()
	{
		return m_Buildings.Where(b => b != null).Sum(b => b.GoldAmount);
	}

	public int GetRumAmountInStorages()
	{
		return m_Buildings.Where(b => b != null).Sum(b => b.RumAmount);
	}

	public bool AreGoldStoragesFull()
	{
		return GetGoldAmountInStorages() >= GetGoldStorageSpace();
	}

	public bool AreRumStoragesFull()
	{
		return GetRumAmountInStorages() >= GetRumStorageSpace();
	}

	/// <summary>
	/// Puts the gold into the storages one after the other; returns what did not fit.
	/// </summary>
	public int AddGoldToStorages(int amount)
	{
		int left = amount;
		for (int i = 0; i < m_Buildings.Count && left > 0; i++)
		{
			BuildingData data = m_Buildings[i];
			if (data == null || data.GetGoldStorageSpace(true) <= 0)
				continue;
			left = data.AddGold(left);
			SetBuildingData(data);
		}
		return left;
	}

	public int AddRumToStorages(int amount)
	{
		int left = amount;
		for (int i = 0; i < m_Buildings.Count && left > 0; i++)
		{
			BuildingData data = m_Buildings[i];
			if (data == null || data.RumStorageSpace <= 0)
				continue;
			left = data.AddRum(left);
			SetBuildingData(data);
		}
		return left;
	}

	/// <summary>
	/// Takes the gold out of the storages; returns what could not be taken.
	/// </summary>
	public int RemoveGoldFromStorages(int amount)
	{
		int left = amount;
		for (int i = 0; i < m_Buildings.Count && left > 0; i++)
		{
			BuildingData data = m_Buildings[i];
			if (data == null || data.GoldAmount <= 0)
				continue;
			left = data.RemoveGold(left);
			SetBuildingData(data);
		}
		return left;
	}

	public int RemoveRumFromStorages(int amount)
	{
		int left = amount;
		for (int i = 0; i < m_Buildings.Count && left > 0; i++)
		{
			BuildingData data = m_Buildings[i];
			if (data == null || data.RumAmount <= 0)
				continue;
			left = data.RemoveRum(left);
			SetBuildingData(data);
		}
		return left;
	}

	public void InvalidateStorages()
	{
		m_CachedGoldSpace = -1;
		m_CachedRumSpace = -1;
	}

	public void InvalidateMansionLevel()
	{
		m_CachedMansionLevel = -1;
	}

	public void InvalidateCarpenterLevel()
	{
		m_CachedCarpenterLevel = -1;
	}

	public void InvalidateUsedDefensivePoints()
	{
		m_CachedUsedDefensivePoints = -1;
	}

	public void InvalidateConstructionCount()
	{
		m_CachedConstructionCount = -1;
	}

	private void InvalidateAll()
	{
		InvalidateStorages();
		InvalidateMansionLevel();
		InvalidateCarpenterLevel();
		InvalidateUsedDefensivePoints();
		InvalidateConstructionCount();
	}

	#endregion

	#region bonuses

	// The sum of the building buffs of the type that the stronghold's buildings give, in percent.
	private float BuffPercent(BuffTypes buff)
	{
		float percent = 0f;
		for (int i = 0; i < m_Buildings.Count; i++)
		{
			BuildingData data = m_Buildings[i];
			if (data == null || data.Level < 1)
				continue;
			BuildingLevel level = GetBuildingLevelDataFor(data.Type, data.Level);
			if (level != null && level.buffType == buff)
				percent += (float)level.buffValue;
		}
		return percent;
	}

	public float GetGoldStorageBonus()
	{
		return 1f + BuffPercent(BuffTypes.GOLD_STORAGE) / 100f;
	}

	public float GetRumStorageBonus()
	{
		return 1f + BuffPercent(BuffTypes.RUM_STORAGE) / 100f;
	}

	public float GetMovementSpeedBonus()
	{
		return 1f + BuffPercent(BuffTypes.UNIT_SPEED) / 100f;
	}

	public float GetUnitDamageBonus(UnitTypes unit)
	{
		switch (unit)
		{
			case UnitTypes.SCALLYWAG:
				return 1f + BuffPercent(BuffTypes.SCALLYWAG_DAMAGE) / 100f;
			case UnitTypes.SCOUNDRELL:
				return 1f + BuffPercent(BuffTypes.SCOUNDREL_DAMAGE) / 100f;
			case UnitTypes.CRAZY_CANNONEER:
				return 1f + BuffPercent(BuffTypes.CANNONEER_DAMAGE) / 100f;
			default:
				return 1f;
		}
	}

	public float GetUnitHitpointBonus(UnitTypes unit)
	{
		if (unit == UnitTypes.CLUBBER)
			return 1f + BuffPercent(BuffTypes.CLUBBER_HITPOINTS) / 100f;
		return 1f;
	}

	/// <summary>
	/// The units the stronghold can keep: the population cap of its buildings' levels, raised by
	/// the population buffs.
	/// </summary>
	public int GetPopulationCap()
	{
		int cap = 0;
		for (int i = 0; i < m_Buildings.Count; i++)
		{
			BuildingData data = m_Buildings[i];
			if (data == null || data.Level < 1)
				continue;
			BuildingLevel level = GetBuildingLevelDataFor(data.Type, data.Level);
			if (level != null)
				cap += (int)level.populationcap;
		}
		return Mathf.RoundToInt(cap * (1f + BuffPercent(BuffTypes.POP_CAP) / 100f));
	}

	#endregion

	#region placing and moving

	/// <summary>
	/// The building being placed or moved.
	/// </summary>
	public GameObject MovedBuilding
	{
		get { return m_MovedBuilding; }
		set { m_MovedBuilding = value; }
	}

	public bool IsBuildMode
	{
		get { return m_BuildMode; }
	}

	public bool IsMoving
	{
		get { return m_Moving; }
	}

	/// <summary>
	/// The class that a building of the type has on its prefab, for a building made without one.
	/// </summary>
	static readonly Dictionary<eBuildingType, Type> BuildingClasses = new Dictionary<eBuildingType, Type>
	{
		{ eBuildingType.MANSION, typeof(BuildingMansion) },
		{ eBuildingType.BASIC_BARRACKS, typeof(BuildingBarracks) },
		{ eBuildingType.SHOOTING_RANGE, typeof(BuildingBarracks) },
		{ eBuildingType.OUTPOST, typeof(BuildingBarracks) },
		{ eBuildingType.BLACKSMITH, typeof(BuildingBlacksmith) },
		{ eBuildingType.BUFF_SHOP, typeof(BuildingBuffShop) },
		{ eBuildingType.DISTILLERY, typeof(BuildingDistillery) },
		{ eBuildingType.GOLD_STORAGE, typeof(BuildingGoldStorage) },
		{ eBuildingType.RUM_STORAGE, typeof(BuildingRumStorage) },
		{ eBuildingType.WALL, typeof(BuildingWall) },
		{ eBuildingType.WALL_CORNER, typeof(BuildingWallCorner) },
		{ eBuildingType.RAID_CAMP, typeof(BuildingRaidCamp) },
		{ eBuildingType.GIFT_SIGN, typeof(BuildingGiftSign) },
		{ eBuildingType.GIFT_BARREL, typeof(BuildingGiftBarrel) },
		{ eBuildingType.SPECIAL_GIFT, typeof(BuildingSpecialGift) },
	};

	/// <summary>
	/// Creates the scene object of a building of the type (from its prefab under Buildings/).
	/// </summary>
	public GameObject CreateBuilding(eBuildingType type)
	{
		UnityEngine.Object prefab = Resources.Load(BUILDING_PREFAB_FOLDER + type, typeof(GameObject));
		GameObject go = prefab != null ? UnityEngine.Object.Instantiate(prefab) as GameObject : null;
		if (go == null)
			go = new GameObject(type.ToString());
		// Building.Awake reads the collider every building prefab has; a blank placeholder (missing art) has none.
		if (go.GetComponentInChildren<Collider>() == null)
			go.AddComponent<BoxCollider>();

		Building building = go.GetComponentInChildren<Building>();
		if (building == null)
		{
			Type buildingClass;
			building = (Building)go.AddComponent(BuildingClasses.TryGetValue(type, out buildingClass) ? buildingClass : typeof(Building));
			building.buildingType = type;
			// As the prefabs have it: the player builds it, on the ground's layer (where walls snap
			// too), with a model for the site and one for each level (missing art).
			building.buildable = true;
			building.BuildCollisionLayer = 1 << LayerMask.NameToLayer("Ground");
			building.levelPrefabsString = new string[] { BUILDING_PREFAB_FOLDER + type + "_0", BUILDING_PREFAB_FOLDER + type + "_1" };
			BuildingBaseData data = GetBaseData(type);
			if (data != null)
				building.buildingClass = data.BuildingClass;
		}
		return go;
	}

	/// <summary>
	/// Creates a new building of the type to be placed by the player, at the given place, with new
	/// data of level 0; it becomes the moved building.
	/// </summary>
	public GameObject RequestBuilding(eBuildingType type, ref Vector3 position, ref Quaternion rotation, ref Vector3 scale)
	{
		GameObject go = CreateBuilding(type);
		if (go == null)
			return null;

		go.transform.position = position;
		go.transform.rotation = rotation;
		go.transform.localScale = scale;

		Building building = go.GetComponentInChildren<Building>();
		if (building != null)
		{
			BuildingData data = new BuildingData();
			data.Id = Guid.NewGuid().ToString();
			data.Type = type;
			data.Level = 0;
			data.Position = position;
			data.Rotation = rotation;
			building.Data = data;
		}
		m_MovedBuilding = go;
		m_BuildingPreview = go;
		return go;
	}

	/// <summary>
	/// Removes the building from the stronghold and the scene.
	/// </summary>
	public void DestroyBuilding(Building building)
	{
		if (building == null)
			return;

		if (building.Data != null && m_Buildings.Remove(building.Data) && building.Placed && building.buildingStarted && IsOwnStronghold() && NetworkManager.Instance != null)
		{
			// Building.RemoveInstance takes off the server only buildings never started.
			Hashtable parameters = new Hashtable();
			parameters.Add("buildingID", building.Data.Id);
			NetworkManager.Instance.Send_Request2(new RemoveBuildingRequest(string.Empty, parameters, null, false));
		}
		if (m_MovedBuilding == building.gameObject)
			m_MovedBuilding = null;
		if (activeBuilding == building.gameObject)
			activeBuilding = null;
		if (m_BuildingPreview == building.gameObject)
			m_BuildingPreview = null;

		InvalidateAll();
		Destroy(building.gameObject);
	}

	/// <summary>
	/// Removes the building and the buildings linked to it (walls joined to it).
	/// </summary>
	public void DestroyBuildingWithLinked(Building building)
	{
		if (building == null)
			return;

		string id = building.Data != null ? building.Data.Id : string.Empty;
		if (!string.IsNullOrEmpty(id))
		{
			List<Building> all = Building.AllInstances;
			List<Building> linked = new List<Building>();
			for (int i = 0; all != null && i < all.Count; i++)
			{
				Building other = all[i];
				if (other != null && other != building && other.Data != null && other.Data.wallConnectionID == id)
					linked.Add(other);
			}
			for (int i = 0; i < linked.Count; i++)
				DestroyBuilding(linked[i]);
		}
		DestroyBuilding(building);
	}

	/// <summary>
	/// Ends the preview of a building being placed (destroyBuilding: the building goes too).
	/// </summary>
	public void DestroyBuildingPreview(bool destroyBuilding)
	{
		if (destroyBuilding && m_BuildingPreview != null)
		{
			Building building = m_BuildingPreview.GetComponentInChildren<Building>();
			if (building != null)
				DestroyBuilding(building);
			else
				Destroy(m_BuildingPreview);
		}
		m_BuildingPreview = null;
		ShowBuildGrid(false);
	}

	/// <summary>
	/// Ends placing (placed: the moved building stays where it is).
	/// </summary>
	public void PlaceBuilding(bool placed)
	{
		if (placed && m_MovedBuilding != null)
		{
			Building building = m_MovedBuilding.GetComponentInChildren<Building>();
			if (building != null && building.Data != null)
			{
				building.Data.Position = m_MovedBuilding.transform.position;
				building.Data.Rotation = m_MovedBuilding.transform.rotation;
				SetBuildingData(building.Data);
			}
		}
		m_MovedBuilding = null;
		m_PlacingMode = false;
		SetBuildMode(false);
		SetMoving(false);
	}

	/// <summary>
	/// Ends the selection of the moved building; its move is kept, unless the selection was
	/// cancelled, when it goes back where it was.
	/// </summary>
	public void SelectSpecificBuilding(bool cancelledSelection = true)
	{
		if (m_MovedBuilding != null)
		{
			Building building = m_MovedBuilding.GetComponentInChildren<Building>();
			if (building != null && building.Data != null)
			{
				if (cancelledSelection)
				{
					m_MovedBuilding.transform.position = building.Data.Position;
					m_MovedBuilding.transform.rotation = building.Data.Rotation;
				}
				else
				{
					building.Data.Position = m_MovedBuilding.transform.position;
					building.Data.Rotation = m_MovedBuilding.transform.rotation;
					SetBuildingData(building.Data);
				}
				building.Moving = false;
			}
		}
		m_MovedBuilding = null;
		activeBuilding = null;
		SetMoving(false);
		StartRotateBuilding(false);
	}

	public void SetBuildMode(bool on)
	{
		m_BuildMode = on;
		ShowBuildGrid(on || m_Moving);
	}

	public void SetMoving(bool on)
	{
		m_Moving = on;
		isBuildingHeld = on && isBuildingHeld;
		ShowBuildGrid(on || m_BuildMode);
	}

	public void MoveBuilding(bool on)
	{
		SetMoving(on);
	}

	public void StartRotateBuilding(bool on)
	{
		m_Rotating = on;
	}

	public bool IsRotating
	{
		get { return m_Rotating; }
	}

	/// <summary>
	/// Placing a gift or special item: the grid shows while it lasts.
	/// </summary>
	public void EnablePlacingMode(bool on)
	{
		m_PlacingMode = on;
		ShowBuildGrid(on || m_BuildMode || m_Moving);
	}

	public bool IsPlacingMode
	{
		get { return m_PlacingMode; }
	}

	public void ShowBuildGrid(bool show)
	{
		if (buildGrid != null)
			buildGrid.SetActive(show);
	}

	public void SetMoveButtonsVisible(bool visible)
	{
		if (moveButtons != null)
			moveButtons.SetActive(visible);
	}

	public void SetGiftBarrelButtonsVisible(bool visible)
	{
		if (giftBarrelButtons != null)
			giftBarrelButtons.SetActive(visible);
	}

	#endregion
}
