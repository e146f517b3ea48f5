/*
 * Leader talent that fires a shot at a point. ActualAction checks that the source is the squad
 * leader, turns toward the target and ends the special-attack state. TriggerTalent then plays
 * muzzle and impact effects and a sound, and after one second builds an ExplosiveDamage at the
 * target with the talent's area and damage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Buckshot : TalentEffectBase
{
	Vector3 _fireTarget = Vector3.zero;
	LeaderTalentValues _LTValues = new LeaderTalentValues();
	
	public override void ActualAction ( GameObject Source, Vector3 Target , LeaderTalentValues LTValues )
	{
		Debug.LogWarning ("Buckshot:ActualAction");
		_leaderGametObject = Source;
		_LTValues = LTValues;
		
		// For a non-leader the special attack is ended and no shot is fired.
		if( !m_SetMemberAndCheckIfLeader() )
		{
			if(_leaderSquadMemberAI)
				_leaderSquadMemberAI.StopSpecialAttack();
			return;
		}
		
		// A zero target means no aim: the transform isn't turned, and _fireTarget keeps its last
		// value, which starts as Vector3.zero.
		if( Target != Vector3.zero )
		{
			cachedTransform.LookAt( Target );
			_fireTarget = Target;
		}
		if(_leaderSquadMemberAI)
			_leaderSquadMemberAI.StopSpecialAttack();
			
		StartCoroutine( TriggerTalent() );
	}
	
	IEnumerator TriggerTalent( )
	{
		// buckshot vfx
		Object buckshotEffect = Resources.Load("Talents/Effects/Buckshot_vfx");
		if( buckshotEffect )
		{
			GameObject go = Instantiate(buckshotEffect , _leaderGametObject.transform.position , _leaderGametObject.transform.rotation) as GameObject;
			if( go )
			{
				Destroy(go, 2.0f );
			}
		}
		// end buckshot vfx
		Object cannonShotEffect = Resources.Load("Talents/Effects/cannon_shot");
		if( cannonShotEffect )
		{
			GameObject target = Instantiate(cannonShotEffect , _fireTarget , _leaderGametObject.transform.rotation) as GameObject;
			if( target )
			{
				Destroy(target, 2.0f );
			}
		}
		AudioManager.sharedInstance.PlaySound( "UK_Buckshot" , true );
		yield return new WaitForSeconds( 1f );
		
		// _leaderSquadMemberAI is used here without a check, so m_SetMemberAndCheckIfLeader must
		// already have set it.
		ExplosiveDamage explosion = new ExplosiveDamage( _leaderSquadMemberAI.cachedGameObject , _fireTarget , _LTValues.area , _LTValues.finalDamage , null , 1f , "big" );
		
		if(_leaderSquadMemberAI)
			_leaderSquadMemberAI.StopSpecialAttack();
	}
}
