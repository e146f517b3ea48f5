/// <summary>
/// Equality comparer for StoreCategory that uses == and hashes each value to its underlying
/// integer; the static Instance is shared.
/// </summary>
internal sealed class StoreCategoryComparer : global::System.Collections.Generic.IEqualityComparer<global::StoreCategory>
{
	public StoreCategoryComparer()
	{
	}

	public bool Equals(global::StoreCategory x, global::StoreCategory y)
	{
		return x == y;
	}

	public int GetHashCode(global::StoreCategory value)
	{
		return (int)value;
	}

	public static readonly global::StoreCategoryComparer Instance = new global::StoreCategoryComparer();
}
