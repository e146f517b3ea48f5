/// <summary>
/// Kinds of local notification passed to NotificationManager.Schedule.
/// </summary>
public static class NOTIFICATION_TYPE
{
	public const int CAMPAIGN = 1;
}
