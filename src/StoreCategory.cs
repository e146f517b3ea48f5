/// <summary>
/// Store sections; parsed by name from the store data.
/// </summary>
public enum StoreCategory
{
	MAIN,
	PREMIUM_CURRENCY,
	SOFT_CURRENCY,
	INGAME_SOFT_CURRENCY,
	PEARL,
	SHIELD,
	DECORATIVE_BUILDINGS,
	EVENT_EASTER,
	UNIT_CHEAT
}
