/// <summary>
/// Server commands for the active buffs of a game session; each address takes the session id
/// appended. BuffsNotAvailable is the marker in a reply that has no buffs.
/// </summary>
internal static class Commands
{
	internal const string GetBuffsInfo = "buffs/info/";

	internal const string AttachConsumeableToProfile = "buffs/attach/";

	internal const string RemoveExpiredBuffs = "buffs/removeExpired/";

	internal const string BuffsNotAvailable = "BUFFS_NOT_AVAILABLE";
}
