/*
 * Keeps a defensive-points goal's data per mission level in missionData and picks the entry for
 * CurrentLevel. Progress is the current maximum of defensive points from BuildingManager, and
 * ToJson writes the id, level, type and completion.
 */
using System.Collections.Generic;

/// <summary>
/// Goal on the stronghold's defensive points; progress is the current maximum from BuildingManager.
/// </summary>
public class DefensivePointsMission : BaseMission
{
	public Dictionary<int, MissionManager.BaseMissionData> missionData;

	public DefensivePointsMission()
	{
		missionType = MissionManager.MissionTypes.DEFENSIVE_POINTS;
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

	public override int GetCurrentValue()
	{
		// Before the building manager exists, progress reads as 0 instead of failing.
		return BuildingManager.Instance != null ? BuildingManager.Instance.GetMaxDefensivePoints() : 0;
	}

	public override JSONObject ToJson()
	{
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField("id", Id);
		jSONObject.AddField("level", CurrentLevel);
		jSONObject.AddField("type", missionType.ToString());
		// The completion flag is written in its string form.
		jSONObject.AddField("complete", FullyCompleted.ToString());
		return jSONObject;
	}
}
