using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Caches one asset bundle (a level and its art) on the device and loads resources from it. Added
/// as a component, given the bundle's name by Initialize, then CacheBundleAsync raises OnCached once
/// the bundle is in the cache (on a later frame, never during the call). The cache entry is a file
/// per bundle and content version under persistentDataPath; the art itself is not shipped, so a
/// cached bundle holds no content and LoadResource gives Resources' placeholder.
/// </summary>
public class AssetBundleRequest : MonoBehaviour
{
	public event Action<AssetBundleRequest> OnCached;

	private string bundleName = string.Empty;
	private bool caching;
	private UnityEngine.Object loadedResource;

	public void Initialize(string assetBundleName)
	{
		bundleName = assetBundleName ?? string.Empty;
	}

	private string CachePath
	{
		get { return Path.Combine(Path.Combine(Application.persistentDataPath, "AssetBundles"), bundleName + "_" + CurrentBundleVersion.version); }
	}

	/// <summary>
	/// True when this version of the bundle is already in the cache.
	/// </summary>
	public bool IsCached()
	{
		return bundleName.Length > 0 && File.Exists(CachePath);
	}

	/// <summary>
	/// Puts the bundle in the cache if it is not there, then raises OnCached on the next frame.
	/// A second call while caching does nothing.
	/// </summary>
	public void CacheBundleAsync()
	{
		if (caching)
		{
			return;
		}
		caching = true;
		StartCoroutine(CacheBundle());
	}

	private IEnumerator CacheBundle()
	{
		if (!IsCached())
		{
			Directory.CreateDirectory(Path.GetDirectoryName(CachePath));
			File.WriteAllText(CachePath, bundleName);
		}
		yield return null;
		caching = false;
		if (OnCached != null)
		{
			OnCached(this);
		}
	}

	/// <summary>
	/// Loads the named resource of the bundle and keeps it until Unload.
	/// </summary>
	public UnityEngine.Object LoadResource(string resourceName)
	{
		loadedResource = UnityEngine.Resources.Load(resourceName);
		return loadedResource;
	}

	/// <summary>
	/// Releases the bundle; with unloadAllLoadedObjects the resource loaded from it is destroyed too.
	/// </summary>
	public void Unload(bool unloadAllLoadedObjects)
	{
		if (unloadAllLoadedObjects && loadedResource != null)
		{
			Destroy(loadedResource);
		}
		loadedResource = null;
	}
}
