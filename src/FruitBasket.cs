using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maxwell's fruit basket: heals each living player unit within the talent's range of the caster
/// once, by the talent's amount in percent of the unit's maximum hitpoints.
/// </summary>
public class FruitBasket : TalentEffectBase
{
	public override void ActualAction(GameObject caster, Vector3 target, LeaderTalentValues values)
	{
		if (caster != null && values != null)
		{
			Vector3 center = caster.transform.position;
			float sqrRange = values.range * values.range;
			List<BaseSoldierAI> allies = BaseSoldierAI.PlayerInstances;
			for (int i = 0; i < allies.Count; i++)
			{
				BaseSoldierAI ally = allies[i];
				if (ally == null || !ally.isAlive)
				{
					continue;
				}
				Vector3 offset = ally.transform.position - center;
				offset.y = 0f;
				if (offset.sqrMagnitude <= sqrRange)
				{
					ally.AddHitpoints((int)(ally.maxHitpoints * values.amount / 100f), false);
				}
			}
		}
		// The button makes a new basket on the next use.
		Destroy(gameObject);
	}
}
