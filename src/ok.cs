/// <summary>
/// Item type asked of the Samsung in-app purchase plug-in by SamsungIAPBridge.GetItemList; the
/// plug-in takes it as its number.
/// </summary>
internal enum ok
{
	Consumable = 0,
	NonConsumable = 1,
	Subscription = 2,
	All = 10
}
