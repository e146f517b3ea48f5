/*
 * Tracks an unlock-areas mission. Its progress is counted live from the BlockerManager's grid
 * blockers, and per-level mission data is looked up by CurrentLevel.
 */
using System.Collections.Generic;

/// <summary>
/// Goal on areas unlocked; progress counts the registered grid blockers that are unlocked.
/// </summary>
public class UnlockAreasMission : BaseMission
{
	public Dictionary<int, MissionManager.BaseMissionData> missionData;

	public UnlockAreasMission()
	{
		missionType = MissionManager.MissionTypes.UNLOCK_AREAS;
		missionData = new Dictionary<int, MissionManager.BaseMissionData>();
	}

	/// <summary>
	/// Returns null when the map is null or has no entry for CurrentLevel, so a level without data
	/// never throws KeyNotFoundException.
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

	/// <summary>
	/// Example: blockers [A unlocked, null, B locked, C unlocked] give 2. A missing manager or list
	/// gives 0.
	/// </summary>
	public override int GetCurrentValue()
	{
		if (BlockerManager.Instance == null)
		{
			return 0;
		}
		List<GridBlocker> blockers = BlockerManager.Instance.GetAllGridBlockers();
		if (blockers == null)
		{
			return 0;
		}
		int unlocked = 0;
		for (int i = 0; i < blockers.Count; i++)
		{
			if (blockers[i] != null && BlockerManager.Instance.IsBlockerUnlocked(blockers[i].UniqueID))
			{
				unlocked++;
			}
		}
		return unlocked;
	}

	public override JSONObject ToJson()
	{
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField("id", Id);
		jSONObject.AddField("level", CurrentLevel);
		jSONObject.AddField("type", missionType.ToString());
		// "complete" is stored as the text form of FullyCompleted, not as a JSON boolean.
		jSONObject.AddField("complete", FullyCompleted.ToString());
		return jSONObject;
	}
}
