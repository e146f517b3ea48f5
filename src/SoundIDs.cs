/// <summary>
/// Names of sound clips that AudioManager.PlaySound looks up.
/// </summary>
public static class SoundIDs
{
	public const string UpgradeUnlock = "UpgradeUnlock";
	public const string jammingCream = "jammingCream";
}
