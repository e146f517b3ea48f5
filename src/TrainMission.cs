/*
 * Tracks a mission that counts trained units, either of every kind or of one chosen type, by
 * reading cumulative counters from the mission manager. Goal data is stored per level and looked
 * up by the current level. The mission can also write its id, level, type and completion to JSON.
 */
using System;
using System.Collections.Generic;

public class TrainMission : BaseMission
{
	public Dictionary<int, MissionManager.BaseMissionData> missionData;

	public UnitTypes unit;

	public TrainMission()
	{
		unit = UnitTypes.NONE;
		missionType = MissionManager.MissionTypes.TRAIN;
		missionData = new Dictionary<int, MissionManager.BaseMissionData>();
	}

	/// <summary>
	/// Returns null rather than throwing when there is no table or no entry for the current level.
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
		// NONE means every trained unit counts toward the total. A unit type with no mapped
		// counter always reads 0.
		if (unit == UnitTypes.NONE)
		{
			return MissionManager.Instance.GetStat(MissionManager.StatsTypes.UNITS_TRAINED);
		}
		if (unit == UnitTypes.SCALLYWAG)
		{
			return MissionManager.Instance.GetStat(MissionManager.StatsTypes.SCALLYWAGS_TRAINED);
		}
		if (unit == UnitTypes.SCOUNDRELL)
		{
			return MissionManager.Instance.GetStat(MissionManager.StatsTypes.SCOUNDRELS_TRAINED);
		}
		if (unit == UnitTypes.CLUBBER)
		{
			return MissionManager.Instance.GetStat(MissionManager.StatsTypes.CLUBBERS_TRAINED);
		}
		if (unit == UnitTypes.CRAZY_CANNONEER)
		{
			return MissionManager.Instance.GetStat(MissionManager.StatsTypes.SEADOGS_TRAINED);
		}
		if (unit == UnitTypes.CANNON_UNIT)
		{
			return MissionManager.Instance.GetStat(MissionManager.StatsTypes.CANNONS_TRAINED);
		}
		if (unit == UnitTypes.ZEPPELIN)
		{
			return MissionManager.Instance.GetStat(MissionManager.StatsTypes.ZEPPELINS_TRAINED);
		}
		return 0;
	}

	public override JSONObject ToJson()
	{
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField("id", Id);
		jSONObject.AddField("level", CurrentLevel);
		jSONObject.AddField("type", missionType.ToString());
		// Completion is written as the string True or False from bool.ToString(), not as a JSON
		// boolean.
		jSONObject.AddField("complete", FullyCompleted.ToString());
		return jSONObject;
	}
}
