/*
 * Tracks a mission whose progress is the PLAYERS_VISITED stat, with per-level data looked up by
 * CurrentLevel and a JSON form for saving.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisitMission : BaseMission
{

    public Dictionary<int, MissionManager.BaseMissionData> missionData;

    public VisitMission()
    {
		missionType = MissionManager.MissionTypes.VISIT;
        missionData = new Dictionary<int, MissionManager.BaseMissionData>();
    }

    /// <summary>
    /// Returns null when no data is stored for the current level, so callers must handle a level
    /// beyond the dictionary.
    /// </summary>
    protected override MissionManager.BaseMissionData GetCurrentMissionData()
    {
        if (missionData == null) return null;
        if (!missionData.ContainsKey(CurrentLevel)) return null;
        return missionData[CurrentLevel];
    }

    public override int GetCurrentValue()
    {
        return MissionManager.Instance.GetStat(MissionManager.StatsTypes.PLAYERS_VISITED);
    }

	#region data conversion part

	public override JSONObject ToJson()
	{
		JSONObject jsonData = new JSONObject(JSONObject.Type.OBJECT);
		jsonData.AddField("id", Id);
		jsonData.AddField ("currentLevel", CurrentLevel);
		jsonData.AddField ("missionType", missionType.ToString());
		// Stored as the text of the bool, "True" or "False", not as a JSON boolean.
		jsonData.AddField ("fullyCompleted", FullyCompleted.ToString());

		return jsonData;
	}

	#endregion
}
