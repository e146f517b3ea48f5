/*
 * Places a bomb that puts every intact building of the listed types within range under control for
 * the power-up's duration.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlBomb : PlaceableItem
{
	private float controlTime;

	private float rangeSqr;

	public List<eBuildingType> AffectsBuildings = new List<eBuildingType>();

	public override void ActualAction(Vector3 worldPos)
	{
		if (!ReplayManager.Instance.IsPlayingPlayback())
		{
			// Only live play counts towards daily missions, so replays don't count the same use
			// again.
			DailyMissionManager.Instance.UseConsumable(PowerupType.ControlBomb, 1);
		}
		controlTime = ((!ReplayManager.Instance.IsPlayingPlayback()) ? UnitManager.Instance.GetConsumableDuration(PowerupType.ControlBomb) : durationForReplay);
		// Replays use a fixed set of tower types, a range of 2 and the recorded duration. Each
		// replayed use adds the types again, and Contains still matches them.
		if (ReplayManager.Instance.IsPlayingPlayback())
		{
			AffectsBuildings.Add(eBuildingType.ANTI_AIR_TOWER);
			AffectsBuildings.Add(eBuildingType.ARCHER_TOWER);
			AffectsBuildings.Add(eBuildingType.CANNON_TOWER);
			AffectsBuildings.Add(eBuildingType.VOODOO_TOWER);
			m_Range = 2f;
		}
		// The check compares squared distances and skips the square root: with range 2, rangeSqr
		// is 4, so a tower 1.5 away (2.25) is taken and one 2.5 away (6.25) is not.
		rangeSqr = m_Range * m_Range;
		AudioManager.sharedInstance.PlaySound("activation", true);
		ShowRangeBar(worldPos, Vector3.zero, controlTime);
		for (int i = 0; i < Building.AllInstances.Count; i++)
		{
			// Entries that were destroyed as Unity objects, or buildings marked Destroyed, are
			// skipped.
			if ((Object)Building.AllInstances[i] == (Object)null || Building.AllInstances[i].Destroyed)
			{
				continue;
			}
			Building building = Building.AllInstances[i];
			if (AffectsBuildings.Contains(building.buildingType))
			{
				float num = ToolKit.SqrDistance2D(worldPos, building.transform.position);
				if (num <= rangeSqr)
				{
					building.SetControlled(controlTime);
				}
			}
		}
	}
}
