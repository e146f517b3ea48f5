/// <summary>
/// The steps of the starter tips shown after a lost battle (worse/worst attacker and defender).
/// </summary>
public class StarterFlow
{
	public enum WorseTipSteps
	{
		INTRODUCTION,
		BATTLE_OVER,
		DELAY
	}
}
