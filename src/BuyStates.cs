/// <summary>
/// Whether a leader item can be bought.
/// </summary>
public enum BuyStates
{
	LOCKED,
	UNLOCKED
}
