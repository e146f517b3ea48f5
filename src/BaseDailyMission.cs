/*
 * Abstract base for a daily mission. It holds the mission's type, rarity data (requirement, reward
 * and weight), required building, target unit or consumable, progress, and visibility and state
 * flags. Subclasses decide availability and completion. The tracking hooks do nothing here, so
 * each subclass overrides only the events it counts and updates _progress from them. ToJson writes
 * most of this state into a JSONObject.
 */
using System;
using System.Xml.Serialization;
using SFComponentManager;

public abstract class BaseDailyMission
{
	// General
	public class DailyMissionRarityData
	{
		public enum DailyMissionRarity
		{
			COMMON,
			UNCOMMON,
			RARE,
			EPIC
		}

		public DailyMissionRarity _rarity;
		public float _requirement;
		public int _reward;
		public int _weight = 100;
	}

	protected DailyMissionManager.DailyMissionTypes _type = DailyMissionManager.DailyMissionTypes.NONE;
	protected DailyMissionRarityData _rarity = new DailyMissionRarityData();
	protected eBuildingType _reqBuildingType;
	/// <summary>
	/// The required building level starts at 1.
	/// </summary>
	protected int _reqBuildingLevel = 1;
	protected int _progress;
	protected UnitTypes _unit;
	protected PowerupType _consumable = PowerupType.LAST_ITEM;
	protected string _id = string.Empty;
	protected bool _visible;
	protected bool _modified;
	protected bool _completed;
	protected bool _collected;

	public DailyMissionManager.DailyMissionTypes MissionType
	{
		get { return _type; }
		set { _type = value; }
	}
	public DailyMissionRarityData Rarity
	{
		get { return _rarity; }
		set { _rarity = value; }
	}
	public eBuildingType BuildingRequiredType
	{
		get { return _reqBuildingType; }
		set { _reqBuildingType = value; }
	}

	public int BuildingRequiredLevel
	{
		get { return _reqBuildingLevel; }
		set { _reqBuildingLevel = value; }
	}

	public int Progress
	{
		get { return _progress; }
		set { _progress = value; }
	}

	public UnitTypes Unit
	{
		get { return _unit; }
		set { _unit = value; }
	}

	public PowerupType Consumable
	{
		get { return _consumable; }
		set { _consumable = value; }
	}

	public bool DailyMissionVisible
	{
		get { return _visible; }
		set { _visible = value; }
	}

	public bool DailyMissionModified
	{
		get { return _modified; }
		set { _modified = value; }
	}

	public bool DailyMissionCollected
	{
		get { return _collected; }
		set { _collected = value; }
	}

	public string ID
	{
		get { return _id; }
		set { _id = value; }
	}

	/// <summary>
	/// Requires GameManager.Instance, which supplies the player name. The building requirement and
	/// the modified, completed and collected flags are not written.
	/// </summary>
	public JSONObject ToJson()
	{
		JSONObject dailyMissionJson = new JSONObject(JSONObject.Type.OBJECT);
		dailyMissionJson.AddField(ParamName.ID, _id);
		// Enums are written by member name, so renaming an enum member changes the stored text.
		dailyMissionJson.AddField(ParamName.TYPE, _type.ToString());
		dailyMissionJson.AddField(ParamName.PROGRESS, _progress);
		dailyMissionJson.AddField(ParamName.REQUIREMENT, _rarity._requirement);
		dailyMissionJson.AddField(ParamName.REWARD, _rarity._reward);
		dailyMissionJson.AddField(ParamName.WEIGHT, _rarity._weight);
		dailyMissionJson.AddField(ParamName.RARITY, _rarity._rarity.ToString());
		dailyMissionJson.AddField(ParamName.HANDLE, GameManager.Instance.GetPlayerName());
		dailyMissionJson.AddField(ParamName.VISIBLE, _visible);
		dailyMissionJson.AddField(ParamName.CONSUMABLE, _consumable.ToString());
		dailyMissionJson.AddField(ParamName.UNIT, _unit.ToString());
		return dailyMissionJson;		
	}

	public abstract bool DailyMissionAvailable();

	public abstract bool DailyMissionCompleted
	{
		get;
	}

	/// <summary>
	/// No-op by default, for subclasses that need to recheck progress.
	/// </summary>
	public virtual void CheckProgress() {}

	// Track Collected Resources
	public virtual void AddGoldCollected(int moneyAmount){}
	public virtual void AddRumCollected(int rumAmount){}

	// Track Units Trained
	public virtual void AddUnitTrained(UnitTypes unitType, int amount){}

	// Track Player Reinforced
	public virtual void PlayerGifted(int amountOfGifts){}

	// Track Player Raided
	public virtual void PlayerRaided(int amountOfRaids){}

	// Track PvE Reward
	public virtual void PveStarsGained(int amountStars){}

	// Track Units Upgraded
	public virtual void AddUnitUpgraded(int amountUpgraded){}

	// Track Buildings Destroyed
	public virtual void AddBuildingDestroyed(UnitTypes unitUsedToDestroyBuilding, int amountOfBuildingsDestroyed){}
	public virtual void AddBuildingDestroyedWithLeader(UnitTypes leaderTypeUsedToDestroyBuilding, int amountOfBuildingsDestroyed){}	
	
	// Track Consumables Used
	public virtual void AddConsumableUsed(PowerupType consumableType, int amountUsed){}
}
