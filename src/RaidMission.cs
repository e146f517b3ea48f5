/*
 * Raid mission that keeps its settings per level and reads its progress from global raid counters.
 * GetCurrentValue takes the entry for CurrentLevel and reads, from MissionManager, the raided
 * counter that matches that entry's target. ToJson saves id, level, type and completion, but not
 * missionData.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaidMission : BaseMission
{
	/// <summary>
	/// Keyed by level number; GetCurrentMissionData finds nothing for a level that has no entry.
	/// </summary>
	public Dictionary<int, MissionManager.RaidMissionData> missionData;

	public RaidMission()
	{
		missionType = MissionManager.MissionTypes.RAID;
		missionData = new Dictionary<int, MissionManager.RaidMissionData>();
	}

	/// <summary>
	/// Returns null instead of throwing when the dictionary is null or CurrentLevel has no entry.
	/// </summary>
	protected override MissionManager.BaseMissionData GetCurrentMissionData()
	{
		if (missionData == null)
		{
			return null;
		}

		if (!missionData.ContainsKey(CurrentLevel))
		{
			return null;
		}

		return missionData[CurrentLevel];
	}

	public override int GetCurrentValue()
	{
		// A null from a missing level stays null through the cast, and progress is then reported
		// as 0.
		var currentMissionData = (MissionManager.RaidMissionData)GetCurrentMissionData();
		if (currentMissionData == null)
		{
			return 0;
		}

		var raidedstat = 0;
		// A target outside the five listed cases leaves the value at 0.
		if (currentMissionData.target == MissionManager.RaidTarget.EASY_COLONY)
		{
			raidedstat = MissionManager.Instance.GetStat(MissionManager.StatsTypes.EASY_COLONY_RAIDED);
		}
		else if (currentMissionData.target == MissionManager.RaidTarget.MEDIUM_COLONY)
		{
			raidedstat = MissionManager.Instance.GetStat(MissionManager.StatsTypes.MEDIUM_COLONY_RAIDED);
		}
		else if (currentMissionData.target == MissionManager.RaidTarget.HARD_COLONY)
		{
			raidedstat = MissionManager.Instance.GetStat(MissionManager.StatsTypes.HARD_COLONY_RAIDED);
		}
		else if (currentMissionData.target == MissionManager.RaidTarget.EVIL_PIRATE)
		{
			raidedstat = MissionManager.Instance.GetStat(MissionManager.StatsTypes.EVIL_PIRATES_RAIDED);
		}
		else if (currentMissionData.target == MissionManager.RaidTarget.ENEMY_STRONGHOLD)
		{
			raidedstat = MissionManager.Instance.GetStat(MissionManager.StatsTypes.ENEMIES_RAIDED);
		}

		return raidedstat;
	}

	public override JSONObject ToJson()
	{
		var jsonObject = new JSONObject(JSONObject.Type.OBJECT);
		jsonObject.AddField("id", Id);
		jsonObject.AddField("currentLevel", CurrentLevel);
		jsonObject.AddField("missionType", missionType.ToString());
		// Completion is saved as the text True or False, not as a JSON boolean.
		jsonObject.AddField("fullyCompleted", FullyCompleted.ToString());
		return jsonObject;
	}
}
