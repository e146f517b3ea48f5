/// <summary>
/// Strings registered once per eStringID value and read by index: k_stringArray holds the text
/// appended to names, k_stringID the global shader property names. The entries are the eStringID
/// names themselves.
/// </summary>
internal static class NcStringRegister
{
	internal static readonly string[] k_stringArray = System.Enum.GetNames(typeof(eStringID));

	internal static readonly string[] k_stringID = System.Enum.GetNames(typeof(eStringID));
}
