/*
 * Places a grog item that gives temporary health to player soldiers near the landing point.
 * ActualAction records the consumable, reads its health amount and duration, and attaches a buff
 * effect to each player soldier in range. It then spawns a projectile effect, plays a sound and
 * starts a coroutine that keeps adding hit points to soldiers in range until the duration ends.
 * _point and friendlies carry the target and the soldiers from the first step to the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GangBottleOfGrog : PlaceableItem 
{
	// Pos     = where the bottle will land.
	// Range   = Area of effect.
	// Duraton = Temporary Health Duration.
	private int temporaryHealth;
	private float _grogTotalDuration;
	
	List<BaseSoldierAI> friendlies = new List<BaseSoldierAI>();
	
	Vector3 _point = new Vector3();
	
	public override void ActualAction(Vector3 pos)
	{		
		DailyMissionManager.Instance.UseConsumable(PowerupType.GangBottleOfGrog, 1);
		
		temporaryHealth = UnitManager.Instance.GetConsumableDamage(PowerupType.GangBottleOfGrog);
		_grogTotalDuration = UnitManager.Instance.GetConsumableDuration(PowerupType.GangBottleOfGrog);
	
		_point = pos;		
		float sqrRange = m_Range * m_Range;
		
		// add explosive force
		ShowRangeBar(pos, Vector3.zero, _grogTotalDuration);
		
		// FX for range drop on players
		Object rangeDropFXPrefab = Resources.Load("GrogBuff");
		
		// Effects
		friendlies = BaseSoldierAI.PlayerInstances;
		if (friendlies.Count > 0)
		{
			foreach(BaseSoldierAI friend in friendlies)
			{
				// Compares squared 2D distance with m_Range squared to avoid a square root; the
				// buff is parented to the soldier so it follows them, and it is destroyed when the
				// duration ends.
				if(ToolKit.SqrDistance2D(_point, friend.transform.position) <= sqrRange)
				{
					if (rangeDropFXPrefab)
					{
						GameObject rangeDropFX = Instantiate(rangeDropFXPrefab, friend.transform.position, Quaternion.identity) as GameObject;
						if (rangeDropFX)
						{
							rangeDropFX.transform.parent        = friend.transform;
							rangeDropFX.transform.localPosition = Vector3.zero;
							rangeDropFX.transform.localScale    = Vector3.one;
							rangeDropFX.transform.localRotation = Quaternion.identity;
							Destroy(rangeDropFX, _grogTotalDuration);
						}
						else
							Debug.LogError("Cant find rangeBuffVFXPrefab");
					}
				}
			}
		}
		
		Object bottleOfGrogFXPrefab = Resources.Load("traveling_projectile_mortar");
		if (bottleOfGrogFXPrefab)
		{
			GameObject bottleOfGrogFX = Instantiate(bottleOfGrogFXPrefab, pos, Quaternion.identity) as GameObject;
			if (bottleOfGrogFX)
			{
				Destroy(bottleOfGrogFX, _grogTotalDuration);			
			}
		}
		AudioManager.sharedInstance.PlaySound("BasicHeavySmoke", true);
		
		StartCoroutine(ApplyTemporaryHealth());
	}
	
	#region Temp Health on Friendlies	
	IEnumerator ApplyTemporaryHealth()
	{
		float endTime = Time.time + _grogTotalDuration;
		float dotTick = 0.5f;
		float totalDamage = temporaryHealth;
		// Each 0.5 second tick adds half of temporaryHealth, truncated to int: 20 over 3 seconds
		// adds 10 per tick for about 6 ticks, while 3 adds 1 per tick.
		float totalDamagePerTick = totalDamage * dotTick; 
		float sqrRange = m_Range * m_Range;
		
		// Ends at once if the list is empty when the coroutine starts.
		if (friendlies.Count <= 0)
			yield break;
		
		while (Time.time < endTime) 
		{
			for (int i = 0; i < friendlies.Count; i++)
			{		
				// Range is checked again on every tick, so soldiers who move into or out of the
				// area start or stop gaining health.
				if(ToolKit.SqrDistance2D(_point, friendlies[i].transform.position) <= sqrRange)
				{
					friendlies[i].AddHitpoints((int)totalDamagePerTick, false);
				}
			}
			yield return new WaitForSeconds(dotTick);
		}
	}
	#endregion
}
