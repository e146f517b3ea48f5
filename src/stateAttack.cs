/*
 * Attack state of a squad soldier's state machine. Enter turns obstacle avoidance off, stops the
 * current path and starts the attack, and Exit stops the attack and resets avoidance. Each Execute
 * sends the soldier back to FindPath as soon as the battle can end, its target becomes invalid or
 * the target leaves attack range.
 */
using System;
using UnityEngine;

[Serializable]
public class StateAttack : FSMState<SquadMemberAI, SquadMemberAI.States>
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
		if (!this.det)
		{
			Debug.LogWarning("OWNER MISSING!");
			return;
		}
		this.det.DisableObstacleAvoidance(true);
		if (RaidManager.Instance.CanEndBattle())
		{
			this.det.ChangeState(SquadMemberAI.States.FindPath);
		}
		this.det.StopCurrentPath(true);
		this.det.InitAttack();
	}

	public override void Execute(float timedelta)
	{
		if (!this.det)
		{
			Debug.LogWarning("OWNER MISSING!");
			return;
		}
		if (RaidManager.Instance.CanEndBattle())
		{
			this.det.ChangeState(SquadMemberAI.States.FindPath);
			return;
		}
		if (!this.det.IsTargetValid())
		{
			this.det.ChangeState(SquadMemberAI.States.FindPath);
			return;
		}
		if (!this.det.IsInAttackRange())
		{
			this.det.ChangeState(SquadMemberAI.States.FindPath);
			return;
		}
	}

	public override void Exit()
	{
		if (this.det)
		{
			this.det.StopAttack();
			this.det.ResetObstacleAvoidance();
		}
	}
}
