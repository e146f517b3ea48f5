/// <summary>
/// What a store item is paid with; parsed by name from the store data.
/// </summary>
public enum StoreCurrency
{
	MONEY,
	GOLD,
	RUM,
	SKULLS,
	PEARLS,
	SOFT,
	SPECIAL
}
