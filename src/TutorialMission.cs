/*
 * Mission of type TUTORIAL whose progress is the TUTORIAL_COMPLETED stat and whose per-level data
 * is looked up by CurrentLevel. ToJson writes its id, level, type and completion flag.
 */
using System;
using System.Collections.Generic;

public class TutorialMission : BaseMission
{
	public Dictionary<int, MissionManager.BaseMissionData > missionData;
	
	public TutorialMission() : base()
	{
		missionType = MissionManager.MissionTypes.TUTORIAL;
		missionData = new Dictionary<int, MissionManager.BaseMissionData>();
	}
	
	protected override MissionManager.BaseMissionData GetCurrentMissionData()
	{
		if(missionData == null)
			return null;
		
		// A level with no entry yields null rather than throwing, and so does a null dictionary.
		if(!missionData.ContainsKey(CurrentLevel))
			return null;
		
		return missionData[CurrentLevel];
	}
	
	public override int GetCurrentValue()
	{
		return MissionManager.Instance.GetStat(MissionManager.StatsTypes.TUTORIAL_COMPLETED);
	}
	
	public override JSONObject ToJson()
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("id", Id);
		json.AddField("current_level", CurrentLevel);
		json.AddField("type", missionType.ToString());
		json.AddField("fully_complete", FullyCompleted.ToString());
		return json;
	}
}
