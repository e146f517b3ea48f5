/*
 * Records and replays one unit's attack on a target. The recording constructor turns both objects
 * into indices of the replay record. Save and Load carry those indices through JSON under the
 * attacker and target fields. Execute maps them back to objects, faces the attacker toward the
 * target and plays its attack animation.
 */
using UnityEngine;

/// <summary>
/// Replay event: a unit starts attacking a target. Replayed as the unit turning to the target and
/// playing its attack; the damage comes from the recorded hit events.
/// </summary>
public class AttackUnitEvent : ReplayEvent
{
    const string AttackerField = "attacker";
    const string TargetField = "target";

    private int m_AttackerKey;
    private int m_TargetKey;

    public AttackUnitEvent(GameObject attacker, GameObject target)
    {
        m_AttackerKey = m_Record.GetIndexByObject(attacker);
        m_TargetKey = m_Record.GetIndexByObject(target);
    }

    public AttackUnitEvent(JSONObject json)
    {
        Load(json);
    }

    public override void Execute()
    {
        BaseSoldierAI attacker = GetSoldier(m_AttackerKey);
        if (attacker == null)
        {
            return;
        }

        // A target that is no longer found only skips the turn, and the attack animation still
        // plays.
        GameObject target = m_Record.GetObjectByIndex(m_TargetKey);
        if (target != null)
        {
            Vector3 lookAt = target.transform.position;
            // The look point takes the attacker's own height, so the turn stays level: an attacker
            // at y 0 aiming at a target at y 3 looks at y 0 instead of tilting upward.
            lookAt.y = attacker.cachedTransform.position.y;
            attacker.cachedTransform.LookAt(lookAt);
        }

        SoldierAnimations anims = attacker.GetComponent<SoldierAnimations>();
        if (anims)
        {
            anims.PlayAttack();
        }
    }

    public override JSONObject Save()
    {
        JSONObject json = base.Save();
        json.AddField(AttackerField, m_AttackerKey);
        json.AddField(TargetField, m_TargetKey);
        return json;
    }

    public override bool Load(JSONObject json)
    {
        if (!base.Load(json))
        {
            return false;
        }
        // -1 is what Load passes to ReadInt as the fallback for each key.
        m_AttackerKey = ReadInt(json, AttackerField, -1);
        m_TargetKey = ReadInt(json, TargetField, -1);
        return true;
    }

    public override string DebugPrint()
    {
        return GetType() + " attacker: " + m_AttackerKey + " target: " + m_TargetKey;
    }
}
