/*
 * Places a bombardment: using it records the consumable for daily missions, spawns a short-lived
 * area effect at the target, then fires a random scatter of explosions around that point from a
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GangBombardment : PlaceableItem 
{
	/// <summary>
	/// A default count that FireShells replaces with the configured consumable amount.
	/// </summary>
	public int ArtillyShells = 5;

	public override void ActualAction(Vector3 pos)
	{	
		DailyMissionManager.Instance.UseConsumable(PowerupType.GangBombardment, 1);
		
		hitPos = pos;	
		Object ArtilleryFX = Resources.Load("MeleeArea");
		if (ArtilleryFX) 
		{
			Quaternion fxRotation   = Quaternion.identity;
			GameObject fx = Instantiate(ArtilleryFX, pos, fxRotation) as GameObject;
			if (fx) 
			{
				Destroy(fx, 8.0f);			
			}
		}
		
		StartCoroutine(FireShells());
	}

	IEnumerator FireShells()
    {
        float waitTime = Random.Range(0.75f, 2.0f);
        yield return new WaitForSeconds(waitTime);
        int damage = UnitManager.Instance.GetConsumableDamage(PowerupType.GangBombardment);
        ArtillyShells = UnitManager.Instance.GetConsumableAmount(PowerupType.GangBombardment);

        var g = Resources.Load("Weapons/Projectiles/MG2ProjectileImpactEffect") as GameObject;
        // Holds per-shell wait times, computed first so the range bar knows its full duration. An
        // initial 1.0 plus five 0.4 delays shows the bar for 3.0 seconds, though only the
        // per-shell delays are waited.
        var hitPositions = new List<float>();
        float totalTime = 0.0f;
        float delayTime = Random.Range(0.75f, 2.0f);
        totalTime += delayTime;
        for (var i = 0; i < ArtillyShells; i++)
        {
            var explosionTimeDelay = Random.Range(0.35f, 0.5f);
            totalTime += explosionTimeDelay;

            hitPositions.Add(explosionTimeDelay);
        }

        ShowRangeBar(hitPos, Vector3.zero, totalTime);

        for (var i = 0; i < ArtillyShells; i++)
        {
            // A random heading around Y times (1,0,1) scaled by a random range factor; because
            // (1,0,1) has length about 1.41, offsets can reach about 1.41 times m_Range.
            var something = Quaternion.Euler(0, Random.Range(0f, 359f), 0) * (new Vector3(1, 0, 1) * (Random.Range(0, m_Range)));
            var pos = hitPos + something;

            var explosion = new ExplosiveDamage(null, pos, 1.8f, damage, g, 1.0f, "HighExplosive", 1000, true);

            yield return new WaitForSeconds(hitPositions[i]);
        }
    }
}
