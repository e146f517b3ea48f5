using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class hides UnityEngine.Resources for any unqualified Resources call in this namespace, so
/// such calls go through the cache below.
/// </summary>
public static class Resources
{
	/// <summary>
	/// Caches by path only; the first load fixes the result, including null, and a later call with
	/// a different type gets that same cached object.
	/// </summary>
	private static Dictionary<string, Object> _resourceFastAccessTest = new Dictionary<string, Object>(64);
	public static void ClearCache()
	{
		foreach(var obj in _resourceFastAccessTest.Values)
		{
			if(obj != null)
			{
				// Destroys every cached asset, so anything in the scene still using one of them
				// loses it.
				Object.Destroy(obj);
			}
		}
		_resourceFastAccessTest.Clear();
	}
	public static Object Load(string path)
	{
		Object obj;
		if(!_resourceFastAccessTest.TryGetValue(path, out obj))
		{
			obj = UnityEngine.Resources.Load(path);
			_resourceFastAccessTest.Add(path, obj);
		}
		return obj;
	}
	public static Object Load(string path, System.Type type)
	{
		Object obj;
		if(!_resourceFastAccessTest.TryGetValue(path, out obj))
		{
			obj = UnityEngine.Resources.Load(path, type);
			_resourceFastAccessTest.Add(path, obj);
		}
		return obj;
	}

	/// <summary>
	/// Interface for UnityEngine.Resources.UnloadAsset.
	/// Removes asset from cache if it is not already gone.
	/// WARNING! This will destroy all references in scene associated with this asset
	/// </summary>
	/// <param name='asset'>
	/// Asset you wish to unloaded
	/// </param>
	public static void UnloadAsset(Object asset)
	{
		foreach(KeyValuePair<string, Object> p in _resourceFastAccessTest)
		{
			if(p.Value == asset)
			{
				// Removes only the first entry that holds this asset; if other paths cache the
				// same object they keep the stale reference.
				_resourceFastAccessTest.Remove(p.Key);
				break;
			}
		}
		UnityEngine.Resources.UnloadAsset(asset);
	}

	/// <summary>
	/// Interface for UnityEngine.Resources.UnloadUnusedAssets without an empty cache.
	/// </summary>
	/// <returns>
	/// UnloadUnusedAssets return value.
	/// </returns>
	public static AsyncOperation UnloadUnusedAssets()
	{
		return UnityEngine.Resources.UnloadUnusedAssets();	
	}

}
