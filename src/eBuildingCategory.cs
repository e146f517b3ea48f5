/// <summary>
/// Build menu categories of buildings; parsed by name from the building data.
/// </summary>
public enum eBuildingCategory
{
	NONE,
	ECONOMY,
	GOLD_RUM,
	SKULLS,
	MILITARY,
	DEFENSIVE,
	SUPPORT,
	DECORATION,
	FACTION,
	IMMUNITY,
	PEARLSHOP
}
