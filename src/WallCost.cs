/*
 * Shows the gold and defensive-point costs, turning each label red when the player cannot cover
 * it.
 */
using UnityEngine;

public class WallCost : MonoBehaviour
{
    public UILabel GoldCost;
	public UILabel DefensiveCost;


	internal void UpdateGoldCost(int cost)
	{
		if (this.GoldCost != null && GameManager.Instance != null)
		{
			// Red when RamCurrent is below the cost; an exact match stays white.
			if (GameManager.Instance.GetTotalGold() < cost)
			{
				this.GoldCost.color = Color.red;
			}
			else
			{
				this.GoldCost.color = Color.white;
			}
			this.GoldCost.text = cost.ToString();
		}
	}

	internal void UpdateDefensiveCost(int cost)
	{
		if (this.DefensiveCost != null && BuildingManager.Instance != null)
		{
			// Red only when the cost would push used points past the maximum; reaching the maximum
			// exactly stays white.
			if (BuildingManager.Instance.GetUsedDefensivePoints() + cost > BuildingManager.Instance.GetMaxDefensivePoints())
			{
				this.DefensiveCost.color = Color.red;
			}			
			else
			{
				this.DefensiveCost.color = Color.white;
			}
			this.DefensiveCost.text = cost.ToString();
		}
	}
}
