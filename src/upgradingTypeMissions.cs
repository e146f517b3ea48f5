/*
 * Missions that track building upgrades by reading current levels from BuildingManager. The daily
 * mission is offered only while the mansion is at level 1 and completes once the mansion is above
 * level 1. UpgradeMission compares a building's level with the upgradeLevel stored for the
 * mission's CurrentLevel, and serialises its state to JSON with short keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeMansionDailyMission : BaseDailyMission
{
	public override bool DailyMissionCompleted
	{
		// Reading this property also sets _progress to 1 once the mission is complete, so a check
		// doubles as a progress update.
		get
		{
			if (BuildingManager.Instance.GetBuildingLevel(eBuildingType.MANSION) > 1)
			{
				_progress = 1;
			}
			return BuildingManager.Instance.GetBuildingLevel(eBuildingType.MANSION) > 1;
		}
	}

	public override bool DailyMissionAvailable()
	{
		return BuildingManager.Instance.GetBuildingLevel(eBuildingType.MANSION) == 1;
	}

	public override void CheckProgress()
	{
		if (BuildingManager.Instance.GetBuildingLevel(eBuildingType.MANSION) > 1)
		{
			_progress = 1;
		}
		else
		{
			_progress = 0;
		}
	}
}
public class UpgradeMission : BaseMission
{
	public  Dictionary<int, MissionManager.UpgradeMissionData> missionData;

	public  eBuildingType building;

	public UpgradeMission()
	{
		missionType = MissionManager.MissionTypes.UPGRADE;
		missionData = new Dictionary<int, MissionManager.UpgradeMissionData>();
	}

	protected override MissionManager.BaseMissionData GetCurrentMissionData()
	{
		if (missionData == null)
		{
			return null;
		}
		// A missing entry for CurrentLevel returns null, which GetTargetValue turns into a target
		// of 0.
		if (!missionData.ContainsKey(CurrentLevel))
		{
			return null;
		}
		return missionData[CurrentLevel];
	}

	public override int GetCurrentValue()
	{
		return BuildingManager.Instance.GetBuildingLevel(building);
	}

	/// <summary>
	/// Example: with data {2: upgradeLevel 4}, CurrentLevel 2 and the building at level 3, the
	/// current value is 3 and the target is 4.
	/// </summary>
	public override int GetTargetValue()
	{
		MissionManager.UpgradeMissionData upgradeMissionData = (MissionManager.UpgradeMissionData)GetCurrentMissionData();
		if (upgradeMissionData == null)
		{
			return 0;
		}
		return upgradeMissionData.upgradeLevel;
	}

	public override JSONObject ToJson()
	{
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField("ID", Id);
		jSONObject.AddField("CL", CurrentLevel);
		jSONObject.AddField("TY", missionType.ToString());
		jSONObject.AddField("UPT", building.ToString());
		jSONObject.AddField("FC", FullyCompleted.ToString());
		return jSONObject;
	}
}
