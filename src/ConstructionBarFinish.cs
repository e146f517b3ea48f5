using UnityEngine;

/// <summary>
/// Finish-now button on a building's progress bar. A click finishes at once what the building is
/// doing: its upgrade, else the units, equipment or consumables it works on.
/// </summary>
public class ConstructionBarFinish : MonoBehaviour
{
	private Building _building;

	public Building Building
	{
		get { return _building; }
		set { _building = value; }
	}

	private void OnClick()
	{
		if (_building == null)
		{
			return;
		}
		if (_building.Upgrading)
		{
			_building.InstantFinishUpgrade();
			return;
		}
		if (UnitManager.Instance == null)
		{
			return;
		}
		switch (_building.buildingType)
		{
		case eBuildingType.BASIC_BARRACKS:
		case eBuildingType.SHOOTING_RANGE:
			UnitManager.Instance.InstantHireUnitsFrom(ref _building);
			break;
		case eBuildingType.BLACKSMITH:
			UnitManager.Instance.InstantFinishUpgrade();
			break;
		case eBuildingType.MAD_ALCHEMIST:
			// Brews go first; consumable upgrades only when nothing is brewing.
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
