/// <summary>
/// Groups of scheduled local notifications, so a group can be cancelled as a whole.
/// </summary>
public static class PirateGameNotificationIDs
{
	public const string EasterGoldBonusEndingGroup = "EasterGoldBonusEnding";
	public const string EasterRumBonusEndingGroup = "EasterRumBonusEnding";
}
