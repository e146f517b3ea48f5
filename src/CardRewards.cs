/// <summary>
/// Rewards of a daily card, parsed by name from the card game data: nothing, a resource, or the
/// jackpot.
/// </summary>
public enum CardRewards
{
	DUD,
	GOLD,
	RUM,
	SKULLS,
	JACKPOT
}
