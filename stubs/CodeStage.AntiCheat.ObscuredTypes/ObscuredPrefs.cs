// Stand-in for the anti-cheat toolkit's ObscuredPrefs: the called string members, stored through the
// engine stand-in's PlayerPrefs under the same keys.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }

		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }

		/// <summary>The stored string, or "" when the key is not set.</summary>
		public static string GetString(string key) { return PlayerPrefs.GetString(key, ""); }

		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }

		public static void DeleteAll() { PlayerPrefs.DeleteAll(); }

		public static void Save() { PlayerPrefs.Save(); }
	}
}
