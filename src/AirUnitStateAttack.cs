/*
 * Attack state for air units: entering starts the unit's attack, each update sends the unit back
 * to FindPath once the raid is over by destruction or the target is invalid or out of range, and
 * leaving stops the attack.
 */
using UnityEngine;

[System.Serializable]
public class AirUnitStateAttack : FSMState<SquadMemberAI, SquadMemberAI.States>
{
    public override SquadMemberAI.States StateID
    {
        get
        {
            return SquadMemberAI.States.Attack;
        }
    }
    public override void Enter()
    {
        // Each hook does nothing when no unit is attached.
        if (!det)
        {
            return;
        }
        det.InitAttack();
    }
    public override void Execute(float dt)
    {
        if (!det)
        {
            return;
        }
        if (RaidManager.Instance.IsRaidOverByDestruction())
        {
            det.ChangeState(SquadMemberAI.States.FindPath);
        }
        if (!det.IsTargetValid() || !det.IsInAttackRange())
        {
            det.ChangeState(SquadMemberAI.States.FindPath);
        }
    }
    public override void Exit()
    {
        if (!det)
        {
            return;
        }
        det.StopAttack();
    }
}
