/// <summary>
/// Stats of one level of a consumable.
/// </summary>
public class PowerUpStat
{
	/// <summary>The skulls that upgrading to this level costs.</summary>
	public int upgradeCost;
}
