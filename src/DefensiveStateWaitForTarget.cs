/*
 * Waiting state of a defender (a unit that guards its ground). It takes the Idle id, so starting
 * the AI puts the defender here. The defender stands still until its squad has a valid target,
 * then attacks it when it is in range or looks for a path to it.
 */
using System;
using UnityEngine;

[Serializable]
public class DefensiveStateWaitForTarget : FSMState<SquadMemberAI, SquadMemberAI.States>
{
	public override SquadMemberAI.States StateID
	{
		get
		{
			return SquadMemberAI.States.Idle;
		}
	}

	public override void Enter()
	{
		if (!det)
		{
			Debug.LogWarning("OWNER MISSING!");
			return;
		}
		det.StopCurrentPath(true);
		if (!det.IsCheering())
		{
			det.PlayIdle();
		}
	}

	public override void Execute(float timedelta)
	{
		if (!det)
		{
			return;
		}
		if (!det.isAlive || det.IsCheering() || det.GetSquad() == null)
		{
			return;
		}
		// The squad looks for a new target by itself while it has none.
		if (!det.IsTargetValid())
		{
			return;
		}
		if (det.IsInAttackRange())
		{
			det.ChangeState(SquadMemberAI.States.Attack);
			return;
		}
		det.ChangeState(SquadMemberAI.States.FindPath);
	}

	public override void Exit()
	{
	}
}
