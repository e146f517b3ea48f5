/*
 * Path-finding state of a defender. Enter stops any path and plays idle. Execute goes back to
 * waiting when the target is gone, attacks when it is in range, and otherwise sends the defender
 * to a navmesh point near the target (inside 80% of its attack range if there is one) and hands
 * over to Move.
 */
using System;
using UnityEngine;

[Serializable]
public class DefensiveStateFindPath : FSMState<SquadMemberAI, SquadMemberAI.States>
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
			Debug.LogWarning("OWNER MISSING!");
			return;
		}
		det.DisableObstacleAvoidance(false);
		det.StopCurrentPath(true);
		det.PlayIdle();
	}

	public override void Execute(float timedelta)
	{
		if (!det)
		{
			return;
		}
		if (!det.isAlive || det.IsCheering())
		{
			return;
		}
		if (!det.IsTargetValid())
		{
			det.ChangeState(SquadMemberAI.States.Idle);
			return;
		}
		if (det.IsInAttackRange())
		{
			det.ChangeState(SquadMemberAI.States.Attack);
			return;
		}

		Vector3 destination;
		if (!DefensiveStateMove.FindDestination(det, out destination))
		{
			// Tried again on the next update.
			return;
		}
		if (det.SetDestination(destination, true))
		{
			det.ChangeState(SquadMemberAI.States.Move);
		}
	}

	public override void Exit()
	{
		if (det)
		{
			det.ResetObstacleAvoidance();
		}
	}
}
