/*
 * Asks the GUI manager for a training bar for a building, resets its ConstructionBar and links its
 * finish component to the building. A bar without a ConstructionBar is destroyed.
 */
using UnityEngine;

public class RaidMissionBar : BaseBar
{
	public RaidMissionBar(Building building) : base(building)
	{
		if (GUIManager.Instance != null)
		{
			bar = GUIManager.Instance.AddTrainingBar();
			if (bar != null && bar.gameObject != null)
			{
				barScript = bar.gameObject.GetComponent<ConstructionBar>();
				if (barScript != null)
				{
					barScript.Reset();
					var bcoi = barScript.gameObject.GetComponentInChildren<ConstructionBarFinish>();
					if (bcoi)
						bcoi.Building = building;
				}
				else
					Object.Destroy(bar.gameObject);
			}
		}
	}
}
