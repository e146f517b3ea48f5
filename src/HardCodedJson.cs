/// <summary>
/// JSON built into the client. censoredWords is the JSON array of words the chat and name censor
/// starts from; the build ships none.
/// </summary>
internal static class HardCodedJson
{
	internal const string censoredWords = "[]";
}
