/*
 * Keeps a defend goal's data per mission level in missionData and picks the entry for
 * CurrentLevel. Progress is read from the mission manager's attacks-defended stat, not counted
 * here, and ToJson writes the id, level, type and completion.
 */
using System.Collections.Generic;

/// <summary>
/// Goal on attacks defended; progress is the shared ATTACKS_DEFENDED stat.
/// </summary>
public class DefendMission : BaseMission
{
	public Dictionary<int, MissionManager.BaseMissionData> missionData;

	public DefendMission()
	{
		missionType = MissionManager.MissionTypes.DEFEND;
		missionData = new Dictionary<int, MissionManager.BaseMissionData>();
	}

	protected override MissionManager.BaseMissionData GetCurrentMissionData()
	{
		if (missionData == null)
		{
			return null;
		}
		// A level without an entry gives null, as does a null dictionary.
		if (!missionData.ContainsKey(CurrentLevel))
		{
			return null;
		}
		return missionData[CurrentLevel];
	}

	public override int GetCurrentValue()
	{
		return MissionManager.Instance.GetStat(MissionManager.StatsTypes.ATTACKS_DEFENDED);
	}

	public override JSONObject ToJson()
	{
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField("id", Id);
		jSONObject.AddField("level", CurrentLevel);
		jSONObject.AddField("type", missionType.ToString());
		jSONObject.AddField("complete", FullyCompleted.ToString());
		return jSONObject;
	}
}
