using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The ground smash of a big brute: hits, at once, every living unit of the other side than the
/// instigator within radius of the position (on the ground plane) and, when asked, every attackable
/// building whose bounds are in that radius. Like ExplosiveDamage, the work is done by the
/// constructor.
/// </summary>
public class KongSmash
{
	public KongSmash(GameObject instigator, Vector3 position, float radius, int damage, string soundName, float soundVolume, bool damageUnits, bool damageBuildings)
	{
		if (AudioManager.sharedInstance != null && !string.IsNullOrEmpty(soundName))
		{
			AudioManager.sharedInstance.PlaySound(soundName, true);
		}

		float radiusSqr = radius * radius;

		if (damageUnits)
		{
			BaseSoldierAI smasher = instigator != null ? instigator.GetComponent<BaseSoldierAI>() : null;
			// An enemy smasher hits the player's units, any other the enemy's.
			List<BaseSoldierAI> targets = (smasher != null && smasher.IsEnemy()) ? BaseSoldierAI.PlayerInstances : BaseSoldierAI.EnemyInstances;
			for (int i = targets.Count - 1; i >= 0; i--)
			{
				BaseSoldierAI target = targets[i];
				if (target == null || !target.isAlive || target == smasher)
				{
					continue;
				}
				Vector3 d = target.cachedTransform.position - position;
				if (d.x * d.x + d.z * d.z < radiusSqr)
				{
					target.Takehit(damage, eWeaponTypes.CANNON, instigator, 0f, false);
				}
			}
		}

		if (damageBuildings)
		{
			List<Building> buildings;
			Building.GetBuildingsInRange(out buildings, position, radius);
			for (int i = buildings.Count - 1; i >= 0; i--)
			{
				Building building = buildings[i];
				if (!building || !building.Attackable())
				{
					continue;
				}
				building.Takehit(damage, instigator, eWeaponTypes.CANNON, false);
			}
		}

		if (ExplosionRipple.sharedInstance != null)
		{
			ExplosionRipple.sharedInstance.AddForce(position, 2f, 1f);
		}
	}
}
