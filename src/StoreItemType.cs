/// <summary>
/// Kinds of store item.
/// </summary>
public enum StoreItemType
{
	NONE
}
