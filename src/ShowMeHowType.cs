/// <summary>
/// Kind of button a show-me-how row offers.
/// </summary>
public enum ShowMeHowType
{
	SHOW,
	SUGGEST,
	COLLECT,
	FINISH_NOW,
	BUY_NOW
}
