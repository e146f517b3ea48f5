/// <summary>
/// Resources a producing building yields.
/// </summary>
public enum CollectibleType
{
	Gold,
	Rum
}
