using System;
using UnityEngine;

/// <summary>
/// Progress bar in the building info window while the shown building (the active building)
/// upgrades: the share of the upgrade done and the time left.
/// </summary>
public class BuildingInfoUpgradeBar : MonoBehaviour
{
	public UISlider slider;
	public UILabel timeLabel;

	private void Update()
	{
		if (BuildingManager.Instance == null || !BuildingManager.Instance.activeBuilding)
		{
			return;
		}
		Building building = BuildingManager.Instance.activeBuilding.GetComponent<Building>();
		if (building == null || !building.Upgrading)
		{
			return;
		}
		TimeSpan left = building.GetConstructionTimeLeft();
		double total = (building.ConstructionReady - building.ConstructionStarted).TotalSeconds;
		float done = total > 0 ? Mathf.Clamp01(1f - (float)(Math.Max(left.TotalSeconds, 0) / total)) : 1f;
		if (slider != null)
		{
			slider.value = done;
		}
		if (timeLabel != null)
		{
			timeLabel.text = ToolKit.GetTimeAsString(left);
		}
	}
}
