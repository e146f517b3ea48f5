/// <summary>
/// Equality comparer for UnitTypes using == and the underlying integer as the hash; Instance is one
/// shared stateless copy.
/// </summary>
internal sealed class UnitTypesComparer : global::System.Collections.Generic.IEqualityComparer<global::UnitTypes>
{
	public UnitTypesComparer()
	{
	}

	public bool Equals(global::UnitTypes x, global::UnitTypes y)
	{
		return x == y;
	}

	public int GetHashCode(global::UnitTypes value)
	{
		return (int)value;
	}

	public static readonly global::UnitTypesComparer Instance = new global::UnitTypesComparer();
}
