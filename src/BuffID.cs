/// <summary>
/// Buffs a player can buy or be given; parsed by name from the buff list the server sends.
/// </summary>
public enum BuffID
{
	NONE,
	DEFAULT,
	NOT_AVAILABLE,
	SHARPEN_SWORDS,
	KELPLAR_VESTS,
	WATER_IT_DOWN,
	CLEVER_ACCOUNTING,
	BOLSTER_LOCKS,
	FORTIFY_WALLS,
	ADJUST_SIGHTS,
	HIDDEN_STASH,
	OFFER_GOLD_BOOST,
	OFFER_RUM_BOOST
}
