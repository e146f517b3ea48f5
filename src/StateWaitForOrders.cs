/*
 * Idle state that StateMove switches to on reaching a position order. Enter turns off obstacle
 * avoidance, plays idle unless the unit is cheering, and stops the current path. Exit restores
 * avoidance.
 */
using UnityEngine;

[System.Serializable]
public class StateWaitForOrders : FSMState<SquadMemberAI, SquadMemberAI.States>
{
	public override SquadMemberAI.States StateID{
		get
        {
			return SquadMemberAI.States.WaitForOrders;
		}
	}

	public override void Enter()
    {
        if(!det)
        {
            return;
        }

        det.DisableObstacleAvoidance(true);

        if(!det.IsCheering())
        {
            det.PlayIdle();
        }

        det.StopCurrentPath(true);
	}
	
	public override void Execute(float a)
    {
	}

    public override void Exit()
    {
        if(det)
        {
            det.ResetObstacleAvoidance();
        }
    }
}
