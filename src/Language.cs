using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by language, sheet and key. Each language's texts are a text asset under
/// Languages/ named by the language code, holding a JSON object of sheets, each an object of key to
/// text. A key the loaded texts lack is returned as it is.
/// </summary>
public static class Language
{
	public const string DEFAULT_LANGUAGE = "EN";
	public const string DEFAULT_SHEET = "Default";
	public const string LANGUAGE_FOLDER = "Languages/";
	private const string LANGUAGE_PREF_KEY = "Language";

	/// <summary>
	/// The place holder of a time in a text (replaced by the time text).
	/// </summary>
	public const string TIME_STRING_CODE = "<<<TIME>>>";

	private static string s_CurrentLanguage;
	private static Dictionary<string, Dictionary<string, string>> s_Sheets;
	private static List<string> s_Languages;

	private static void EnsureLoaded()
	{
		if (s_Sheets != null)
			return;

		string language = PlayerPrefs.GetString(LANGUAGE_PREF_KEY, DEFAULT_LANGUAGE);
		if (string.IsNullOrEmpty(language))
			language = DEFAULT_LANGUAGE;
		LoadLanguage(language);
	}

	private static void LoadLanguage(string language)
	{
		s_CurrentLanguage = language;
		s_Sheets = new Dictionary<string, Dictionary<string, string>>(StringComparer.Ordinal);

		TextAsset asset = Resources.Load(LANGUAGE_FOLDER + language, typeof(TextAsset)) as TextAsset;
		if (asset == null || string.IsNullOrEmpty(asset.text))
			return;

		JSONObject json = new JSONObject(asset.text);
		if (json == null || json.type != JSONObject.Type.OBJECT || json.keys == null)
			return;

		for (int i = 0; i < json.keys.Count && i < json.list.Count; i++)
		{
			JSONObject sheetJson = json.list[i];
			if (sheetJson == null || sheetJson.type != JSONObject.Type.OBJECT || sheetJson.keys == null)
				continue;

			Dictionary<string, string> sheet = new Dictionary<string, string>(StringComparer.Ordinal);
			for (int k = 0; k < sheetJson.keys.Count && k < sheetJson.list.Count; k++)
			{
				sheet[sheetJson.keys[k]] = sheetJson.list[k].str;
			}
			s_Sheets[json.keys[i]] = sheet;
		}
	}

	public static string Get(string key)
	{
		return Get(key, DEFAULT_SHEET);
	}

	/// <summary>
	/// The text of the key in the sheet for the current language; the key itself when there is none.
	/// </summary>
	public static string Get(string key, string sheet)
	{
		if (string.IsNullOrEmpty(key))
			return string.Empty;

		EnsureLoaded();

		Dictionary<string, string> texts;
		string text;
		if (!string.IsNullOrEmpty(sheet) && s_Sheets.TryGetValue(sheet, out texts) && texts.TryGetValue(key, out text) && text != null)
			return text;

		// A key asked without its sheet is looked up in every sheet.
		if (string.IsNullOrEmpty(sheet) || sheet == DEFAULT_SHEET)
		{
			foreach (Dictionary<string, string> other in s_Sheets.Values)
			{
				if (other.TryGetValue(key, out text) && text != null)
					return text;
			}
		}
		return key;
	}

	/// <summary>
	/// The codes of the languages the game has texts for (the current one always included).
	/// </summary>
	public static string[] GetLanguages()
	{
		EnsureLoaded();

		if (s_Languages == null)
		{
			s_Languages = new List<string>();
			foreach (string code in Enum.GetNames(typeof(LanguageCode)))
			{
				TextAsset asset = Resources.Load(LANGUAGE_FOLDER + code, typeof(TextAsset)) as TextAsset;
				if (asset != null && !string.IsNullOrEmpty(asset.text))
					s_Languages.Add(code);
			}
		}

		List<string> result = new List<string>(s_Languages);
		if (!result.Contains(s_CurrentLanguage))
			result.Insert(0, s_CurrentLanguage);
		return result.ToArray();
	}

	public static string CurrentLanguageString()
	{
		EnsureLoaded();
		return s_CurrentLanguage;
	}

	public static LanguageCode CurrentLanguage()
	{
		LanguageCode code = LanguageCode.N;
		ToolKit.TryParseEnum(ref code, CurrentLanguageString());
		return code;
	}

	/// <summary>
	/// Loads the texts of the language and keeps it as the language of the next start.
	/// </summary>
	public static void SwitchLanguage(string language)
	{
		if (string.IsNullOrEmpty(language))
			return;

		LoadLanguage(language);
		PlayerPrefs.SetString(LANGUAGE_PREF_KEY, language);
		PlayerPrefs.Save();
	}
}
