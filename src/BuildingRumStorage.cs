/*
 * Stores rum. It reports capacity and fill level to the UI and storage queries, and Start and
 * Update only call the base class.
 */
using UnityEngine;

public class BuildingRumStorage : Building
{
	public BuildingRumStorage ()
	{
		
	}
	
	// Use this for initialization
	public override void Start ()
	{
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
	}
		
	public override string GetValueString()
	{
		// The stored amount and the capacity replace the [AMOUNT] and [TOTAL_AMOUNT] placeholders
		// in the localized text.
		return Language.Get("ISLAND_PANEL_RUM_AMOUNT_STORED").Replace("[AMOUNT]",Data.RumAmount.ToString()).Replace("[TOTAL_AMOUNT]",Data.RumStorageSpace.ToString());
	}
	
	public override float GetValueMin()
	{
		return 0.0f;
	}
	
	public override float GetValueMax()
	{
		// The value range is 0 to RumStorageSpace, with RumAmount as the current value.
		return Data.RumStorageSpace;
	}
	
	public override float GetValueCurrent()
	{
		return Data.RumAmount;
	}

	public override bool HasRumStorageSpace()
	{
		return true;
	}
	public override int GetRumStorageMaxSpace()
	{
		return Data.RumStorageSpace;
	}
	public override int GetRumStorageSpaceLeft()
	{
		// Free space is the capacity minus the stored amount. For example, 500 capacity holding
		// 320 leaves 180.
		return Data.RumStorageSpace - Data.RumAmount;
	}
	public override int GetRumAmountInStorage()
	{
		return (int)Data.RumAmount;
	}
}
