// Stand-in for the I2 Localization plug-in's I2.Loc.LocalizationManager: term lookups; no language
// data is shipped, so a term's translation is the term itself.
namespace I2.Loc
{
	public static class LocalizationManager
	{
		public static string GetTermTranslation(string term)
		{
			return term;
		}
	}
}
