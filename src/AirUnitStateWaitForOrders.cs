using UnityEngine;

/// <summary>
/// A flying unit waiting for orders hovers where it is: AirUnitAI.FixedUpdate does not fly it
/// while it is in this state. It plays idle unless it is cheering; leaving the state takes an
/// outside ChangeState, as for soldiers on foot.
/// </summary>
[System.Serializable]
public class AirUnitStateWaitForOrders : FSMState<SquadMemberAI, SquadMemberAI.States>
{
    public override SquadMemberAI.States StateID
    {
        get
        {
            return SquadMemberAI.States.WaitForOrders;
        }
    }

    public override void Enter()
    {
        if (!det)
        {
            return;
        }

        if (!det.IsCheering())
        {
            det.PlayIdle();
        }
    }

    public override void Execute(float dt)
    {
    }

    public override void Exit()
    {
    }
}
