// Stand-in for the I2 Localization plug-in's generated ScriptLocalization class: one property per
// term the scripts read, each looked up through I2.Loc.LocalizationManager.
public static class ScriptLocalization
{
	static string Get(string term)
	{
		return I2.Loc.LocalizationManager.GetTermTranslation(term);
	}

	public static string UI_MiniPopUpEmblemDescriptionVsBase { get { return Get("UI_MiniPopUpEmblemDescriptionVsBase"); } }
}
