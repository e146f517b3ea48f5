/// <summary>
/// Hidden-string lookup under its obfuscated name: wn takes the same ids as
/// StringTable.LookupString and returns its result.
/// </summary>
internal static class bl
{
	internal static string wn(int id)
	{
		return StringTable.LookupString(id);
	}
}
