/*
 * Attack state of a defender. Enter stops the defender and starts the attack, Exit stops the
 * attack and resets avoidance. Each Execute goes back to waiting when the target is gone and to
 * FindPath when the target left attack range.
 */
using System;
using UnityEngine;

[Serializable]
public class DefensiveStateAttack : FSMState<SquadMemberAI, SquadMemberAI.States>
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
		if (!det)
		{
			Debug.LogWarning("OWNER MISSING!");
			return;
		}
		det.DisableObstacleAvoidance(true);
		det.StopCurrentPath(true);
		det.InitAttack();
	}

	public override void Execute(float timedelta)
	{
		if (!det)
		{
			return;
		}
		if (!det.IsTargetValid())
		{
			det.ChangeState(SquadMemberAI.States.Idle);
			return;
		}
		if (!det.IsInAttackRange())
		{
			det.ChangeState(SquadMemberAI.States.FindPath);
		}
	}

	public override void Exit()
	{
		if (det)
		{
			det.StopAttack();
			det.ResetObstacleAvoidance();
		}
	}
}
