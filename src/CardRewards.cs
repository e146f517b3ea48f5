/// <summary>
/// Rewards of a daily card; parsed by name from the card game data.
/// </summary>
public enum CardRewards
{
	DUD,
	JACKPOT
}
