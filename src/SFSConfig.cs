/// <summary>
/// Chat addresses of a world; each takes the world id appended.
/// </summary>
internal static class SFSConfig
{
	internal const string URL_CHAT_LIST = "chat/list/";

	internal const string URL_SEND_CHAT = "chat/send/";
}
