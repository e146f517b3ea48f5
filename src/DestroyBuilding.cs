/*
 * Deletes or deselects the building being moved. Update keeps the last moved building, even after
 * none is moving. A click destroys it with its linked buildings when it is new, or a wall;
 * otherwise it only reselects.
 */
using UnityEngine;

public class DestroyBuilding : MonoBehaviour
{
	protected Building selectedBuilding;

	public virtual void Update()
	{
		if (BuildingManager.Instance.MovedBuilding != null)
		{
			selectedBuilding = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();
		}
	}

	private void OnClick()
	{
		if (selectedBuilding == null)
		{
			return;
		}
		// This reads as (level 0 or below and not placed) or a wall. Any other building is
		// deselected rather than destroyed.
		if (selectedBuilding.Level <= 0 && !selectedBuilding.Placed || selectedBuilding.buildingClass == eBuildingClass.WALL)
		{
			selectedBuilding.SetRangeIndicatorActive(false);
			BuildingManager.Instance.StartRotateBuilding(false);
			if (selectedBuilding.buildingType == eBuildingType.GIFT_BARREL || selectedBuilding.buildingType == eBuildingType.SPECIAL_GIFT)
			{
				BuildingManager.Instance.SelectSpecificBuilding(cancelledSelection: false);
			}
			BuildingManager.Instance.DestroyBuildingWithLinked(selectedBuilding);
		}
		else
		{
			BuildingManager.Instance.SelectSpecificBuilding();
		}
		selectedBuilding = null;
	}
}
