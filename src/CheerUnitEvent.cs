using UnityEngine;

/// <summary>
/// Replay event: a unit starts cheering (the battle is won for its side).
/// </summary>
public class CheerUnitEvent : ReplayEvent
{
    const string ObjectKeyField = "objectKey";

    private int m_ObjectKey;

    public CheerUnitEvent(GameObject unit)
    {
        m_ObjectKey = m_Record.GetIndexByObject(unit);
    }

    public CheerUnitEvent(JSONObject json)
    {
        Load(json);
    }

    public override void Execute()
    {
        BaseSoldierAI soldier = GetSoldier(m_ObjectKey);
        if (soldier == null || soldier.IsCheering())
        {
            return;
        }
        soldier.StartCheering();
    }

    public override JSONObject Save()
    {
        JSONObject json = base.Save();
        json.AddField(ObjectKeyField, m_ObjectKey);
        return json;
    }

    public override bool Load(JSONObject json)
    {
        if (!base.Load(json))
        {
            return false;
        }
        m_ObjectKey = ReadInt(json, ObjectKeyField, -1);
        return true;
    }

    public override string DebugPrint()
    {
        return GetType() + " key: " + m_ObjectKey;
    }
}
