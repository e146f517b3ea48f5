/// <summary>
/// One entry of the skull billing report: what the skulls went to (or "skullGain") and the
/// amount, negative for a spend.
/// </summary>
public class BillingReportItem
{
	public readonly string item;
	public readonly int amount;

	public BillingReportItem(string item, int amount)
	{
		this.item = item;
		this.amount = amount;
	}
}
