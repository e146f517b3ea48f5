/// <summary>
/// Compares PowerupCategory values by equality and hashes each one to its integer value; the single
/// shared Instance works because the comparer holds no state.
/// </summary>
internal sealed class PowerupCategoryComparer : global::System.Collections.Generic.IEqualityComparer<global::PowerupCategory>
{
	public PowerupCategoryComparer()
	{
	}

	public bool Equals(global::PowerupCategory x, global::PowerupCategory y)
	{
		return x == y;
	}

	public int GetHashCode(global::PowerupCategory value)
	{
		return (int)value;
	}

	public static readonly global::PowerupCategoryComparer Instance = new global::PowerupCategoryComparer();
}
