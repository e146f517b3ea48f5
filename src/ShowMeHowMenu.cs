/*
 * Builds a list of rows that suggest actions or show progress: idle and busy training buildings,
 * carpenter upgrades, alchemist and blacksmith work, raid camps, talents and daily missions,
 * grouped under headers. Start runs Load once and again each time
 * DailyMissionManager.onMissionLoaded fires. Load hides all pooled rows, resets the shared
 * _currentItem cursor, then calls the section loaders in a fixed order. Each loader emits rows
 * through AddMenuItem, which inserts a header row the first time that header appears and then
 * fills the next pooled row or instantiates the prefab. The UITable is repositioned last.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ShowMeHowMenu : MonoBehaviour
{
	public UITable itemTable;
	public GameObject _showMeHowItem;
	
	/// <summary>
	/// Headers already emitted during the current Load pass. Load clears it, so each header row is
	/// inserted once per rebuild, just before the first item that maps to it.
	/// </summary>
	private List<ShowMeHowHeader> _loadedHeaders = new List<ShowMeHowHeader>();
	
	/// <summary>
	/// Pool of row GameObjects shared by headers and items and reused across Load calls. It grows
	/// when a pass needs more rows than it holds and never shrinks; rows beyond the cursor stay
	/// hidden.
	/// </summary>
	public List<GameObject> itemList = new List<GameObject>();
		
	/// <summary>
	/// Index of the last row filled in this pass. At -1, the first increment in AddMenuItem or
	/// AddMenuHeader lands on slot 0.
	/// </summary>
	public int _currentItem = -1;
	
	void Start()
	{
		Load();
		
		DailyMissionManager.onMissionLoaded += new Action(Load);
	}
	
	void OnDestroy()
	{
		// Removes the handler added in Start, because two delegates with the same target and
		// method compare equal.
		DailyMissionManager.onMissionLoaded -= new Action(Load);
	}
	
	public void Load()
	{
		// Without the manager nothing is rebuilt, and the rows from the previous pass stay as they
		// were.
		if(ShowMeHowManager.Instance == null)
			return;
		
		_loadedHeaders.Clear();
		
		_currentItem = -1;
		
		// Hides every pooled row first, so rows left over from a longer previous list stay hidden.
		// Only the rows that get refilled are reactivated.
		for(int i = 0; i < itemList.Count; ++i)
		{
			itemList[i].SetActive(false);
		}
		
		// The order of these calls sets the order of sections and headers in the list.
		Load_Carpenter();
        Load_LeaderTalents();
        Load_Barracks();        
        Load_ShootingRange();   
        Load_Outpost(); 
        Load_Alchemist();
		Load_Blacksmith();
        Load_ForestRaids();
        Load_DailyMissions();
		
		if(itemTable)
			itemTable.Reposition();
	}
	
	private void Load_Carpenter()
	{
		// Carpenter level minus the number of buildings currently upgrading. For example, level 3
		// with one upgrade running gives 2, which picks the menus_207 text and shows "2" on the
		// indicator.
		int carpenterBuildingCanBeConstructed = BuildingManager.Instance.GetCarpenterLevel() - Building.AllInstances.Where(w => w.Upgrading == true).ToList().Count;	
		
		// At exactly zero the new-carpenter row is offered instead of the count row. Any other
		// value goes on to the CarpenterNeeded check.
		if(carpenterBuildingCanBeConstructed == 0)
		{
			CreateNewCarpenter();
		}
		else if(ShowMeHowManager.Instance.CarpenterNeeded == true)
		{
            string upgradeString = LocalizeStrings.menus_49;

            if (carpenterBuildingCanBeConstructed > 1)
                upgradeString = LocalizeStrings.menus_207;

			var carpenterItem = AddMenuItem(
				Language.Get(upgradeString, LocalizeStrings.menus_54).Replace(LocalizeStrings.menus_55, carpenterBuildingCanBeConstructed.ToString()),
				ShowMeHowInstigator.CARPENTER,
				ShowMeHowType.SUGGEST,
				ShowMeHowManager.ShowMeHow.SuggestBuilding
			);
			carpenterItem.SetIndicator(carpenterBuildingCanBeConstructed.ToString());
		}
		
		// Independently of the branch above, adds one FINISH_NOW row per upgrading building, with
		// progress running from ConstructionStarted to ConstructionReady.
		foreach(Building upgradingBuilding in Building.AllInstances.Where(w => w.Upgrading == true))
		{
			var upgradingBuildingItem = AddMenuItem(
				Language.Get(LocalizeStrings.menus_48, LocalizeStrings.menus_54).Replace(LocalizeStrings.menus_55, Language.Get(upgradingBuilding.buildingType.ToString(), LocalizeStrings.menus_56)),
				ShowMeHowInstigator.CARPENTER,
				ShowMeHowType.FINISH_NOW,
				ShowMeHowManager.ShowMeHow.FinishNow
			);
			upgradingBuildingItem.SetProgress(upgradingBuilding.ConstructionStarted, upgradingBuilding.ConstructionReady, true);
			upgradingBuildingItem._objectRef = upgradingBuilding.gameObject;
		}
	}

    private void CreateNewCarpenter()
    {
		// Adds nothing unless the manager allows a new carpenter.
		if (ShowMeHowManager.Instance.CanCreateNewCarpenter == false)
			return;

        AddMenuItem(
            Language.Get(LocalizeStrings.menus_127, LocalizeStrings.menus_54),
            ShowMeHowInstigator.NEW_CARPENTER,
            ShowMeHowType.SHOW,
            ShowMeHowManager.ShowMeHow.UpgradeCarpenter
        );
    }
	
	private void Load_LeaderTalents()
	{
		// The leader row appears only while talent points are unspent.
		if (ShowMeHowManager.Instance.AnyUnspentTalentPoints == false)
			return;

		AddMenuItem(
			Language.Get(LocalizeStrings.menus_107, LocalizeStrings.menus_54),
			ShowMeHowInstigator.LEADER,
			ShowMeHowType.SHOW,
			ShowMeHowManager.ShowMeHow.UpgradeLeader
		);
	}
	
	private void Load_Outpost()
	{
		if (BuildingManager.Instance.isBuildingConstructed(eBuildingType.OUTPOST) == false)
			return;
		
		// Buildings that are mid-upgrade are left out entirely. Of the rest, those with Data and
		// no training in progress count as having free slots.
		List<Building> buildings = Building.AllInstances.Where(w => w.buildingType == eBuildingType.OUTPOST && w.Upgrading == false).ToList();
		List<Building> haveSlots = buildings.Where(w => w.HasData && w.Data.IsTraining() == false).ToList();
		
		ShowMeHowItem firstItem = null;
		
		// One summary row counts the idle buildings and points at the first of them.
		if(haveSlots.Count > 0 && ShowMeHowManager.Instance.CanTrainUnits == true)
		{			
			firstItem = AddMenuItem(
				BuildBarrackText(eBuildingType.OUTPOST, haveSlots.Count),
				ShowMeHowInstigator.OUTPOST,
				ShowMeHowType.SHOW,
				ShowMeHowManager.ShowMeHow.ShowBuilding
			);
			
			firstItem.SetIndicator(haveSlots.Count.ToString());
			firstItem._objectRef = haveSlots[0].gameObject;
		}
		
		// After that comes one FINISH_NOW row per building that is training. firstItem is
		// reassigned for every row, despite its name.
		foreach(Building building in buildings)
		{
			if(building.HasData == false)
				continue;
			
			if(building.Data.IsTraining() == false)
				continue;
			
			firstItem = AddMenuItem(
				Language.Get(LocalizeStrings.menus_57, LocalizeStrings.menus_54).Replace(LocalizeStrings.menus_55, building.Data.GetUnitQueueCount().ToString()),
				ShowMeHowInstigator.OUTPOST,
				ShowMeHowType.FINISH_NOW,
				ShowMeHowManager.ShowMeHow.FinishNow
			);
			
			// The end time is server time plus the queue time left, and the start is the end time
			// minus the total queue time. With a 10-minute queue and 4 minutes left, the start
			// lands 6 minutes ago.
			DateTime endTime = NetworkManager.GetServerTime() + building.Data.GetTotalQueueTimeLeft(false);
			firstItem.SetProgress(endTime - building.Data.GetTotalQueueTime(), endTime, false);
			firstItem._objectRef = building.gameObject;
		}
	}
	
	private void Load_ShootingRange()
	{
		if (BuildingManager.Instance.isBuildingConstructed(eBuildingType.SHOOTING_RANGE) == false)
			return;
		
		// Same flow as Load_Outpost, applied to shooting ranges with their own instigator.
		List<Building> buildings = Building.AllInstances.Where(w => w.buildingType == eBuildingType.SHOOTING_RANGE && w.Upgrading == false).ToList();
		List<Building> haveSlots = buildings.Where(w => w.HasData && w.Data.IsTraining() == false).ToList();
		
		ShowMeHowItem firstItem = null;
		
		if(haveSlots.Count > 0 && ShowMeHowManager.Instance.CanTrainUnits == true)
		{			
			firstItem = AddMenuItem(
				BuildBarrackText(eBuildingType.SHOOTING_RANGE, haveSlots.Count),
				ShowMeHowInstigator.SHOOTING_RANGE,
				ShowMeHowType.SHOW,
				ShowMeHowManager.ShowMeHow.ShowBuilding
			);
			
			firstItem.SetIndicator(haveSlots.Count.ToString());
			firstItem._objectRef = haveSlots[0].gameObject;
		}
		
		foreach(Building building in buildings)
		{
			if(building.HasData == false)
				continue;
			
			if(building.Data.IsTraining() == false)
				continue;
			
			firstItem = AddMenuItem(
				Language.Get(LocalizeStrings.menus_57, LocalizeStrings.menus_54).Replace(LocalizeStrings.menus_55, building.Data.GetUnitQueueCount().ToString()),
				ShowMeHowInstigator.SHOOTING_RANGE,
				ShowMeHowType.FINISH_NOW,
				ShowMeHowManager.ShowMeHow.FinishNow
			);
			
			DateTime endTime = NetworkManager.GetServerTime() + building.Data.GetTotalQueueTimeLeft(false);
			firstItem.SetProgress(endTime - building.Data.GetTotalQueueTime(), endTime, false);
			firstItem._objectRef = building.gameObject;
		}
	}
	
	private void Load_Barracks()
	{
		if(BuildingManager.Instance.isBuildingConstructed(eBuildingType.BASIC_BARRACKS) == false)
			return;
		
		// Same flow as Load_Outpost, applied to basic barracks with their own instigator.
		List<Building> buildings = Building.AllInstances.Where(w => w.buildingType == eBuildingType.BASIC_BARRACKS && w.Upgrading == false).ToList();
		List<Building> haveSlots = buildings.Where(w => w.HasData && w.Data.IsTraining() == false).ToList();
		
		ShowMeHowItem firstItem = null;
		
		if(haveSlots.Count > 0 && ShowMeHowManager.Instance.CanTrainUnits == true)
		{			
			firstItem = AddMenuItem(
				BuildBarrackText(eBuildingType.BASIC_BARRACKS, haveSlots.Count),
				ShowMeHowInstigator.BARRACKS,
				ShowMeHowType.SHOW,
				ShowMeHowManager.ShowMeHow.ShowBuilding
			);
			
			firstItem.SetIndicator(haveSlots.Count.ToString());
			firstItem._objectRef = haveSlots[0].gameObject;
		}
		
		foreach(Building building in buildings)
		{
			if(building.HasData == false)
				continue;
			
			if(building.Data.IsTraining() == false)
				continue;
			
			firstItem = AddMenuItem(
				Language.Get(LocalizeStrings.menus_57, LocalizeStrings.menus_54).Replace(LocalizeStrings.menus_55, building.Data.GetUnitQueueCount().ToString()),
				ShowMeHowInstigator.BARRACKS,
				ShowMeHowType.FINISH_NOW,
				ShowMeHowManager.ShowMeHow.FinishNow
			);
			
			DateTime endTime = NetworkManager.GetServerTime() + building.Data.GetTotalQueueTimeLeft(false);

			firstItem.SetProgress(endTime - building.Data.GetTotalQueueTime(), endTime, false);
			firstItem._objectRef = building.gameObject;
		}
	}
	
	private void Load_Alchemist()
	{
		if(BuildingManager.Instance.isBuildingConstructed(eBuildingType.MAD_ALCHEMIST) == false)
			return;
	
		// Takes the first alchemist that is not upgrading. If every alchemist is upgrading, the
		// result is null and the method returns without adding a row.
		Building madAlchemist = Building.AllInstances.Where(w => w.buildingType == eBuildingType.MAD_ALCHEMIST && w.Upgrading == false).FirstOrDefault();
		UnitManager um = UnitManager.Instance;
		ShowMeHowItem showMeHowItem = null;
			
		if (madAlchemist == null)
			return;


		// Adds at most one row. Brewing takes priority over a consumable upgrade, and the
		// suggestion row is shown only when neither is in progress.
		if(um.IsAnyConsumableBeingBrewed() || um.IsAnyConsumableBeingUpgraded())
		{	
			if(um.IsAnyConsumableBeingBrewed())
			{
				PowerupType brewingType = um.GetBeingBrewedType();
				showMeHowItem = AddMenuItem(
					Language.Get(LocalizeStrings.menus_65, LocalizeStrings.menus_54).Replace(LocalizeStrings.menus_55, um.BrewingCount(brewingType).ToString()).Replace(LocalizeStrings.menus_66, um.GetCurrentLevel(brewingType).ToString()),
					ShowMeHowInstigator.MAD_ALCHEMIST,
					ShowMeHowType.FINISH_NOW,
					ShowMeHowManager.ShowMeHow.FinishNow
				);
				
				DateTime endTime = NetworkManager.GetServerTime() + um.GetBrewQueueTimeLeft();
				
				// The progress start is the end time moved back by the total brew duration in
				// seconds.
				showMeHowItem.SetProgress(endTime.AddSeconds(-um.TotalBrewInSeconds), endTime, false);
			}
			else // Upgrading
			{
				showMeHowItem = AddMenuItem(
					Language.Get(LocalizeStrings.menus_64, LocalizeStrings.menus_73),
					ShowMeHowInstigator.MAD_ALCHEMIST,
					ShowMeHowType.FINISH_NOW,
					ShowMeHowManager.ShowMeHow.FinishNow
				);
				
				DateTime endTime = NetworkManager.GetServerTime() + um.GetConsumableUpgradeTimeLeft();
				// Here the duration is in minutes, taken for the type that GetBeingBrewedType
				// returns.
				showMeHowItem.SetProgress(endTime.AddMinutes(-um.GetUpgradeTimeInMinsToNextLevel(um.GetBeingBrewedType())), endTime, false);
			}
		}
		
		else if (ShowMeHowManager.Instance.AlchemistNeeded)
		{	
			showMeHowItem = AddMenuItem(
				BuildBarrackText(eBuildingType.MAD_ALCHEMIST, 1),
				ShowMeHowInstigator.MAD_ALCHEMIST,
				ShowMeHowType.SHOW,
				ShowMeHowManager.ShowMeHow.ShowBuilding
			);
		}
		
		// Whichever row was added points at the alchemist chosen above.
		if(showMeHowItem != null)
			showMeHowItem._objectRef = madAlchemist.gameObject;
	}
	
	private void Load_Blacksmith()
	{
		if(BuildingManager.Instance.isBuildingConstructed(eBuildingType.BLACKSMITH) == false)
			return;
	
		// As with the alchemist, only a blacksmith that is not upgrading counts. Equipment upgrade
		// progress takes priority over the suggestion row.
		Building blacksmith = Building.AllInstances.Where(w => w.buildingType == eBuildingType.BLACKSMITH && w.Upgrading == false).FirstOrDefault();
		ShowMeHowItem showMeHowItem = null;
			
		if (blacksmith == null)
			return;

		if(UnitManager.Instance.IsAnyEquipmentBeingUpgraded())
		{	
            showMeHowItem = AddMenuItem(
                Language.Get(LocalizeStrings.menus_64, LocalizeStrings.menus_73),
                ShowMeHowInstigator.BLACKSMITH,
                ShowMeHowType.FINISH_NOW,
                ShowMeHowManager.ShowMeHow.FinishNow
            );

			DateTime endTime = NetworkManager.GetServerTime() + UnitManager.Instance.GetEquipmentUpgradeTimeLeft();
            // The progress start is the end time moved back by the full equipment upgrade duration
            // in seconds.
            showMeHowItem.SetProgress(endTime.AddSeconds(-UnitManager.Instance.GetEquipmentUpgradeTimeInSeconds()), endTime, false);
		}
		
		else if (ShowMeHowManager.Instance.BlacksmithNeeded)
		{	
			showMeHowItem = AddMenuItem(
				BuildBarrackText(eBuildingType.BLACKSMITH, 1),
				ShowMeHowInstigator.BLACKSMITH,
				ShowMeHowType.SHOW,
				ShowMeHowManager.ShowMeHow.ShowBuilding
			);
		}
		
		if(showMeHowItem != null)
			showMeHowItem._objectRef = blacksmith.gameObject;
	}
	
	/// <summary>
	/// Picks the singular key for a count of 1 and the plural key above 1. It then puts the count
	/// in place of the menus_55 token and the localized building-type name in place of menus_60.
	/// The alchemist and blacksmith callers always pass 1.
	/// </summary>
	private string BuildBarrackText(eBuildingType buildType, int barrackCount)
	{
		string stringValue = LocalizeStrings.menus_58;
		
		if(barrackCount > 1)
			stringValue = LocalizeStrings.menus_59;
		
		return Language.Get(stringValue, LocalizeStrings.menus_54).Replace(LocalizeStrings.menus_55, barrackCount.ToString()).Replace(LocalizeStrings.menus_60, Language.Get(buildType.ToString(), LocalizeStrings.menus_56));
	}
	
	private void Load_DailyMissions()
	{
		// Adds up to three rows, one for each non-empty list: new, active and completed missions.
		// All of them open daily missions, and only the completed row uses the COLLECT type.
		string message = string.Empty;
		
		if(ShowMeHowManager.Instance.NewDailyMissions.Count > 0)
		{
			message = Language.Get(LocalizeStrings.menus_61, LocalizeStrings.menus_54).Replace(LocalizeStrings.menus_55, ShowMeHowManager.Instance.NewDailyMissions.Count.ToString());				
			AddMenuItem(message, ShowMeHowInstigator.DAILY_MISSIONS, ShowMeHowType.SHOW, ShowMeHowManager.ShowMeHow.OpenDailyMissions);
		}
		
		if(ShowMeHowManager.Instance.ActiveDailyMissions.Count > 0)
		{
			message = Language.Get(LocalizeStrings.menus_62, LocalizeStrings.menus_54).Replace(LocalizeStrings.menus_55, ShowMeHowManager.Instance.ActiveDailyMissions.Count.ToString());
			AddMenuItem(message, ShowMeHowInstigator.DAILY_MISSIONS, ShowMeHowType.SHOW, ShowMeHowManager.ShowMeHow.OpenDailyMissions);
		}
		
		if(ShowMeHowManager.Instance.CompletedDailyMissions.Count > 0)
		{
			message = Language.Get(LocalizeStrings.menus_63, LocalizeStrings.menus_54).Replace(LocalizeStrings.menus_55, ShowMeHowManager.Instance.CompletedDailyMissions.Count.ToString());
			AddMenuItem(message, ShowMeHowInstigator.DAILY_MISSIONS, ShowMeHowType.COLLECT, ShowMeHowManager.ShowMeHow.OpenDailyMissions);
		}
	}
	
	private void Load_ForestRaids()
	{
		// Skips the section when the building or mission managers are missing, no raid camp is
		// built, or the mission list is null.
		if (!BuildingManager.Instance || !BuildingManager.Instance.isBuildingConstructed(eBuildingType.RAID_CAMP) || !MissionManager.Instance || MissionManager.Instance.RaidCampMissions == null)
			return;
		
		// Finds the lowest LevelRequirement among all raid missions. If the list is empty it stays
		// at int.MaxValue, so no camp qualifies below.
		int levelRequirement = int.MaxValue;
		
		foreach (MissionManager.RaidCampMission raid in MissionManager.Instance.RaidCampMissions)
		{
			if (levelRequirement > raid.LevelRequirement)
				levelRequirement = raid.LevelRequirement;
		}
		
		// Keeps the raid camps with Data whose level meets the lowest raid requirement.
		List<Building> existingRaidCamps = Building.AllInstances.Where(w => w.buildingType == eBuildingType.RAID_CAMP && w.HasData && w.Data.Level >= levelRequirement).ToList();
		
		// Qualifying camps with no active raid mission count as ready for assignment.
		List<Building> raidCampReadyForAssignment = existingRaidCamps.Where(w => w.HasData && w.Data.ActiveRaidMission == null).ToList();
		
		ShowMeHowItem firstItem = null;
		
		if(raidCampReadyForAssignment.Count > 0)
		{
			string message = Language.Get(LocalizeStrings.menus_65, LocalizeStrings.menus_54).Replace(LocalizeStrings.menus_55, raidCampReadyForAssignment.Count.ToString());				
			// Raid camp rows are grouped under the COIN_SMITH instigator's header.
			firstItem = AddMenuItem(message, ShowMeHowInstigator.COIN_SMITH, ShowMeHowType.SHOW, ShowMeHowManager.ShowMeHow.ShowBuilding);
			
			firstItem.SetIndicator(raidCampReadyForAssignment.Count.ToString());
			firstItem._objectRef = raidCampReadyForAssignment[0].gameObject;
		}
		
		foreach(Building raidCamp in existingRaidCamps)
		{
			if(raidCamp.HasData == false)
				continue;
			
			if(raidCamp.Data.ActiveRaidMission == null)
				continue;
			
			// Adds one row per camp with an active raid, titled with the localized mission name.
			firstItem = AddMenuItem(Language.Get(raidCamp.Data.ActiveRaidMission.data.Name, LocalizeStrings.menus_53), ShowMeHowInstigator.COIN_SMITH, ShowMeHowType.SHOW, ShowMeHowManager.ShowMeHow.ShowBuilding);
			
			DateTime endTime = NetworkManager.GetServerTime() + raidCamp.Data.GetRaidTimeLeft();
			// The progress start is the end time minus the total raid time for the mission's
			// Duration.
			firstItem.SetProgress(endTime - raidCamp.Data.GetRaidTimeTotal(raidCamp.Data.ActiveRaidMission.data.Duration) , endTime, false);
			firstItem._objectRef = raidCamp.gameObject;
		}
	}
	
	/// <summary>
	/// Emits the header first if needed, then advances the cursor and reuses the pooled row at that
	/// index when it holds a ShowMeHowItem. Otherwise it instantiates the prefab and appends the
	/// new row to itemList.
	/// </summary>
	private ShowMeHowItem AddMenuItem(string title, ShowMeHowInstigator instigator, ShowMeHowType type, ShowMeHowManager.ShowMeHow behaviour)
	{
		var header = ShowMeHowManager.Instance.GetHeaderOfInstigator(instigator);
		
		if(!_loadedHeaders.Contains(header))
		{
			// The header is recorded before AddMenuHeader runs, so a Count of 1 inside that method
			// marks the first header of this pass.
			_loadedHeaders.Add(header);
			AddMenuHeader(header);
		}
		
		_currentItem++;
		
		GameObject shmhi = null;
		ShowMeHowItem shmhiItem = null;
		
		if(_currentItem < itemList.Count)
		{
			shmhi = itemList[_currentItem];

			if(shmhi)
			{
				shmhiItem = shmhi.GetComponent<ShowMeHowItem>();
				if(shmhiItem)
				{
					shmhiItem.Init(title, instigator, type, behaviour);
					shmhi.SetActive(true);
					return shmhiItem;
				}
			}
		}
		
		if(_showMeHowItem)
		{
			shmhi = Instantiate(_showMeHowItem) as GameObject;
			if(shmhi)
			{
				shmhiItem = shmhi.GetComponent<ShowMeHowItem>();
				if(shmhiItem)
				{
					// Setting parent keeps the world transform, so the local scale is reset to one
					// after reparenting under the table.
					shmhiItem.transform.parent = itemTable.transform;
					shmhiItem.transform.localScale = Vector3.one;
					shmhiItem.Init(title, instigator, type, behaviour);
					shmhi.SetActive(true);
					itemList.Add(shmhiItem.gameObject);
					return shmhiItem;
				}
			}
		}
		
		// When no row can be produced, returns a detached instance, so callers' SetIndicator,
		// SetProgress and _objectRef calls still have a non-null receiver.
		return new ShowMeHowItem();
	}
	
	/// <summary>
	/// Uses the same slot logic as AddMenuItem but initializes the row as a header. The flag is
	/// true only for the first header emitted in this pass.
	/// </summary>
	private void AddMenuHeader(ShowMeHowHeader header)
	{
		_currentItem++;
		
		GameObject shmhi = null;
		ShowMeHowItem shmhiItem = null;
		
		if(_currentItem < itemList.Count)
		{
			shmhi = itemList[_currentItem];

			if(shmhi)
			{
				shmhiItem = shmhi.GetComponent<ShowMeHowItem>();
				if(shmhiItem)
				{
					shmhiItem.Init(header, _loadedHeaders.Count == 1);
					shmhi.SetActive(true);
					return;
				}
			}
		}
		
		if(_showMeHowItem)
		{
			shmhi = Instantiate(_showMeHowItem) as GameObject;
			if(shmhi)
			{
				shmhiItem = shmhi.GetComponent<ShowMeHowItem>();
				if(shmhiItem)
				{
					shmhiItem.transform.parent = itemTable.transform;
					shmhiItem.transform.localScale = Vector3.one;
					shmhiItem.Init(header, _loadedHeaders.Count == 1);
					shmhi.SetActive(true);
					itemList.Add(shmhiItem.gameObject);
				}
			}
		}
	}
}
