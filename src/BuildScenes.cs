using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The levels of the build: the scenes in build order (index = the level index Application.LoadLevel
/// takes) and the levels that come from an asset bundle instead, with the bundle that holds each and
/// the shared bundle it needs first. Filled in the Inspector of the object that holds it.
/// </summary>
public class BuildScenes : MonoBehaviour
{
	[Serializable]
	public class AssetBundleLevel
	{
		public string levelName = string.Empty;
		public string assetBundle = string.Empty;
		public string sharedAssetBundle = string.Empty;
	}

	private static BuildScenes s_Instance;

	public static BuildScenes Instance
	{
		get { return s_Instance; }
	}

	/// <summary>
	/// The scenes of the build, in build order.
	/// </summary>
	public List<string> levels = new List<string>();

	/// <summary>
	/// The levels loaded from asset bundles.
	/// </summary>
	public List<AssetBundleLevel> assetBundleLevels = new List<AssetBundleLevel>();

	void Awake()
	{
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;
		ToolKit.DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (s_Instance == this)
			s_Instance = null;
	}

	/// <summary>
	/// The build index of the level, -1 when the build has no level of that name.
	/// </summary>
	public int GetIndexOfLevel(string levelName)
	{
		if (string.IsNullOrEmpty(levelName))
			return -1;

		for (int i = 0; i < levels.Count; i++)
		{
			if (string.Equals(levels[i], levelName, StringComparison.OrdinalIgnoreCase))
				return i;
		}
		return -1;
	}

	public bool IsAssetBundleLevel(string levelName)
	{
		return FindAssetBundleLevel(levelName) != null;
	}

	/// <summary>
	/// The bundle that holds the level; empty for a level of the build.
	/// </summary>
	public string GetAssetBundleForLevel(string levelName)
	{
		AssetBundleLevel level = FindAssetBundleLevel(levelName);
		return level != null ? level.assetBundle : string.Empty;
	}

	/// <summary>
	/// The shared bundle the level needs loaded first; empty when it needs none.
	/// </summary>
	public string GetSharedAssetBundleForLevel(string levelName)
	{
		AssetBundleLevel level = FindAssetBundleLevel(levelName);
		return level != null ? level.sharedAssetBundle : string.Empty;
	}

	private AssetBundleLevel FindAssetBundleLevel(string levelName)
	{
		if (string.IsNullOrEmpty(levelName))
			return null;

		for (int i = 0; i < assetBundleLevels.Count; i++)
		{
			AssetBundleLevel level = assetBundleLevels[i];
			if (level != null && string.Equals(level.levelName, levelName, StringComparison.OrdinalIgnoreCase))
				return level;
		}
		return null;
	}
}
