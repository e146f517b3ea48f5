/// <summary>
/// Addresses (relative to the game server) of the battle log requests.
/// </summary>
public static class GameConfig
{
	public const string P31_GET_BATTLE_LOG = "battlelog/";
	public const string P31_GET_BATTLE_REPLAY = "replay/";
}
