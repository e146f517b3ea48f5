/*
 * Rum-producing building that keeps its stock in the shared item fields of BuildingData and hands
 * out whole units when collected.
 */
using UnityEngine;

public class BuildingDistillery : ResourceBuilding
{
	/// <summary>
	/// Collects only the integer part: 12.7 stored returns 12 and leaves 0.7.
	/// </summary>
	public override int RequestCollect()
	{
		int num = (int)Mathf.Floor(base.Data.ItemAmount);
		if (num > 0)
		{
			base.Data.ItemAmount -= num;
			indicatorDisplayed = false;
			Debug.Log("Rum collected(" + num + "). New stored amount=[" + base.Data.ItemAmount + "]");
			return num;
		}
		return 0;
	}

	protected override CollectibleType GetCollectibleType()
	{
		return CollectibleType.Rum;
	}

	protected override float GetBuff()
	{
		return GameManager.Instance.RumBonus;
	}

	public override string GetValueString()
	{
		int productionSpeed = (int)BuildingManager.Instance.GetProductionSpeed(buildingType, base.Level);
		return Language.Get("BLCK_BUILDING_DESTILLERY_TOOLTIP").Replace("{AMOUNT}", productionSpeed.ToString());
	}

	public override bool HasRumProduction()
	{
		return true;
	}

	public override bool HasInternalRumStorageSpace()
	{
		return true;
	}

	/// <summary>
	/// Rum capacity and stock are read from ItemStorageSpace and ItemAmount, not from the rum
	/// fields.
	/// </summary>
	public override int GetRumStorageMaxSpace()
	{
		return base.Data.ItemStorageSpace;
	}

	public override int GetRumAmountInStorage()
	{
		return (int)base.Data.ItemAmount;
	}
}
