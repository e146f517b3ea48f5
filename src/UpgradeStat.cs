/// <summary>
/// Plain container of per-level upgrade numbers: amount, rum and skull prices, price and xp
/// increases, time and level requirement.
/// </summary>
public class UpgradeStat
{
	public int amount;

	public int rumPrice;

	public int skullPrice;

	public int priceIncrease;

	public int xpIncrease;

	public int upgradingTime;

	public int levelRequirement;
}
