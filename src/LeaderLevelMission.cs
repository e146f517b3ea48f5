/*
 * Level goal for the leader. The per-level targets are kept by level number. Progress is the
 * current leader's experience level, read from LeaderManager. The saved form carries the id, the
 * level, the type and the completion as text.
 */
using System.Collections.Generic;

/// <summary>
/// Goal on the leader's level; progress is read live from LeaderManager (0 without a manager).
/// </summary>
public class LeaderLevelMission : BaseMission
{
	public Dictionary<int, MissionManager.BaseMissionData> missionData;

	public LeaderLevelMission()
	{
		missionType = MissionManager.MissionTypes.LEADER_LEVEL;
		missionData = new Dictionary<int, MissionManager.BaseMissionData>();
	}

	/// <summary>
	/// Null when the dictionary is null or has no entry for the current level.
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
		return LeaderManager.Instance != null ? LeaderManager.Instance.Leader_XPLevel : 0;
	}

	public override JSONObject ToJson()
	{
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField("id", Id);
		jSONObject.AddField("level", CurrentLevel);
		jSONObject.AddField("type", missionType.ToString());
		// The completion flag is stored as the bool's text, True or False.
		jSONObject.AddField("complete", FullyCompleted.ToString());
		return jSONObject;
	}
}
