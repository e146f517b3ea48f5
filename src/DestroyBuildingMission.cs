/*
 * Mission whose progress is the global towers-destroyed stat. Per-level data is looked up by
 * CurrentLevel, and a missing table or entry yields null.
 */
using System.Collections.Generic;

public class DestroyBuildingMission : BaseMission
{
	public Dictionary<int, MissionManager.BaseMissionData> missionData;

	public DestroyBuildingMission()
	{
		missionType = MissionManager.MissionTypes.DESTROY_BUILDING;
		missionData = new Dictionary<int, MissionManager.BaseMissionData>();
	}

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

	/// <summary>
	/// Progress is read from the shared stat rather than counted by this object.
	/// </summary>
	public override int GetCurrentValue()
	{
		return MissionManager.Instance.GetStat(MissionManager.StatsTypes.TOWERS_DESTROYED);
	}

	public override JSONObject ToJson()
	{
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField("id", Id);
		jSONObject.AddField("currentLevel", CurrentLevel);
		jSONObject.AddField("missionType", missionType.ToString());
		// The completion flag is stored as the bool's text, not as a JSON boolean.
		jSONObject.AddField("fullyCompleted", FullyCompleted.ToString());
		return jSONObject;
	}
}
