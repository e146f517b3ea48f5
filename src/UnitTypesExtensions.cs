/// <summary>
/// Names of a unit type: its display/object name and the name of its prefab under Resources/units.
/// </summary>
public static class UnitTypesExtensions
{
	public static string AsString(this UnitTypes type)
	{
		return type.ToString();
	}

	/// <summary>
	/// The prefab of a unit lies under Resources/units and is named after the unit type.
	/// </summary>
	public static string Path(this UnitTypes type)
	{
		return type.ToString();
	}
}
