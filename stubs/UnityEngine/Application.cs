// Stand-in for UnityEngine.Application: level loads by name (keeping the DontDestroyOnLoad objects and
// recording the name; the host builds what a level holds), the data folders, the platform and Quit.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's Application on a desktop host: level loads wait in a queue until
	/// FinishLevelLoads runs them, and platform facts are fixed values or come from environment
	/// variables.
	/// </summary>
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		static readonly List<string> levels = new List<string>();
		static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly List<bool> pendingAdditive = new List<bool>();

		public static string loadedLevelName { get; private set; } = "";
		/// <summary>
		/// Indexes are handed out in the order level names are first seen, not taken from the build
		/// settings as in Unity.
		/// </summary>
		public static int loadedLevel { get { return LevelIndex(loadedLevelName); } }
		public static bool isLoadingLevel { get { return pendingLoads.Count > 0; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		/// <summary>
		/// Always LinuxPlayer with a local-network connection, whatever the host, unlike Unity,
		/// which reports the real platform and network state.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string bundleIdentifier { get { return Setting("BUNDLE_IDENTIFIER", "game"); } }
		public static string version { get { return Setting("APP_VERSION", "1.0"); } }
		public static string unityVersion { get { return "5.4.0"; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }

		/// <summary>The folder the setting PERSISTENT_DATA_PATH names, else a folder under the user's home.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Setting("PERSISTENT_DATA_PATH", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data"));
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>The folder the setting STREAMING_ASSETS_PATH names, else StreamingAssets beside the program.</summary>
		public static string streamingAssetsPath
		{
			get { return Setting("STREAMING_ASSETS_PATH", Path.Combine(AppContext.BaseDirectory, "StreamingAssets")); }
		}

		public static string temporaryCachePath { get { return Path.GetTempPath(); } }

		static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		static int LevelIndex(string name)
		{
			int i = levels.IndexOf(name);
			if (i < 0) { levels.Add(name); i = levels.Count - 1; }
			return i;
		}

		static string LevelName(int index) { return index >= 0 && index < levels.Count ? levels[index] : index.ToString(); }

		static AsyncOperation Queue(string name, bool additive)
		{
			var op = new AsyncOperation();
			pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			pendingAdditive.Add(additive);
			return op;
		}

		public static void LoadLevel(string name) { Queue(name, false); }
		public static void LoadLevel(int index) { Queue(LevelName(index), false); }
		public static void LoadLevelAdditive(string name) { Queue(name, true); }
		public static void LoadLevelAdditive(int index) { Queue(LevelName(index), true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Queue(name, false); }
		public static AsyncOperation LoadLevelAsync(int index) { return Queue(LevelName(index), false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Queue(name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Queue(LevelName(index), true); }

		/// <summary>Carries out the level loads asked for during the frame.</summary>
		internal static void FinishLevelLoads()
		{
			while (pendingLoads.Count > 0)
			{
				var load = pendingLoads[0];
				bool additive = pendingAdditive[0];
				pendingLoads.RemoveAt(0);
				pendingAdditive.RemoveAt(0);
				if (!additive)
				{
					foreach (var go in EngineLoop.SceneObjects())
						if (go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
					loadedLevelName = load.Key;
					Time.LevelLoaded();
				}
				int index = LevelIndex(load.Key);
				EngineLoop.LevelLoaded?.Invoke(load.Key);
				load.Value.isDone = true;
				foreach (var go in EngineLoop.SceneObjects())
					if (go.activeInHierarchy)
						foreach (var c in go.components.ToArray())
							if (c is MonoBehaviour && !c.destroyed) EngineLoop.CallMessage(c, "OnLevelWasLoaded", index);
			}
		}

		/// <summary>
		/// Only logs the address; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static void Quit() { EngineLoop.QuitRequested = true; }

		public static void ExternalCall(string functionName, params object[] args) { }
	}
}
