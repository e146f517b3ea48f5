/// <summary>
/// The level being played: its kind and, for a stronghold, whose it is.
/// </summary>
public class LevelData
{
	public LevelType LevelType { get; set; }

	/// <summary>The id of the player whose stronghold this is; empty for levels of no player.</summary>
	public string PlayerId { get; private set; }

	public string PlayerName { get; set; }

	public LevelData(int id, LevelType levelType, string playerId, string logEvent)
	{
		LevelType = levelType;
		PlayerId = playerId ?? string.Empty;
		PlayerName = string.Empty;
	}

	/// <summary>True where the player attacks: another player's stronghold, a camp, a colony, the sea, or the replay of a raid.</summary>
	public bool IsHostile()
	{
		switch (LevelType)
		{
		case LevelType.ENEMY_STRONGHOLD:
		case LevelType.EVIL_PIRATE_CAMP:
		case LevelType.COLONY:
		case LevelType.NAVAL:
		case LevelType.REPLAY:
			return true;
		default:
			return false;
		}
	}
}
