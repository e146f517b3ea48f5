/// <summary>
/// Seasonal events; parsed by name from the building and player data.
/// </summary>
public enum eEventType
{
	NONE,
	VALENTINE,
	ST_PATRICK,
	EASTER
}
