/// <summary>
/// Kinds of requirement for a building level; parsed by name from the building data.
/// </summary>
public enum eBuildingRequirementType
{
	NONE,
	IMPOSSIBLE
}
