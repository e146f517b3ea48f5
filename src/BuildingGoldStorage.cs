/// <summary>
/// A storage building that reports the player's overall gold and gold capacity, not gold held by
/// this one building. Its gold queries read Data.GoldAmount and Data.GetGoldStorageSpace(true):
/// with 3000 gold and 5000 space, 2000 is left. The value string fills both numbers into a
/// localized template.
/// </summary>
public class BuildingGoldStorage : Building {

	public override string GetValueString()
	{
		return Language.Get(bl.wn(-1075467203), bl.wn(-1075474334)).Replace(bl.wn(-1075472929), Data.GoldAmount.ToString()).Replace(bl.wn(-1075474408), Data.GetGoldStorageSpace(true).ToString());
	}

	public override float GetValueMin()
	{
		return 0f;
	}

	public override float GetValueMax()
	{
		return (float)Data.GetGoldStorageSpace(true);
	}

	public override float GetValueCurrent()
	{
		return (float)Data.GoldAmount;
	}

	public override bool HasGoldStorageSpace()
	{
		return true;
	}

	public override int GetGoldStorageMaxSpace()
	{
		return Data.GetGoldStorageSpace(true);
	}

	public override int GetGoldStorageSpaceLeft()
	{
		return Data.GetGoldStorageSpace(true) - Data.GoldAmount;
	}

	public override int GetGoldAmountInStorage()
	{
		return Data.GoldAmount;
	}
}
