using UnityEngine;

/// <summary>
/// Move state of a flying unit. The unit flies itself towards the squad's target in
/// AirUnitAI.FixedUpdate while it is in this state; this state only watches for the end of the
/// flight: in attack range it attacks, and with no valid target it goes back to FindPath.
/// </summary>
[System.Serializable]
public class AirUnitStateMove : FSMState<SquadMemberAI, SquadMemberAI.States>
{
    public override SquadMemberAI.States StateID
    {
        get
        {
            return SquadMemberAI.States.Move;
        }
    }

    public override void Enter()
    {
        if (!det)
        {
            return;
        }
        det.PlayWalk();
    }

    public override void Execute(float dt)
    {
        if (!det)
        {
            return;
        }

        if (!det.isAlive)
        {
            return;
        }

        if (!det.IsTargetValid())
        {
            det.ChangeState(SquadMemberAI.States.FindPath);
            return;
        }

        if (det.IsInAttackRange())
        {
            det.ChangeState(SquadMemberAI.States.Attack);
        }
    }

    public override void Exit()
    {
    }
}
