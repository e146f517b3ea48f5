/// <summary>
/// Server addresses for gifts and the global chat. HOME_GIFT_INQ_PHP is a format: {0} is the
/// asking user, {1} the player whose home is visited.
/// </summary>
internal static class CommonURL
{
	internal const string HOME_GIFT_INQ_PHP = "gifts/home/{0}/{1}";

	internal const string GLOBAL_CHAT_RECEIVE = "chat/global/receive/";

	internal const string GLOBAL_CHAT_SEND = "chat/global/send/";
}
