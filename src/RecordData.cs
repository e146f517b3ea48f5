/// <summary>
/// Plain holder of one float, thirteen text fields and a date, with no behavior of its own. Every
/// text field starts as an empty string rather than null, and Date starts at DateTime.MinValue
/// until it is assigned.
/// </summary>
internal sealed class RecordData
{
	internal float Value;

	internal string Text1 = string.Empty;

	internal string Text2 = string.Empty;

	internal string Text3 = string.Empty;

	internal string Text4 = string.Empty;

	internal string Text5 = string.Empty;

	internal string Text6 = string.Empty;

	internal string Text7 = string.Empty;

	internal global::System.DateTime Date = global::System.DateTime.MinValue;

	internal string Text8 = string.Empty;

	internal string Text9 = string.Empty;

	internal string Text10 = string.Empty;

	internal string Text11 = string.Empty;

	internal string Text12 = string.Empty;

	internal string Text13 = string.Empty;
}
