/*
 * Mission whose progress is the total number of decorations placed across seven decoration
 * building types, as counted by BuildingManager. Per-level mission data is looked up by
 * CurrentLevel, and ToJson writes the id, level, type and completion flag.
 */
using System;
using System.Collections.Generic;

public class PlaceDecorationMission : BaseMission
{
    public Dictionary<int, MissionManager.BaseMissionData> missionData;

    public PlaceDecorationMission()
    {
        missionType = MissionManager.MissionTypes.PLACE_DECORATION;
        missionData = new Dictionary<int, MissionManager.BaseMissionData>();
    }

    protected override MissionManager.BaseMissionData GetCurrentMissionData()
    {
        // Null when the map is missing or has no entry for the current level, such as level 3 when
        // only levels 1 and 2 are configured.
        return missionData == null ? null : (missionData.ContainsKey(CurrentLevel) ? missionData[CurrentLevel] : null);
    }

    public override int GetCurrentValue()
    {
        // Example: two statues and one gallows give a current value of 3; building types not
        // listed here add nothing.
        return (BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.MINIATURE_SHIP)
                    + BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.OPEN_TREASURE_CHEST)
                    + BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.GALLOWS)
                    + BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.STATUE)
                    + BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.FIGUREHEAD)
                    + BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.BIG_ANCHOR)
                    + BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.TREE_CAGES));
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
