/// <summary>
/// Keys of the player profile panel: text keys for Language.Get, field names of the player and
/// tribe replies, and the tribe invite path.
/// </summary>
public static class GlobalSettings
{
	// Text keys.
	public const string PlayerLevelKey = "PROFILE_PLAYER_LEVEL";
	public const string NoPlayerClanKey = "PROFILE_NO_CLAN";
	public const string InviteTitleKey = "PROFILE_INVITE_TITLE";
	public const string InviteBodyKey = "PROFILE_INVITE_BODY";
	public const string InviteButtonKey = "PROFILE_INVITE_BUTTON";
	public const string LowNotorietyTitleKey = "PROFILE_LOW_NOTORIETY_TITLE";
	public const string LowNotorietyBodyKey = "PROFILE_LOW_NOTORIETY_BODY";
	public const string LowNotorietyButtonKey = "PROFILE_LOW_NOTORIETY_BUTTON";
	public const string LowLevelTitleKey = "PROFILE_LOW_LEVEL_TITLE";
	public const string LowLevelBodyKey = "PROFILE_LOW_LEVEL_BODY";
	public const string LowLevelButtonKey = "PROFILE_LOW_LEVEL_BUTTON";
	public const string RateLimitMessageKey = "PROFILE_RATE_LIMIT_MESSAGE";
	public const string NetworkSleepTitle = "NETWORK_SLEEP_TITLE";
	public const string NetworkSleepBody = "NETWORK_SLEEP_BODY";
	public const string NetworkSleepButton = "NETWORK_SLEEP_BUTTON";

	/// <summary>Sprite shown for a player without a clan.</summary>
	public const string NoPlayerClanSymbol = "clan_none";

	/// <summary>Appended to the member count: a tribe holds at most 50 members.</summary>
	public const string MaxTribeSizeKey = "/50";

	// Field names of the player and tribe replies, as PlayerInfo reads them.
	public const string PlayerProfileNameKey = "name";
	public const string PlayerProfileTribeIDKey = "tribe";
	public const string PlayerProfileFacebookIDKey = "facebookId";
	public const string PlayerProfileNotorityKey = "notoriety";
	public const string PlayerProfileExpLevelKey = "level";
	public const string PlayerProfileStrongholdLevelKey = "lighthouseLevel";
	public const string PlayerProfileCanAdvanceMemberCountKey = "promote_member_count";
	public const string RateLimitReachedKey = "rate_limit_reached";

	/// <summary>Path of the tribe invite request; {0} is the tribe id.</summary>
	public const string GangInviteUrlFormat = "gangs/{0}/invite";
}
