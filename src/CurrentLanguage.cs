/// <summary>
/// Texts of the current language named "SHEET:KEY", and the filling of a text's place holder.
/// </summary>
public static class CurrentLanguage
{
	public const string INSERT_CODE = "<<<1>>>";

	/// <summary>
	/// The text of "SHEET:KEY" (or of a bare key) in the current language.
	/// </summary>
	public static string GetText(string id)
	{
		if (string.IsNullOrEmpty(id))
			return string.Empty;

		int colon = id.IndexOf(':');
		if (colon <= 0)
			return Language.Get(id);

		return Language.Get(id.Substring(colon + 1), id.Substring(0, colon));
	}

	/// <summary>
	/// Puts the value in place of the text's place holder ("<<<1>>>" or "{0}").
	/// </summary>
	public static string GetInsertString(string text, object value)
	{
		if (text == null)
			return string.Empty;

		string insert = value != null ? value.ToString() : string.Empty;
		if (text.Contains(INSERT_CODE))
			return text.Replace(INSERT_CODE, insert);
		return text.Replace("{0}", insert);
	}
}
