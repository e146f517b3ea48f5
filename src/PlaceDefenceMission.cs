/*
 * Mission whose progress is the number of placed defensive buildings of the configured type,
 * counted through BuildingManager. Per-level mission data is looked up by CurrentLevel, and ToJson
 * writes the id, level, type and completion flag.
 */
using System;
using System.Collections.Generic;

public class PlaceDefenceMission : BaseMission
{
    public Dictionary<int, MissionManager.BaseMissionData> missionData;
    public eBuildingType building;

    public PlaceDefenceMission()
    {
        missionType = MissionManager.MissionTypes.PLACE_DEFENCE;
        missionData = new Dictionary<int, MissionManager.BaseMissionData>();
    }

    protected override MissionManager.BaseMissionData GetCurrentMissionData()
    {
        // Returns null when the map is missing or has no entry for the current level.
        return missionData == null ? null : (missionData.ContainsKey(CurrentLevel) ? missionData[CurrentLevel] : null);
    }

    public override int GetCurrentValue()
    {
        // ANY_DEFENSIVE_UNIT adds up the four defensive unit types; any other value counts only
        // that one type.
        if (building == eBuildingType.ANY_DEFENSIVE_UNIT)
        {
            return(BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.DEFENSIVE_UNIT_SCALLYWAG)
                + BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.DEFENSIVE_UNIT_SCOUNDREL)
                + BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.DEFENSIVE_UNIT_CLUBBER)
                + BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.DEFENSIVE_UNIT_SEADOG));
        }

        return BuildingManager.Instance.GetAmountOfBuilding(building);
    }

    public override JSONObject ToJson()
    {
        JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
        obj.AddField("mission_id", Id);
        obj.AddField("current_level", CurrentLevel);
        obj.AddField("mission_type", missionType.ToString());
        // The flag is written as a string via ToString, not as a JSON boolean.
        obj.AddField("current_completed", FullyCompleted.ToString());

        return obj;
    }
}
