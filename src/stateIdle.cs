/*
 * Idle state of a squad soldier. Enter plays the idle animation unless the soldier is cheering,
 * and each Execute moves a living soldier to FindPath as soon as its nav agent has a path pending.
 */
using UnityEngine;
using System;

//parent idle class for the state machine
[Serializable]
public class StateIdle : FSMState<SquadMemberAI, SquadMemberAI.States>
{
	public override SquadMemberAI.States StateID { get { return SquadMemberAI.States.Idle; } }
	
	public override void Enter()
	{
		if (!det)
		{
			Debug.LogError("OWNER MISSING!");
			return;
		}
		
		if (!det.IsCheering())
		{
			det.PlayIdle();
		}
	}

	public override void Execute(float timedelta)
	{
		if (!det)
		{
			Debug.LogError("OWNER MISSING!");
			return;
		}

		if (!det.isAlive)
		{
			return;
		}

		NavMeshAgent agent = det.GetNavAgent();

		// Always check if we are pending a path while in the idle state.
		// Check the owner state to ignore 'die' since it disables the nav component
		// and always returns pathPending as true.
		if (agent != null && agent.pathPending == true)
		{
			// During a replay, a pending path leaves the soldier in Idle.
			if(ReplayManager.Instance.IsPlayingPlayback())
			{
				return;
			}
            Debug.Log("Idle state is pending a path!", det);
			det.ChangeState(SquadMemberAI.States.FindPath);
			return;
		}
	}

	public override void Exit()
	{
	}
}
