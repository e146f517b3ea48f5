/*
 * Applies a grenade powerup at a point: it records consumable use unless a replay is playing,
 * spawns an effect and sound, then after a delay deals explosive damage scaled by the powerup's
 * magic value.
 */
using System.Collections; // required for Coroutines
using System.Collections.Generic;
using UnityEngine;

public class GrenadeBomb:PlaceableItem 
{
	public override void ActualAction(Vector3 hitPos)
	{
        if(!ReplayManager.Instance.IsPlayingPlayback())
		DailyMissionManager.Instance.UseConsumable(PowerupType.GrenadeBomb, 1);
		
		Object flyObject = Resources.Load("Magic/GrenadeExplosionEffect");
		if(flyObject)
		{
			Quaternion fqRotation = Quaternion.identity;
			fqRotation.x = 1;
			fqRotation.y = 0;
			fqRotation.z = 0;
			var effect = Instantiate(flyObject, hitPos, fqRotation) as GameObject;
			if (effect)
			{
				Destroy(effect, 1.5f);
			}
		}
		
		AudioManager.sharedInstance.PlaySound(SoundIDs.jammingCream, true);
		
		StartCoroutine(DelayEffect());
	}
	
	IEnumerator DelayEffect()
	{
		// The wait matches the effect's 1.5-second lifetime, so damage lands as the effect is
		// destroyed.
		yield return new WaitForSeconds(1.5f);
		int iMagicValue = UnitManager.Instance.GetMagicValue(PowerupType.GrenadeBomb);
		new ExplosiveDamage(null, hitPos ,m_Range, (int)(iMagicValue), null, 3f, "Grenade Bomb" , 350f, true, true, -1f, true);
	}
}
