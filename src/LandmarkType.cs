/// <summary>
/// Landmarks a player can tap on.
/// </summary>
public enum LandmarkType
{
	GIFTBARREL
}
