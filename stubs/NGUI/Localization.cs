// Stands in for the UI widget plug-in's Localization: the language texts ("key = value" lines in text assets); a key with no text, or with no language loaded, comes back as itself.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	/// <summary>The scene's Localization; one is made (and kept across levels) when there is none.</summary>
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType<Localization>();
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	/// <summary>One text asset per language, named after the language.</summary>
	public TextAsset[] languages;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	void Awake()
	{
		if (mInstance == null) mInstance = this;
	}

	void OnDestroy()
	{
		if (mInstance == this) mInstance = null;
	}

	/// <summary>
	/// The language in use. Setting it loads the texts of the language asset of that name; with no
	/// such asset no texts are loaded.
	/// </summary>
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage == value) return;
			mLanguage = value;
			mDictionary.Clear();
			if (string.IsNullOrEmpty(value) || languages == null) return;
			for (int i = 0; i < languages.Length; ++i)
			{
				TextAsset asset = languages[i];
				if (asset != null && asset.name == value)
				{
					Load(asset.text);
					break;
				}
			}
		}
	}

	/// <summary>The text for the key in the current language, or the key itself when there is none.</summary>
	public string Get(string key)
	{
		if (key == null) return null;
		string text;
		return mDictionary.TryGetValue(key, out text) ? text : key;
	}

	/// <summary>Reads "key = value" lines; blank lines and lines starting with "//" are skipped, "\n" in a value is a line break.</summary>
	void Load(string text)
	{
		if (string.IsNullOrEmpty(text)) return;
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			string line = lines[i].Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			string key = line.Substring(0, eq).Trim();
			string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			mDictionary[key] = val;
		}
	}
}
