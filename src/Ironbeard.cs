/*
 * Talent effect that, for the talent's duration, replaces the player's squad leader with a
 * summoned leader built from the talent's damage, speed, health and range, then switches the
 * original back. ActualAction stores the talent values and, if the caster is the leader, starts a
 * coroutine that spawns, waits and restores. The summoned leader is kept in a field once created,
 * so later activations move and revive it instead of creating another. The ironbeardActive flag
 * stops a spawn from running while one is active and a restore from running when none is.
 */
using System;
using System.Collections;
using UnityEngine;

public class Ironbeard : TalentEffectBase
{
	[NonSerialized]
	private Int32 m_iDamage;
	[NonSerialized]
	private Single m_fSpeed;
	[NonSerialized]
	private Single m_fAttackRange;
	[NonSerialized]
	private Int32 m_iHealth;
	/// <summary>
	/// Static, so the resurrect effect prefab is loaded once and shared by every instance.
	/// </summary>
	private static GameObject m_ReviveEffect;
	[NonSerialized]
	private Boolean ironbeardActive;
	[NonSerialized]
	private SquadMemberAI PlayerLeader;
	[NonSerialized]
	private SquadMemberAI IronbeardLeader;
	public override void ActualAction(GameObject Squad, Vector3 TargetPosition, LeaderTalentValues talentValues)
	{
		if (Ironbeard.m_ReviveEffect == null)
		{
			Ironbeard.m_ReviveEffect = (Resources.Load("Effects/GFX_Necro_Resurrect_Hit") as GameObject);
		}
		this._leaderGametObject = Squad;
		this.m_iDamage = (Int32)talentValues.baseDamage;
		this.m_fSpeed = talentValues.speedUp;
		this.m_fAttackRange = talentValues.range;
		this.m_iHealth = talentValues.hitpoints;
		// When the caster is not the leader, its special attack is stopped and nothing is
		// summoned.
		if (!this.m_SetMemberAndCheckIfLeader())
		{
			if (this._leaderSquadMemberAI)
			{
				this._leaderSquadMemberAI.StopSpecialAttack();
			}
			return;
		}
		base.StartCoroutine(this.StopTalentAfterTime(talentValues.duration));
	}
	/// <summary>
	/// Spawns, waits the talent duration in scaled game time through WaitForSeconds, then restores
	/// the player leader.
	/// </summary>
	private IEnumerator StopTalentAfterTime(Single BigSkullDuration)
	{
		this.SpawnIronBeard();
		yield return new WaitForSeconds(BigSkullDuration);
		this.DestroyIronBeard();
		yield break;
	}
	private void SpawnIronBeard()
	{
		if (this.ironbeardActive)
		{
			return;
		}
		this.PlayerLeader = SquadManager.Instance.GetLeader();
		if (!this.PlayerLeader)
		{
			return;
		}
		Squad component = this.PlayerLeader.GetSquad();
		if (!component)
		{
			return;
		}
		this.ironbeardActive = true;
		Vector3 position = this.PlayerLeader.cachedTransform.position;
		Quaternion rotation = this.PlayerLeader.cachedTransform.rotation;
		// Set when a summoned leader already exists, so it is moved to the player leader's pose
		// and revived instead of being instantiated.
		Boolean flag = false;
		if (this.IronbeardLeader != null)
		{
			flag = true;
		}
		else
		{
			Int32 leader_Points_Damage = LeaderManager.Instance.Leader_Points_Damage;
			Int32 leader_Points_Hitpoints = LeaderManager.Instance.Leader_Points_Hitpoints;
			// The prefab is chosen by the player leader's unit type and hitpoint points, and the
			// new leader then loads the talent's damage, speed and health.
			UnityEngine.Object prefabForUnitType = UnitManager.Instance.GetPrefabForUnitType(this.PlayerLeader.unitType, leader_Points_Hitpoints, false, "Leader");
			if (prefabForUnitType)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(prefabForUnitType, position, rotation) as GameObject;
				this.IronbeardLeader = gameObject.GetComponent<SquadMemberAI>();
				if (this.IronbeardLeader != null)
				{
					this.IronbeardLeader.LoadLeaderStats(this.m_iDamage, this.m_fSpeed, this.m_iHealth);
				}
			}
		}
		if (this.IronbeardLeader != null)
		{
			if (Ironbeard.m_ReviveEffect)
			{
				ObjectPoolManager.CreatePooledParticle(Ironbeard.m_ReviveEffect, position, rotation, 1f);
			}
			AudioManager.sharedInstance.playSfx("Necro_Summon", SoundInterruptType.DontInterrupt);
			// The talent's range is applied on every summon, including reuse.
			this.IronbeardLeader.AttackRange = this.m_fAttackRange;
			LeaderManager.Instance.SwitchLeader(this.IronbeardLeader);
		}
		if (flag)
		{
			this.IronbeardLeader.cachedTransform.position = position;
			this.IronbeardLeader.cachedTransform.rotation = rotation;
			this.IronbeardLeader.Revive();
		}
	}
	private void DestroyIronBeard()
	{
		if (!this.ironbeardActive)
		{
			return;
		}
		if (this.PlayerLeader == null)
		{
			return;
		}
		if (this.IronbeardLeader == null)
		{
			return;
		}
		// Restoring places the player leader where the summoned one stands, then unstuns and
		// revives it. The summoned object is not destroyed here, which lets a later activation
		// reuse it.
		Squad component = this.IronbeardLeader.GetSquad();
		if (component)
		{
			Vector3 position = this.IronbeardLeader.cachedTransform.position;
			Quaternion rotation = this.IronbeardLeader.cachedTransform.rotation;
			if (Ironbeard.m_ReviveEffect)
			{
				ObjectPoolManager.CreatePooledParticle(Ironbeard.m_ReviveEffect, position, rotation, 1f);
			}
			AudioManager.sharedInstance.playSfx("Necro_Summon", SoundInterruptType.DontInterrupt);
			this.PlayerLeader.StopSpecialAttack();
			LeaderManager.Instance.SwitchLeader(this.PlayerLeader);
			this.PlayerLeader.cachedTransform.position = position;
			this.PlayerLeader.cachedTransform.rotation = rotation;
			this.PlayerLeader.UnStun();
			this.PlayerLeader.Revive();
		}
		this.ironbeardActive = false;
	}
}
