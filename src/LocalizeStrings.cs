/// <summary>
/// Keys, sheet names and place holders of the show-me-how menu texts (used with Language.Get). Each
/// holds its own name, the key the language sheets use for it.
/// </summary>
public static class LocalizeStrings
{
	public const string menus_48 = "menus_48";
	public const string menus_49 = "menus_49";
	public const string menus_53 = "menus_53";
	public const string menus_54 = "menus_54";
	public const string menus_55 = "menus_55";
	public const string menus_56 = "menus_56";
	public const string menus_57 = "menus_57";
	public const string menus_58 = "menus_58";
	public const string menus_59 = "menus_59";
	public const string menus_60 = "menus_60";
	public const string menus_61 = "menus_61";
	public const string menus_62 = "menus_62";
	public const string menus_63 = "menus_63";
	public const string menus_64 = "menus_64";
	public const string menus_65 = "menus_65";
	public const string menus_66 = "menus_66";
	public const string menus_73 = "menus_73";
	public const string menus_107 = "menus_107";
	public const string menus_127 = "menus_127";
	public const string menus_207 = "menus_207";
}
