/*
 * A placed item that stuns enemy units and the listed building types within m_Range of the drop
 * point. The stun lasts for a duration taken from upgrades or from the replay, and the item plays
 * its effects and sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoodooDoll : PlaceableItem 
{
	
	public List<eBuildingType> AffectsBuildings = new List<eBuildingType>();

	public override void ActualAction(Vector3 pos)
	{
		// During a replay the consumable is not counted again, and the stored durationForReplay is
		// used so the replay repeats the recorded stun length.
		if(!ReplayManager.Instance.IsPlayingPlayback())
		{
			DailyMissionManager.Instance.UseConsumable (PowerupType.FoofPowder, 1);
		}

		float duration = (!ReplayManager.Instance.IsPlayingPlayback()) ? UnitManager.Instance.GetConsumableDuration( powerupType ) : durationForReplay;
		UnitManager.Instance.Stun(duration, pos, m_Range, true);

		ShowRangeBar(pos, Vector3.zero, duration);

		for (int i = 0; i < Building.AllInstances.Count; i++) 
		{
			if (Building.AllInstances [i] == null || Building.AllInstances [i].Destroyed) continue;
			Building building = Building.AllInstances [i];
			// Compares the squared 2D distance against the squared range to avoid a square root.
			// With m_Range 4, a building at a squared distance of up to 16, which is 4 units, is
			// stunned.
			if (AffectsBuildings.Contains(building.buildingType) && ToolKit.SqrDistance2D(building.transform.position, pos) <= m_Range * m_Range) 
			{
				building.Stun (duration);
				Object particleResource = Resources.Load ("FX/Tower/Stun/FX_tower_stun");
				if (particleResource) 
				{
					GameObject effect = Instantiate (particleResource, building.transform.position, Quaternion.identity) as GameObject;
					if (effect) 
					{
						GameObject.Destroy (effect, duration);
					}
				}
			}			
		}

		Object particleResource2 = Resources.Load ("FX/Upgrades/Upgrade1b");
		if (particleResource2) 
		{
			GameObject fx = Instantiate (particleResource2, pos, Quaternion.identity) as GameObject;
			if (fx) 
			{
				GameObject.Destroy (fx, duration);
			}
		}

		AudioManager.sharedInstance.PlaySound ("voodoo_doll");
	}
}
