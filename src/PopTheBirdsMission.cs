/*
 * Mission of type ANGRY_BIRDS that stores no progress itself and asks MissionManager for the stat
 * each time. Its targets are kept per level in missionData, keyed by CurrentLevel. ToJson saves
 * only the id, level, type and completion flag.
 */
using System.Collections.Generic;

/// <summary>
/// Goal on birds popped; progress is the shared BIRDS_POPPED stat.
/// </summary>
public class PopTheBirdsMission : BaseMission
{
	public Dictionary<int, MissionManager.BaseMissionData> missionData;

	public PopTheBirdsMission()
	{
		missionType = MissionManager.MissionTypes.ANGRY_BIRDS;
		missionData = new Dictionary<int, MissionManager.BaseMissionData>();
	}

	protected override MissionManager.BaseMissionData GetCurrentMissionData()
	{
		if (missionData == null)
		{
			return null;
		}
		// A level with no entry gives null rather than throwing.
		if (!missionData.ContainsKey(CurrentLevel))
		{
			return null;
		}
		return missionData[CurrentLevel];
	}

	public override int GetCurrentValue()
	{
		return MissionManager.Instance.GetStat(MissionManager.StatsTypes.BIRDS_POPPED);
	}

	public override JSONObject ToJson()
	{
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField("id", Id);
		jSONObject.AddField("level", CurrentLevel);
		jSONObject.AddField("type", missionType.ToString());
		// The flag is saved as the string "True" or "False", not as a JSON bool.
		jSONObject.AddField("complete", FullyCompleted.ToString());
		return jSONObject;
	}
}
