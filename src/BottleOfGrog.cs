/*
 * Heals the player's own units standing inside a circle around a placed point for a set time.
 * ActualAction charges the consumable outside replays, reads strength and duration, and shows the
 * range marker. It then attaches a particle to each unit in range, spawns a splash and plays a
 * sound. Last, it starts UpdateHealth, which relies on the unit list, position and duration that
 * ActualAction stored in fields, so it must only run after they are set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BottleOfGrog : PlaceableItem
{	
	
	int healthPerSec;
	float duration;
	List<BaseSoldierAI> _units;
	Vector3 _position;
	
	public override void ActualAction ( Vector3 position )
	{
		if( ReplayManager.Instance.IsPlayingPlayback() == false )
            DailyMissionManager.Instance.UseConsumable( PowerupType.BottleOfGrog, 1 );

		// health 
		healthPerSec = (int) UnitManager.Instance.getPowerupStrength ( PowerupType.BottleOfGrog );
		// During playback the fixed durationForReplay is used in place of the consumable duration.
		duration = ReplayManager.Instance.IsPlayingPlayback() ? durationForReplay : UnitManager.Instance.GetConsumableDuration ( PowerupType.BottleOfGrog );
		// A squared radius lets the range checks skip the square root: m_Range 5 gives 25.
		float areaOfEffectSqr = m_Range * m_Range;
		
		_position = position;
		ShowRangeBar( _position, Vector3.zero, duration );
		
		// health vfx 
		UnityEngine.Object healthEffect = Resources.Load("BottleOfGrog/Particle");
        _units = BaseSoldierAI.PlayerInstances;
        if( _units.Count >0 )
		{
			
			foreach( BaseSoldierAI unit in _units )
			{
				// Only units in range at placement get the particle; units that walk in later are
				// still healed but show no effect.
				if( ToolKit.SqrDistance2D ( _position , unit.transform.position) > areaOfEffectSqr ) continue; 
				if( healthEffect )
				{
					GameObject vfx = Instantiate(healthEffect , unit.transform.position , Quaternion.identity) as GameObject;
					if( vfx )
					{
						// Parenting makes the effect follow the unit, and Destroy with duration
						// removes it when the heal ends.
						vfx.transform.parent = unit.transform ;
						vfx.transform.localPosition = Vector3.zero;
						vfx.transform.localScale = Vector3.one;
	                    vfx.transform.localRotation = Quaternion.identity;
						Destroy(vfx, duration );
					}
					else
						Debug.LogError("Failed to load Bottle of Grog vfx");
				}
			}
		}
		
		// Splash Effect
		UnityEngine.Object splashEffect = Resources.Load("Items/Grog_Splash");
        if( splashEffect )
		{
            GameObject go = Instantiate(splashEffect , position , Quaternion.identity) as GameObject;
            if( go )
			{
                Destroy(go as GameObject, duration);
            }
        }
		AudioManager.sharedInstance.PlaySound( "bottle_of_grog" , true );
		StartCoroutine( UpdateHealth( ) );
	}
	
	private IEnumerator UpdateHealth( )
	{	
		float endTime = Time.time + duration ;
		float deltaTime = 0.5f;
		// The int cast truncates each tick: 15 per second gives 7.5, so 7 is healed every half
		// second.
		float healthPerDeltatime = healthPerSec* deltaTime;
		float areaOfEffectSqr = m_Range * m_Range;
				
		if(_units.Count <= 0) yield break;
		// The first tick runs at once, before any wait, so a 10 second duration gives about 20
		// ticks.
		while ( Time.time < endTime )
		{	
			for(int i = 0 ; i < _units.Count ; ++i )
			{
				// Range is checked again on each tick, so a unit is healed only while it stands in
				// the circle.
				if( ToolKit.SqrDistance2D ( _position , _units[i].transform.position) > areaOfEffectSqr ) continue; 
				_units[i].AddHitpoints ( (int)healthPerDeltatime , false );
			}
			yield return new WaitForSeconds( deltaTime );
		}
		
		yield break;
	}
}
