using System.Collections.Generic;

/// <summary>
/// Collect mission whose progress is the global gold or rum collected stat, chosen by collectType.
/// </summary>
public class CollectMission : BaseMission
{
	/// <summary>
	/// We need to differentiate each mission type...
	/// </summary>
	public MissionManager.CollectType collectType;	
	
	/// <summary>
	/// The mission data.
	/// </summary>
	public Dictionary<int, MissionManager.BaseMissionData> missionData;

	/// <summary>
	/// Initializes a new instance of the <see cref="CollectMission"/> class.
	/// </summary>
	public CollectMission()
	{
		missionType = MissionManager.MissionTypes.COLLECT;
		missionData = new Dictionary<int, MissionManager.BaseMissionData>();
	}

	/// <summary>
	/// Gets the current mission data.
	/// </summary>
	/// <returns>The current mission data.</returns>
	protected override MissionManager.BaseMissionData GetCurrentMissionData()
	{
		if (missionData == null)
		{
			return null;
		}
		// Levels without an entry in missionData give null rather than throwing.
		if (!missionData.ContainsKey(CurrentLevel))
		{
			return null;
		}

		return missionData[CurrentLevel];
	}

	/// <summary>
	/// Gets the the current value of the mission progress.
	/// </summary>
	/// <returns>The current value of the mission progress.</returns>
	public override int GetCurrentValue()
	{
		// Any collect type other than gold or rum always reports zero progress.
		int res = 0;

		if (collectType == MissionManager.CollectType.GOLD)
			res = MissionManager.Instance.GetStat(MissionManager.StatsTypes.GOLD_COLLECTED);
		else if (collectType == MissionManager.CollectType.RUM)
			res = MissionManager.Instance.GetStat(MissionManager.StatsTypes.RUM_COLLECTED);
		return res;
	}

	/// <summary>
	/// Returns the mission as a JSON object.
	/// </summary>
	/// <returns>The mission as a JSON object.</returns>
	public override JSONObject ToJson()
	{
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		
		data.AddField("Id", Id);
		data.AddField("CurrentLevel", CurrentLevel);
		data.AddField("MissionType", missionType.ToString());
		data.AddField("CollectType", collectType.ToString());
		// FullyCompleted is saved as its string form, not as a JSON boolean.
		data.AddField("FullyCompleted", FullyCompleted.ToString());
		
		return data;
	}
}
