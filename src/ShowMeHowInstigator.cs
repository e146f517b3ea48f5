/// <summary>
/// What a show-me-how row is about; it picks the row's icon and group header.
/// </summary>
public enum ShowMeHowInstigator
{
	CARPENTER,
	NEW_CARPENTER,
	LEADER,
	BARRACKS,
	SHOOTING_RANGE,
	OUTPOST,
	MAD_ALCHEMIST,
	BLACKSMITH,
	COIN_SMITH,
	DAILY_MISSIONS
}
