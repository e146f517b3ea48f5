/// <summary>
/// Kinds of leader accessory.
/// </summary>
public enum LeaderItemType
{
	ARMOR
}
