/// <summary>
/// A collectable barrel building that, when destroyed, resets the amount on its item if that item
/// is a GiftBarrelItem.
/// </summary>
public class BuildingGiftBarrel : BuildingCollectable
{
	public GiftBarrel m_GiftBarrel = null;
	internal Item barrelItem = null;

	public override void OnDestroy()
	{
		base.OnDestroy();
		GiftBarrelItem giftBarrelItem = barrelItem as GiftBarrelItem;

		if (giftBarrelItem)
		{
			giftBarrelItem.ResetAmount();
		}
	}
}
