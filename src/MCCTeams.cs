/// <summary>
/// Sides a spawned unit fights for.
/// </summary>
public enum MCCTeams
{
	PLAYER
}
