/// <summary>
/// Server address prefixes; the account persistence address takes the user id appended.
/// </summary>
internal static class ConstantServer
{
	internal const string SERVER_ACCOUNT_PERSISTANCE_PREFIX = "accounts/";
}
