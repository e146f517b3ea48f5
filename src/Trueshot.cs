/*
 * Runs a leader's single-target special attack. ActualAction checks the leader and the squad's
 * user-chosen target, then starts the DelayedDamage coroutine. The coroutine plays effects on the
 * target and from the leader, waits one second and applies the talent's final damage. Most failure
 * paths, and the coroutine's end, call StopSpecialAttack so the leader leaves the attack state.
 */
using System.Collections;
using UnityEngine;

public class Trueshot : TalentEffectBase
{
	Vector3 bulletTargetPos = Vector3.zero;
	LeaderTalentValues values = new LeaderTalentValues();
	
	public override void ActualAction(GameObject objectThatUsedItem, Vector3 target, LeaderTalentValues values)
	{
		this._leaderGametObject = objectThatUsedItem;
		// Stored so the coroutine, which runs after this method returns, reads the damage values
		// of this use.
		this.values = values;
		if(m_SetMemberAndCheckIfLeader())
		{
			if(_leaderSquadMemberAI.GetSquad().userTarget == null)
			{
				_leaderSquadMemberAI.StopSpecialAttack();
				return;
			}
			
			// A zero vector is treated as no position given, so only a real position turns the
			// leader and is recorded.
			if(target != Vector3.zero)
			{
				cachedTransform.LookAt(target);
				bulletTargetPos = target;
			}
			
			StartCoroutine(DelayedDamage());
		}
		else
		{
			//goes here if we are attempting to used it too early.
			//we cancel our special attack
			if(_leaderSquadMemberAI != null)
			{
				_leaderSquadMemberAI.StopSpecialAttack();
			}
		}
	}

	IEnumerator DelayedDamage()
	{
		SquadMemberAI sma = _leaderGametObject.GetComponent<SquadMemberAI>();
		if(sma == null)
		{
			yield break;
		}
		
		// The target is read again from the squad here because it may have changed or been cleared
		// since ActualAction ran.
		Squad.TargetObjective to = sma.GetSquad().userTarget;
		if(to == null || to.TargetGameObject == null)
		{
			if(_leaderSquadMemberAI != null)
			{
				_leaderSquadMemberAI.StopSpecialAttack();
			}
			yield break;
		}
		
		Transform t = to.TargetTransform;
		if(t != null)
		{
			GameObject particle;
			Object temp = Resources.Load("BossbattleTalent_Trueshot_ApplyDeath");
			if(temp != null)
			{
				particle = Instantiate(temp) as GameObject;
				if(particle != null)
				{
					particle.transform.parent = t.transform;
					particle.transform.localPosition = Vector3.zero;
					particle.transform.localScale = Vector3.one;
					Destroy(particle, 2f);
				}
			}
			
			temp = Resources.Load("BB_AttackRuns_ApplyDeath");
			if(temp != null)
			{
				particle = Instantiate(temp, _leaderGametObject.transform.position, Quaternion.identity) as GameObject;
				if(particle != null)
				{
					particle.transform.LookAt(t.transform);
					Destroy(particle, 2f);
				}
			}
			
			AudioManager.sharedInstance.PlaySound("TrueshotAttack", true);
			
			yield return new WaitForSeconds(1f);
			
			// The target may be destroyed during the one-second wait; Unity's null comparison
			// catches that before any damage is applied.
			if(t != null)
			{
				BaseSoldierAI bai = t.GetComponentInChildren<SquadMemberAI>();
				if(bai)
				{
					Debug.LogWarning("TRUESHOT = " + values.finalDamage);
					bai.Takehit(values.finalDamage, eWeaponTypes.NONE);
				}
				// Checked separately from the unit above, so a target holding both a SquadMemberAI
				// and a Building in its children has each of them take the damage.
				Building building = t.GetComponentInChildren<Building>();
				if(building)
				{
					Debug.LogWarning("TRUESHOT = " + values.finalDamage);
					building.Takehit(values.finalDamage, null, eWeaponTypes.NONE);
				}
			}
		}
		
		// Reached after damage is applied or when the target has no transform.
		if(_leaderSquadMemberAI != null)
		{
			_leaderSquadMemberAI.StopSpecialAttack();
		}
	}
}
