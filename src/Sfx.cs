/// <summary>
/// Names of sound effects (AudioManager plays them by clip name).
/// </summary>
public static class Sfx
{
	public const string PICK_UP_GENERIC = "SFX/pick_up_generic";
	public const string GOLD_DOUBLER_ACTIVATE = "SFX/gold_doubler_activate";
	public const string RUM_DOUBLER_ACTIVATE = "SFX/rum_doubler_activate";
}
