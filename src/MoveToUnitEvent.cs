using UnityEngine;

/// <summary>
/// Replay event: a unit was sent to a point, going at once (resume) or with its agent stopped.
/// Units on the navmesh are sent there again; units without an agent (flyers) get the point as
/// their squad's objective.
/// </summary>
public class MoveToUnitEvent : ReplayEvent
{
    const string ObjectKeyField = "objectKey";
    const string PointField = "point";
    const string ResumeField = "resume";

    private int m_ObjectKey;
    private Vector3 m_Point;
    private bool m_Resume;

    public MoveToUnitEvent(GameObject unit, Vector3 point, bool resume)
    {
        m_ObjectKey = m_Record.GetIndexByObject(unit);
        m_Point = point;
        m_Resume = resume;
    }

    public MoveToUnitEvent(JSONObject json)
    {
        Load(json);
    }

    public override void Execute()
    {
        BaseSoldierAI soldier = GetSoldier(m_ObjectKey);
        if (soldier == null || !soldier.isAlive)
        {
            return;
        }

        if (soldier.GetNavAgent() != null)
        {
            soldier.SetDestination(m_Point, m_Resume);
            return;
        }

        SquadMemberAI member = soldier as SquadMemberAI;
        if (member != null && member.GetSquad() != null)
        {
            member.GetSquad().userTarget = new Squad.TargetObjective(m_Point);
        }
    }

    public override JSONObject Save()
    {
        JSONObject json = base.Save();
        json.AddField(ObjectKeyField, m_ObjectKey);
        AddVector(json, PointField, m_Point);
        json.AddField(ResumeField, m_Resume);
        return json;
    }

    public override bool Load(JSONObject json)
    {
        if (!base.Load(json))
        {
            return false;
        }
        m_ObjectKey = ReadInt(json, ObjectKeyField, -1);
        m_Point = ReadVector(json, PointField);
        m_Resume = json.HasField(ResumeField) ? json[ResumeField].b : true;
        return true;
    }

    /// <summary>
    /// A new order for the same unit in the same moment replaces the previous one.
    /// </summary>
    public override bool MergeTo(ReplayEvent other)
    {
        MoveToUnitEvent move = other as MoveToUnitEvent;
        if (move == null || move.m_ObjectKey != m_ObjectKey)
        {
            return false;
        }
        if (Mathf.Abs(other.m_Time - m_Time) > 0.05f)
        {
            return false;
        }
        move.m_Point = m_Point;
        move.m_Resume = m_Resume;
        return true;
    }

    public override string DebugPrint()
    {
        return GetType() + " key: " + m_ObjectKey + " point: " + m_Point + " resume: " + m_Resume;
    }
}
