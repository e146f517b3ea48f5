using UnityEngine;

/// <summary>
/// Replay event: a unit was healed; it holds the unit's hitpoints after the healing, and replaying
/// it heals the unit back up to them.
/// </summary>
public class HealUnitEvent : ReplayEvent
{
    const string ObjectKeyField = "objectKey";
    const string HitpointsField = "hitpoints";

    private int m_ObjectKey;
    private int m_Hitpoints;

    public HealUnitEvent(GameObject unit, int hitpoints)
    {
        m_ObjectKey = m_Record.GetIndexByObject(unit);
        m_Hitpoints = hitpoints;
    }

    public HealUnitEvent(JSONObject json)
    {
        Load(json);
    }

    public override void Execute()
    {
        BaseSoldierAI soldier = GetSoldier(m_ObjectKey);
        if (soldier == null)
        {
            return;
        }
        int amount = m_Hitpoints - soldier.m_iHitpoints;
        if (amount > 0)
        {
            soldier.Heal(amount, null, true);
        }
    }

    public override JSONObject Save()
    {
        JSONObject json = base.Save();
        json.AddField(ObjectKeyField, m_ObjectKey);
        json.AddField(HitpointsField, m_Hitpoints);
        return json;
    }

    public override bool Load(JSONObject json)
    {
        if (!base.Load(json))
        {
            return false;
        }
        m_ObjectKey = ReadInt(json, ObjectKeyField, -1);
        m_Hitpoints = ReadInt(json, HitpointsField, 0);
        return true;
    }

    /// <summary>
    /// Heals of the same unit within half a second replay as one, to the later hitpoints.
    /// </summary>
    public override bool MergeTo(ReplayEvent other)
    {
        HealUnitEvent heal = other as HealUnitEvent;
        if (heal == null || heal.m_ObjectKey != m_ObjectKey)
        {
            return false;
        }
        if (Mathf.Abs(other.m_Time - m_Time) > 0.5f)
        {
            return false;
        }
        heal.m_Hitpoints = m_Hitpoints;
        return true;
    }

    public override string DebugPrint()
    {
        return GetType() + " key: " + m_ObjectKey + " hitpoints: " + m_Hitpoints;
    }
}
