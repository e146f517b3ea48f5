/*
 * Path-finding state for air units that acts as a dispatcher: entering plays the idle animation
 * and, while a replay is recording, logs a move toward a Transform target; each update then
 * switches to Attack when in range, or to Move otherwise.
 */
using UnityEngine;
[System.Serializable]
public class AirUnitStateFindPath : FSMState<SquadMemberAI, SquadMemberAI.States>
{    
	public override SquadMemberAI.States StateID 
	{	
		get 
		{ 
			return SquadMemberAI.States.FindPath; 
		} 
	}
	public override void Enter() 
	{     
		if (!det)
		{
			Debug.LogError("No detours set.");
			return;
		}

		det.PlayIdle();


        if (ReplayManager.Instance.IsRecording())
        {
            Squad squad = det.GetSquad();
            Squad.TargetObjective target = squad.GetTarget();


            if (target != null && target.TargetObjectiveType == Squad.TargetObjective.ObjectiveType.Transform)
            {
                ReplayManager.Instance.AddEvent(new MoveToUnitEvent(det.gameObject, target.TargetPosition, true));
            }
        } 
    }
	public override void Execute(float dt) 
	{
		if (!det)
		{
			Debug.LogError("No detours set.");
			return;
		}
		
		if (!det.isAlive)
		{
			return;
		}
		
		// While the target is invalid the unit stays in this state and checks again on the next
		// update.
		if ( !det.IsTargetValid() )
		{
			return;
		}

        if (det.IsInAttackRange())
        {
            det.ChangeState(SquadMemberAI.States.Attack);
            return;
        }

        det.ChangeState(SquadMemberAI.States.Move);
		
	}
	public override void Exit() 
	{
    }
}
