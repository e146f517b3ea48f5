/*
 * Per-level targets live in a dictionary keyed by level, while progress is read live from the unit
 * manager instead of being stored.
 */
using System.Collections.Generic;

public class HaveUnitsMission : BaseMission
{
    public Dictionary<int, MissionManager.BaseMissionData> missionData;

    public HaveUnitsMission()
    {
        missionType = MissionManager.MissionTypes.HAVE_UNITS;
        missionData = new Dictionary<int, MissionManager.BaseMissionData>();
    }

    protected override MissionManager.BaseMissionData GetCurrentMissionData()
    {
        if (missionData == null)
            return null;

        // A level with no entry, such as level 3 when only levels 1 and 2 are configured, yields
        // null instead of throwing.
        if (!missionData.ContainsKey(CurrentLevel))
            return null;

        return missionData[CurrentLevel];
    }

    public override int GetCurrentValue()
    {
        // The count is fetched on every call, so progress can fall as well as rise.
        return UnitManager.Instance.GetUnitCount();
    }

    public override JSONObject ToJson()
    {
        JSONObject jsonObject = new JSONObject(JSONObject.Type.OBJECT);
        jsonObject.AddField(StringTable.LookupString(-1075474902), Id);
        jsonObject.AddField(StringTable.LookupString(-1075474883), CurrentLevel);
        jsonObject.AddField(StringTable.LookupString(-1075474930), missionType.ToString());
        // The completion flag is written as a string, not a JSON boolean.
        jsonObject.AddField(StringTable.LookupString(-1075474920), FullyCompleted.ToString());
        return jsonObject;
    }
}
