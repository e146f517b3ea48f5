/*
 * Supplies a notoriety mission: each level's goal is looked up by step number, progress is read
 * from the game manager's DNA total, and the save form records id, step, type and completion.
 */
using System;
using System.Collections.Generic;

public class NotorietyMission : BaseMission
{
    public Dictionary<int, MissionManager.BaseMissionData> missionData;

    public NotorietyMission() : base()
    {
        this.missionType = MissionManager.MissionTypes.NOTORIETY;
        this.missionData = new Dictionary<int, MissionManager.BaseMissionData>();
    }

    override protected MissionManager.BaseMissionData GetCurrentMissionData()
    {
        // Returns null rather than throwing when no data or no entry exists for the current level,
        // such as level 3 with only keys 1 and 2.
        if (this.missionData == null) return null;
        // Make sure we have a mission for the current step.
        if (!this.missionData.ContainsKey(this.CurrentLevel)) return null;

        return this.missionData[this.CurrentLevel];
    }

    override public int GetCurrentValue()
    {
        // Falls back to 0 when no game manager instance exists.
        return GameManager.Instance != null ? GameManager.Instance.GetNotoriety() : 0;
    }

    override public JSONObject ToJson()
    {
        JSONObject saveData = new JSONObject(JSONObject.Type.OBJECT);
        saveData.AddField("_id", this.Id);
        saveData.AddField("current_step", this.CurrentLevel);
        saveData.AddField("type", this.missionType.ToString());
        // Saved as the flag's string form, not as a JSON boolean.
        saveData.AddField("fully_completed", this.FullyCompleted.ToString());
        return saveData;
    }
}
