/*
 * A one-step guide that jumps the camera to the building in ShowMeHowManager.Target and instantly
 * finishes what that building is doing. A building upgrade is finished first. Otherwise the
 * building type selects unit hiring, the blacksmith upgrade or the alchemist's brews or consumable
 * upgrades. The next call lands in default and aborts.
 */
using UnityEngine;

public class ShowMeHowFinishNow : ShowMeHowBase
{
	public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
	{
		return ShowMeHowManager.ShowMeHow.FinishNow;
	}

	public override bool ShouldAbort()
	{
		if (ShowMeHowManager.Instance == null || UnitManager.Instance == null)
		{
			return true;
		}
		return false;
	}

	public override void Run()
	{
		var t = Time.time;
		if (t < _allowRunFromTime)
			return;
		
		if (ShouldAbort())
		{
			Abort();
			return;
		}
		
		switch (_step)
		{
			case 0:
		
				Building building;
				GameObject target = ShowMeHowManager.Instance.Target;
				if (target)
				{
					building = target.GetComponent<Building>();
					if (building)
					{
						RtsCamera cam = Camera.main.GetComponent<RtsCamera>();
						if (cam)
						{
							cam.JumpTo(building.gameObject);
							cam.ForcedUpdate();
						}
						
						// A running building upgrade takes precedence over the building's own
						// work.
						if (building.Upgrading)
						{
							building.InstantFinishUpgrade();
						}
						else
						{
							switch (building.buildingType)
							{
								case eBuildingType.BASIC_BARRACKS:
								case eBuildingType.SHOOTING_RANGE:
									UnitManager.Instance.InstantHireUnitsFrom(ref building);
									break;
								
								case eBuildingType.BLACKSMITH:
									UnitManager.Instance.InstantFinishUpgrade();
									break;
								
								case eBuildingType.MAD_ALCHEMIST:
									// Brews are finished before consumable upgrades, and only one
									// of the two kinds is finished per run.
									if (UnitManager.Instance.IsAnyConsumableBeingBrewed())
									{
										UnitManager.Instance.InstantFinishConsumableBrews();
									}
									else if (UnitManager.Instance.IsAnyConsumableBeingUpgraded())
									{
										UnitManager.Instance.InstantFinishConsumableUpgrades();
									}
									break;
							}
						}
					}
				}
				// The step advances even with no target, no Building component or an unhandled
				// type, in which case nothing is finished.
				AdvanceStep();
				break;
			
			default:
				Abort();
				break; 
		}
	}
}
