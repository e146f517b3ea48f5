/// <summary>
/// Equality comparer for PowerupType: equal values are equal, and the hash is the underlying
/// integer, so equal values always hash alike.
/// </summary>
internal sealed class PowerupTypeComparer : global::System.Collections.Generic.IEqualityComparer<global::PowerupType>
{
	public PowerupTypeComparer()
	{
	}

	public bool Equals(global::PowerupType x, global::PowerupType y)
	{
		return x == y;
	}

	public int GetHashCode(global::PowerupType value)
	{
		return (int)value;
	}

	public static readonly global::PowerupTypeComparer Instance = new global::PowerupTypeComparer();
}
