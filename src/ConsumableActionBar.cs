/// <summary>
/// Bar over the mad alchemist while a consumable brews or upgrades; the building feeds it the
/// progress and time text.
/// </summary>
public class ConsumableActionBar : BaseBar
{
	public ConsumableActionBar(Building building) : base(building)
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
					ConstructionBarFinish finish = barScript.gameObject.GetComponentInChildren<ConstructionBarFinish>();
					if (finish)
					{
						finish.Building = building;
					}
				}
				else
				{
					// A bar object without a ConstructionBar script cannot be driven.
					UnityEngine.Object.Destroy(bar.gameObject);
				}
			}
		}
	}

	public void SetVisible(bool visible)
	{
		ShowHide(visible);
	}
}
