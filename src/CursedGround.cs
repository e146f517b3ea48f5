/*
 * Creates a cursed zone at a target point, but only when the owner passes the leader check.
 * Enemies and buildings within the talent area get a poison effect attached, a range particle
 * marks the zone, and a sound plays. After 1.1 seconds the leader's special attack ends, and
 * targets inside the area take damage every 0.2 seconds until the talent duration runs out. Both
 * target lists are read again on each pass, so anything that enters the area later is still hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CursedGround: TalentEffectBase 
{
	Vector3 targetPosition = Vector3.zero;
	LeaderTalentValues talentValues = new LeaderTalentValues();

	List<BaseSoldierAI> enemies = BaseSoldierAI.EnemyInstances;	
	private List<Building> buildings = Building.AllInstances;

	/// <summary>
	/// If the leader check fails, any squad member AI stops its special attack and the curse never
	/// starts.
	/// </summary>
	public override void ActualAction(GameObject owner, Vector3 position, LeaderTalentValues values)
	{
		_leaderGametObject = owner;
		targetPosition = position;

		if(!m_SetMemberAndCheckIfLeader())
		{
			if(_leaderSquadMemberAI)
			{
				_leaderSquadMemberAI.StopSpecialAttack();
			}
			
			return;
		}


		talentValues = values;
		targetPosition = position;




		
		StartCoroutine(CurseRoutine());
	}


	IEnumerator CurseRoutine()
	{
		// Distances are compared squared, so no square root is needed. With an area of 5, sqrArea
		// is 25: a target 4 units away (16) is inside the zone, and one 6 units away (36) is
		// outside.
		float sqrArea = talentValues.area * talentValues.area;
		if(enemies.Count > 0)
		{
			Object enemyPoisonPrefab = Resources.Load("Prefabs/EnemyPoison");
			for(int i = 0; i < enemies.Count; i++)
			{
				BaseSoldierAI enemy = enemies[i];
				if(ToolKit.SqrDistance2D(targetPosition, enemy.transform.position) <= sqrArea)
				{
					if(enemyPoisonPrefab)
					{
						GameObject poison = Instantiate(enemyPoisonPrefab, enemy.transform.position, Quaternion.identity) as GameObject;
						poison.transform.parent = enemy.transform;
						poison.transform.position = Vector3.zero;
						if(poison)
						{
							// Parenting the effect with zero local offset makes it follow the
							// enemy. It is destroyed after the talent duration, so it lasts as
							// long as the damage phase.
							poison.transform.parent = enemy.transform;
							poison.transform.localPosition = Vector3.zero;
							poison.transform.localScale = Vector3.one;
							poison.transform.localRotation = Quaternion.identity;
							Destroy(poison,talentValues.duration);
						}
						else
						{
							Debug.LogError("Could not instantiate CursedGround on enemy @ CursedGround");
						}
					}
				}
			}
		}

		if (buildings.Count > 0) {
			Object buildingPoisonPrefab = Resources.Load ("Prefabs/EnemyPoison");
			for (int i = 0; i < buildings.Count; i++) {
				Building building = buildings [i];
				if (ToolKit.SqrDistance2D (targetPosition, building.transform.position) <= sqrArea) {
					if (buildingPoisonPrefab) {
						GameObject poison = Instantiate (buildingPoisonPrefab, building.transform.position, Quaternion.identity) as GameObject;
						poison.transform.parent = building.transform;
						poison.transform.position = Vector3.zero;
						if (poison) {
							poison.transform.parent = building.transform;
							poison.transform.localPosition = Vector3.zero;
							poison.transform.localScale = Vector3.one;
							poison.transform.localRotation = Quaternion.identity;
							Destroy (poison, talentValues.duration);
						} else {
							Debug.LogError ("Could not instantiate CursedGround on Building @ CursedGround");
						}
					}
				}
			}
		}
		
		// The range marker stays at the target point for the same duration as the curse.
		Object rangeParticlePrefab = Resources.Load("Prefabs/SkullRangeParticle");
		if(rangeParticlePrefab)
		{
			GameObject rangeParticle = Instantiate(rangeParticlePrefab, targetPosition, Quaternion.identity) as GameObject;
			if(rangeParticle)
			{
				Destroy(rangeParticle,talentValues.duration);
			}
			else
			{
				Debug.LogError("Could not instantiate RangeIndicatorParticle @ CursedGround");
			}
		}
		
		AudioManager.sharedInstance.PlaySound("P31_Space_Jam_v2_Tower_Cursed_Ground",true);
		yield return new WaitForSeconds(1.1f);
		
		if(_leaderSquadMemberAI)
		{
			_leaderSquadMemberAI.StopSpecialAttack();
		}
		
		// The duration is counted from after the 1.1 second wait, so the whole effect lasts about
		// duration + 1.1 seconds.
		float endTime = Time.time + talentValues.duration;
		
		// This matches the 0.2 second wait below, so each second deals roughly the full damage
		// value. Damage 50 gives 10 per tick. The int cast truncates, so damage 4 gives (int)0.8 =
		// 0 per tick.
		float tickFactor = .2f;
		while(Time.time < endTime)
		{
			
			if(enemies.Count > 0)
			{
				// Walking backwards keeps lower indexes valid if the current entry leaves the list
				// during Takehit.
				for(int i = enemies.Count -1; i >= 0; i--)
				{
					if(ToolKit.SqrDistance2D(targetPosition, enemies[i].transform.position) <= sqrArea)
					{
						Debug.Log("Damage done: " + talentValues.damage);
						enemies[i].Takehit((int)(talentValues.damage *tickFactor), eWeaponTypes.NONE,_leaderGametObject,0);
					}
				}
			}



			if(buildings.Count > 0)
			{
				for(int i = buildings.Count -1; i >= 0; i--)
				{
					if(ToolKit.SqrDistance2D(targetPosition, buildings[i].transform.position) <= sqrArea)
					{
						Debug.Log("Damage done: " + talentValues.damage);
						buildings[i].Takehit((int)(talentValues.damage * tickFactor),_leaderGametObject,eWeaponTypes.NONE);
					}
				}
			}


			yield return new WaitForSeconds(.2f);
		}
		
	}
}
