/// <summary>
/// Field names of a gang's emblem in the server's replies.
/// </summary>
internal static class NetworkLabel
{
	internal const string LabelGangEmblem = "emblem";

	internal const string LabelGangName = "name";

	internal const string LabelGangPColor = "primaryColor";

	internal const string LabelGangSColor = "secondaryColor";
}
