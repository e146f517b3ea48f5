/// <summary>
/// App stores the game can be bought through.
/// </summary>
public enum StoreType
{
	Google_Play_Store,
	Samsung_Store
}
