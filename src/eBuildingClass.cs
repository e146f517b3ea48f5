/// <summary>
/// Kinds of building behaviour; parsed by name from the building data.
/// </summary>
public enum eBuildingClass
{
	GENERIC,
	IMPORTANT,
	RESOURCE,
	DEFENCE,
	WALL,
	CONSTRUCTION,
	EVENT
}
