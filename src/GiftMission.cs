/*
 * Gift mission whose progress is the GIFTS_GIVEN stat and whose per-level data sits in a
 * dictionary keyed by level. A level with no entry yields null data. ToJson saves the id, level,
 * type and completion flag, with the flag stored as text.
 */
using System;
using System.Collections.Generic;

public class GiftMission : BaseMission
{
	public Dictionary<int, MissionManager.BaseMissionData> missionData;

	public GiftMission() : base()
	{
		missionType = MissionManager.MissionTypes.GIFT;
		
		missionData = new Dictionary<int, MissionManager.BaseMissionData>();
	}

	protected override MissionManager.BaseMissionData GetCurrentMissionData()
	{
		if (missionData == null)
			return null;
		
		if (!missionData.ContainsKey(CurrentLevel))
			return null;
		
		return missionData[CurrentLevel];
	}

	public override int GetCurrentValue()
	{
		return MissionManager.Instance.GetStat(MissionManager.StatsTypes.GIFTS_GIVEN);
	}

	public override JSONObject ToJson()
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("id", Id);
		json.AddField("level", CurrentLevel);
		json.AddField("type", missionType.ToString());
		json.AddField("final", FullyCompleted.ToString());
		return json;
	}

}
