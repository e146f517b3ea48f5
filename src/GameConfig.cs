/// <summary>
/// Server paths of the battle log requests; the player or replay id is appended.
/// </summary>
public static class GameConfig
{
	public const string P31_GET_BATTLE_LOG = "battlelog/";
	public const string P31_GET_BATTLE_REPLAY = "battlereplay/";
}
