/// <summary>
/// The player's currencies under the names the offer code uses.
/// </summary>
public class PlayerManager
{
	public static class Currency
	{
		/// <summary>
		/// The scrap (golum dust) of the boosts.
		/// </summary>
		public static readonly LeaderItem.CurrencyType SCRAP = LeaderItem.CurrencyType.GOLUM_DUST;
	}
}
