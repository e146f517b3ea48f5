/*
 * Produces gold and keeps it in its own storage. Collection takes only whole units and leaves the
 * fraction behind.
 */
using UnityEngine;

public class BuildingRaidCamp : ResourceBuilding
{
	public BuildingRaidCamp ()
	{
		
	}
	
	public override int RequestCollect ()
	{
		//Return the full ammount
		float ammount = Mathf.Floor(Data.ItemAmount);
		
		// Only the floored whole part is removed. For example, 12.7 stored returns 12 and leaves
		// 0.7, while 0.9 returns 0.
		if( ammount > 0.0f)
		{
			Data.ItemAmount -= ammount;
			
			//Show minus icon above building again
			indicatorDisplayed = false;
			
			// Clearing indicatorDisplayed allows the indicator above the building to show again.
			Debug.Log("Collected " + ammount + ". " +Data.ItemAmount+" left in storage");
			
			return (int)ammount;
		}
			
		return 0;
	}
	
	protected override CollectibleType GetCollectibleType()
	{
		return CollectibleType.Gold;
	}
	
	protected override float GetBuff ()
	{
		// Production is scaled by the game's current gold offer multiplier.
		return GameManager.Instance.GetGoldOfferMultiplier();
	}
	
	public override string GetValueString()
	{
		int productionSpeed = (int)BuildingManager.Instance.GetProductionSpeed(buildingType,Level);
		return Language.Get("X_GOLD_PER_HOUR").Replace("[VALUE]",productionSpeed.ToString());
	}
	
	public override bool HasGoldProduction()
	{
		return true;
	}
	public override bool HasInternalGoldStorageSpace()
	{
		return true;
	}
	public override int GetGoldStorageMaxSpace()
	{
		return Data.ItemStorageSpace;
	}
	public override int GetGoldAmountInStorage()
	{
		return (int)Data.ItemAmount;
	}
}
