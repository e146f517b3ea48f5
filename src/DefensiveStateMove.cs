/*
 * Move state of a defender. The defender walks to its target and follows it: the destination is
 * worked out again every RepathInterval seconds, since soldiers move. It attacks once in range,
 * waits again when the target is gone and looks for a new path when its agent lost the path.
 */
using System;
using UnityEngine;

[Serializable]
public class DefensiveStateMove : FSMState<SquadMemberAI, SquadMemberAI.States>
{
	[NonSerialized]
	public float RepathInterval = 0.5f;
	[NonSerialized]
	private float _nextRepathTime = -1f;

	public override SquadMemberAI.States StateID
	{
		get
		{
			return SquadMemberAI.States.Move;
		}
	}

	/// <summary>
	/// A navmesh point next to the owner's squad target: inside 80% of the attack range if the
	/// navmesh has one there, else the nearest point around the target.
	/// </summary>
	public static bool FindDestination(SquadMemberAI owner, out Vector3 destination)
	{
		destination = Vector3.zero;
		Squad squad = owner.GetSquad();
		if (squad == null)
		{
			return false;
		}
		Squad.TargetObjective target = squad.GetTarget();
		if (target == null)
		{
			return false;
		}
		destination = target.TargetPosition;
		Vector3 from = owner.cachedTransform.position;
		if (target.GetClosestPositionOnNavMesh(from, ref destination, 0.25f, owner.AttackRange * 0.8f))
		{
			return true;
		}
		return target.GetClosestPositionOnNavMesh(from, ref destination, 0.25f, 0f, false);
	}

	public override void Enter()
	{
		if (!det)
		{
			Debug.LogWarning("OWNER MISSING!");
			return;
		}
		det.UseBetterObstacleAvoidance();
		NavMeshAgent agent = det.GetNavAgent();
		if (agent && agent.hasPath)
		{
			agent.Resume();
		}
		det.PlayWalk();
		_nextRepathTime = Time.time + RepathInterval;
	}

	public override void Execute(float timedelta)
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
			det.ChangeState(SquadMemberAI.States.Idle);
			return;
		}
		if (det.IsInAttackRange())
		{
			det.ChangeState(SquadMemberAI.States.Attack);
			return;
		}

		NavMeshAgent agent = det.GetNavAgent();
		if (agent == null || !agent.enabled)
		{
			return;
		}
		if (!agent.hasPath && !agent.pathPending)
		{
			det.ChangeState(SquadMemberAI.States.FindPath);
			return;
		}

		if (Time.time >= _nextRepathTime && !agent.pathPending)
		{
			_nextRepathTime = Time.time + RepathInterval;
			Vector3 destination;
			if (FindDestination(det, out destination))
			{
				det.SetDestination(destination, true);
			}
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
