/*
 * Tracks a social mission that reports progress 1 once a Facebook ID is set and 0 otherwise, looks
 * up per-level data by CurrentLevel, and serializes id, level, type and completion to JSON.
 */
using System.Collections.Generic;

public class BeSocialMission : BaseMission
{

	public Dictionary<int, MissionManager.BaseMissionData> missionData;

	public BeSocialMission()
	{
		missionType = MissionManager.MissionTypes.BE_SOCIAL;
		missionData = new Dictionary<int, MissionManager.BaseMissionData>();
	}

	// Gets the data based on the level number for its own list.
	protected override MissionManager.BaseMissionData GetCurrentMissionData()
	{
		if (missionData == null)
		{ return null; }

		// A level with no entry yields null, as does a null map.
		if (!missionData.ContainsKey(CurrentLevel))
		{ return null; }
		return missionData[CurrentLevel];
	}

	public override int GetCurrentValue()
	{
		return (GameManager.Instance.GetFacebookID() != string.Empty) ? 1 : 0;
	}

	public override JSONObject ToJson()
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("id", Id);
		json.AddField("current_level", CurrentLevel);
		json.AddField("type", missionType.ToString());
		// Written as the bool's string form, "True" or "False", not as a JSON boolean.
		json.AddField("completed", FullyCompleted.ToString());

		return json;
	}
}
