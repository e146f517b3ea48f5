/// <summary>
/// Index of a string in NcStringRegister's tables.
/// </summary>
public enum eStringID
{
	k_PlacementColor,
	k_GridColor,
	k_EvilCampAppend
}
