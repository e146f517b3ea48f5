using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the show-me-how guides: Play starts the guide of the given kind, and each frame the
/// running guide takes its next step until it aborts (a guide also aborts when it is done). It
/// also answers what the show-me-how list should offer from the stronghold's state.
/// </summary>
public class ShowMeHowManager : MonoBehaviour
{
	public enum ShowMeHow
	{
		NONE,
		SuggestBuilding,
		ShowBuilding,
		FinishNow,
		UpgradeCarpenter,
		UpgradeLeader,
		UpgradeMansion,
		UpgradeUnits,
		TrainUnits,
		BrewConsumables,
		ChangeLeader,
		GiveGifts,
		GoOnline,
		OpenDailyMissions,
		RaidPvE,
		RaidPvP,
		LeadersLounge
	}

	private static ShowMeHowManager instance;
	private static bool applicationIsQuitting = false;

	private Dictionary<ShowMeHow, ShowMeHowBase> guides;
	private ShowMeHowBase current;
	private GameObject target;

	public static ShowMeHowManager Instance
	{
		get
		{
			// Created on first use; after quitting starts no new object is made.
			if (instance == null && !applicationIsQuitting)
			{
				instance = new GameObject("ShowMeHowManager").AddComponent<ShowMeHowManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// The object the next guide is about (a building), set by the row that starts it.
	/// </summary>
	public GameObject Target
	{
		get { return target; }
		set { target = value; }
	}

	private void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		CreateGuides();
	}

	private void OnApplicationQuit()
	{
		applicationIsQuitting = true;
	}

	private void CreateGuides()
	{
		guides = new Dictionary<ShowMeHow, ShowMeHowBase>();
		ShowMeHowBase[] all = new ShowMeHowBase[]
		{
			new ShowMeHowSuggestBuilding(),
			new ShowMeHowShowBuilding(),
			new ShowMeHowFinishNow(),
			new ShowMeHowUpgradeCarpenter(),
			new ShowMeHowUpgradeLeader(),
			new ShowMeHowUpgradeMansion(),
			new ShowMeHowUpgradeUnits(),
			new ShowMeHowTrainUnits(),
			new ShowMeHowBrewConsumables(),
			new ShowMeHowChangeLeader(),
			new ShowMeHowGiveGifts(),
			new ShowMeHowGoOnline(),
			new ShowMeHowOpenDailyMissions(),
			new ShowMeHowRaidPvE(),
			new ShowMeHowRaidPvP(),
			new TutorialSMHLeadersLounge()
		};
		for (int i = 0; i < all.Length; i++)
		{
			guides[all[i].GetShowMeHowType()] = all[i];
		}
	}

	/// <summary>
	/// Starts the guide of the given kind, replacing any running one. NONE stops the running one.
	/// </summary>
	public void Play(ShowMeHow type)
	{
		if (current != null)
		{
			current._shouldAbort = true;
			current = null;
			if (TutorialsManager.Instance)
			{
				TutorialsManager.Instance.ClearHighlights();
			}
		}
		if (guides == null)
		{
			CreateGuides();
		}
		ShowMeHowBase guide;
		if (type == ShowMeHow.NONE || !guides.TryGetValue(type, out guide))
		{
			return;
		}
		guide.PrepareRun();
		current = guide;
	}

	private void Update()
	{
		if (current == null)
		{
			return;
		}
		if (current._shouldAbort)
		{
			current = null;
			return;
		}
		current.Run();
		if (current != null && current._shouldAbort)
		{
			current = null;
		}
	}

	/// <summary>
	/// The guide that helps with a daily mission of the given kind.
	/// </summary>
	public ShowMeHow GetShowMeHowTypeOfMission(BaseDailyMission mission)
	{
		if (mission == null)
		{
			return ShowMeHow.NONE;
		}
		switch (mission.MissionType)
		{
		case DailyMissionManager.DailyMissionTypes.COLLECT_GOLD:
		case DailyMissionManager.DailyMissionTypes.COLLECT_RUM:
		case DailyMissionManager.DailyMissionTypes.UPGRADE_BUILDINGS:
			return ShowMeHow.SuggestBuilding;
		case DailyMissionManager.DailyMissionTypes.TRAIN_UNITS:
			return ShowMeHow.TrainUnits;
		case DailyMissionManager.DailyMissionTypes.UPGRADE_UNITS:
			return ShowMeHow.UpgradeUnits;
		case DailyMissionManager.DailyMissionTypes.RAID_PLAYERS:
		case DailyMissionManager.DailyMissionTypes.DESTROY_BUILDINGS:
			return ShowMeHow.RaidPvP;
		case DailyMissionManager.DailyMissionTypes.RAID_PVE:
			return ShowMeHow.RaidPvE;
		case DailyMissionManager.DailyMissionTypes.DESTROY_BUILDINGS_WITH_LEADER:
			return ShowMeHow.ChangeLeader;
		case DailyMissionManager.DailyMissionTypes.REPAIR_LIGHTHOUSE:
			return ShowMeHow.GoOnline;
		case DailyMissionManager.DailyMissionTypes.BUILD_LEADERS_LOUNGE:
			return ShowMeHow.LeadersLounge;
		case DailyMissionManager.DailyMissionTypes.UPGRADE_MANSION:
			return ShowMeHow.UpgradeMansion;
		case DailyMissionManager.DailyMissionTypes.USE_CONSUMABLES:
			return ShowMeHow.BrewConsumables;
		case DailyMissionManager.DailyMissionTypes.GIVE_GIFTS:
			return ShowMeHow.GiveGifts;
		}
		return ShowMeHow.NONE;
	}

	/// <summary>
	/// Daily missions come under the missions header, everything else under the stronghold.
	/// </summary>
	public ShowMeHowHeader GetHeaderOfInstigator(ShowMeHowInstigator instigator)
	{
		if (instigator == ShowMeHowInstigator.DAILY_MISSIONS)
		{
			return ShowMeHowHeader.MISSIONS;
		}
		return ShowMeHowHeader.STRONGHOLD;
	}

	/// <summary>
	/// Daily missions not revealed yet.
	/// </summary>
	public List<BaseDailyMission> NewDailyMissions
	{
		get { return GetDailyMissions(false, false); }
	}

	/// <summary>
	/// Revealed daily missions still in progress.
	/// </summary>
	public List<BaseDailyMission> ActiveDailyMissions
	{
		get { return GetDailyMissions(true, false); }
	}

	/// <summary>
	/// Revealed daily missions whose goal is met.
	/// </summary>
	public List<BaseDailyMission> CompletedDailyMissions
	{
		get { return GetDailyMissions(true, true); }
	}

	private List<BaseDailyMission> GetDailyMissions(bool visible, bool completed)
	{
		List<BaseDailyMission> result = new List<BaseDailyMission>();
		if (DailyMissionManager.Instance == null || DailyMissionManager.Instance.CurrentDailyMissions == null)
		{
			return result;
		}
		foreach (BaseDailyMission mission in DailyMissionManager.Instance.CurrentDailyMissions)
		{
			if (mission == null || mission.DailyMissionVisible != visible)
			{
				continue;
			}
			// Hidden missions go in one list whatever their progress.
			if (visible && mission.DailyMissionCompleted != completed)
			{
				continue;
			}
			result.Add(mission);
		}
		return result;
	}

	/// <summary>
	/// True when there is something for a free carpenter to build or upgrade.
	/// </summary>
	public bool CarpenterNeeded
	{
		get { return RandomUnbuildBuilding != eBuildingType.NONE || RandomUpgradeableBuilding != null; }
	}

	/// <summary>
	/// True when the carpenter can be upgraded for one more builder.
	/// </summary>
	public bool CanCreateNewCarpenter
	{
		get
		{
			if (BuildingManager.Instance == null)
			{
				return false;
			}
			Building carpenter = Building.GetBuilding(eBuildingType.CARPENTER);
			if (carpenter == null || carpenter.Upgrading)
			{
				return false;
			}
			return carpenter.Level < BuildingManager.Instance.GetBuildingMaxLevel(eBuildingType.CARPENTER) && BuildingManager.Instance.CanBuild(eBuildingType.CARPENTER, carpenter.Level + 1);
		}
	}

	/// <summary>
	/// True while the army has room for more units.
	/// </summary>
	public bool CanTrainUnits
	{
		get
		{
			if (UnitManager.Instance == null || BuildingManager.Instance == null)
			{
				return false;
			}
			int population = UnitManager.Instance.GetCurrentPopulation();
			return population >= 0 && population < BuildingManager.Instance.GetPopulationCap();
		}
	}

	/// <summary>
	/// True when the leader has talent points left to spend.
	/// </summary>
	public bool AnyUnspentTalentPoints
	{
		get
		{
			if (LeaderManager.Instance == null || LeaderManager.Instance.Leader == UnitTypes.NONE)
			{
				return false;
			}
			return LeaderManager.Instance.Leader_Skillpoints - LeaderManager.Instance.GetLeaderUsedSkillpoints() > 0;
		}
	}

	/// <summary>
	/// True when the mad alchemist is neither brewing nor upgrading.
	/// </summary>
	public bool AlchemistNeeded
	{
		get
		{
			if (UnitManager.Instance == null)
			{
				return false;
			}
			return !UnitManager.Instance.IsAnyConsumableBeingBrewed() && !UnitManager.Instance.IsAnyConsumableBeingUpgraded();
		}
	}

	/// <summary>
	/// True when the blacksmith is not upgrading equipment.
	/// </summary>
	public bool BlacksmithNeeded
	{
		get
		{
			if (UnitManager.Instance == null)
			{
				return false;
			}
			return !UnitManager.Instance.IsAnyEquipmentBeingUpgraded();
		}
	}

	/// <summary>
	/// A building type the player can build now (same rules as the HUD's build indicator), picked
	/// at random; NONE when there is none or no carpenter is free.
	/// </summary>
	public eBuildingType RandomUnbuildBuilding
	{
		get
		{
			if (BuildingManager.Instance == null || GameManager.Instance == null || BuildingManager.Instance.GetAvailableCarpenters() <= 0)
			{
				return eBuildingType.NONE;
			}
			List<BuildingBaseData> buildings = BuildingManager.Instance.GetAllBuildings();
			if (buildings == null)
			{
				return eBuildingType.NONE;
			}
			int availableDP = BuildingManager.Instance.GetMaxDefensivePoints() - BuildingManager.Instance.GetUsedDefensivePoints();
			int playerGold = GameManager.Instance.GetTotalGold();
			List<eBuildingType> candidates = new List<eBuildingType>();
			for (int i = 0; i < buildings.Count; i++)
			{
				BuildingBaseData building = buildings[i];
				if (building == null)
				{
					continue;
				}
				if (building.BuildingCategory == eBuildingCategory.FACTION || building.BuildingCategory == eBuildingCategory.DECORATION || building.BuildingCategory == eBuildingCategory.PEARLSHOP)
				{
					continue;
				}
				if (building.BuildingType == eBuildingType.WALL || building.BuildingType == eBuildingType.WALL_CORNER)
				{
					continue;
				}
				if (building.BuildingType == eBuildingType.DECOY_ARCHER_TOWER || building.BuildingType == eBuildingType.DECOY_ANTI_AIR_TOWER || building.BuildingType == eBuildingType.DECOY_CANNON_TOWER || building.BuildingType == eBuildingType.DECOY_VOODOO_TOWER)
				{
					continue;
				}
				if (building.DefensivePoints > availableDP)
				{
					continue;
				}
				if (BuildingManager.Instance.GetPriceForLevel(building.BuildingType, 1) > playerGold)
				{
					continue;
				}
				if (!BuildingManager.Instance.CanBuild(building.BuildingType, 0))
				{
					continue;
				}
				if (!candidates.Contains(building.BuildingType))
				{
					candidates.Add(building.BuildingType);
				}
			}
			if (candidates.Count == 0)
			{
				return eBuildingType.NONE;
			}
			return candidates[Random.Range(0, candidates.Count)];
		}
	}

	/// <summary>
	/// A building that is not upgrading and may be upgraded to its next level, picked at random;
	/// null when there is none or no carpenter is free.
	/// </summary>
	public Building RandomUpgradeableBuilding
	{
		get
		{
			if (BuildingManager.Instance == null || BuildingManager.Instance.GetAvailableCarpenters() <= 0)
			{
				return null;
			}
			List<Building> candidates = new List<Building>();
			foreach (Building building in Building.AllInstances)
			{
				if (building == null || building.Upgrading)
				{
					continue;
				}
				if (BuildingManager.Instance.CanBuild(building.buildingType, building.Level + 1))
				{
					candidates.Add(building);
				}
			}
			if (candidates.Count == 0)
			{
				return null;
			}
			return candidates[Random.Range(0, candidates.Count)];
		}
	}
}
