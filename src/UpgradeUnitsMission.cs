/*
 * Progression mission over unit upgrades. Per-level data is kept in missionData keyed by level,
 * and progress is read live from UnitManager's upgrade count. Only identity, level, type and
 * completion are written to JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using static MissionManager;

public class UpgradeUnitsMission : BaseMission {

    public Dictionary<int, BaseMissionData> missionData;

    public UpgradeUnitsMission() : base() {
        missionType = MissionTypes.UPGRADE_UNITS;
        missionData = new Dictionary<int, BaseMissionData>();
    }

    protected override BaseMissionData GetCurrentMissionData(){
        if(missionData == null){
            return null;
        }

        // A level with no entry, such as one past the last defined level, yields null rather than
        // throwing.
        if(!missionData.ContainsKey(CurrentLevel)){ 
            return null;
        }

        return missionData[CurrentLevel];
    }

    public override int GetCurrentValue(){
        // Progress is not stored here; it always reflects UnitManager's current upgrade count.
        return UnitManager.Instance.CurrentUnitUpgrades();
    }

    /// <summary>
    /// Writes the id, CurrentLevel under cl, the mission type name under mt, and FullyCompleted as
    /// the text True or False under isc.
    /// </summary>
    public override JSONObject ToJson(){
        JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
        o.AddField("id", Id);
        o.AddField("cl", CurrentLevel); 
        o.AddField("mt", missionType.ToString());
        o.AddField("isc", FullyCompleted.ToString());

        return o;
    }
}
