/// <summary>
/// Values shared with the server by NetworkManager's login: the date format of time stamps (sent
/// and parsed exactly), the refresh kind an editor build logs in with, the prefix that turns the
/// application's path into an address, and the texts in an error reply that mean the token is
/// expired or invalid.
/// </summary>
internal static class Communications
{
	internal const string DATETIME_FORMAT = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";

	internal const string KEY_REFRESH_TOKEN = "editor";

	internal const string NG_TRANSFER_URL = "file://";

	internal const string TOKEN_EXPIRED = "TOKEN_EXPIRED";

	internal const string TOKEN_INVALUD = "TOKEN_INVALID";
}
