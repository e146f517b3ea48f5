using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extended resource manager that will preload requested 
/// resources on calls to Preload(category).
/// </summary>
public static class ResourceManager
{
	/// <summary>
	/// Name of the button background sprite of the store's skull- and pearl-priced items.
	/// </summary>
	public const string BuildingCategoryButton = nameof(BuildingCategoryButton);

	// dictionary of preloaded resource request
	private static Dictionary<string, ResourceRequest> _resourceDict = new Dictionary<string, ResourceRequest>();

	/// <summary>
	/// Call this to asynchronously request a resource
	/// </summary>
	/// <param name="path">Path to the requested resource folder</param>
	public static void Preload(string path)
	{
		if (!_resourceDict.ContainsKey(path))
		{
			var request = UnityEngine.Resources.LoadAsync(path);
			_resourceDict.Add(path, request);
		}
	}

	/// <summary>
	/// If resource has been preloaded, returns the preloaded resource.
	/// Else, calls Resources.LoadAsync() to fetch resource from project source.
	/// </summary>
	public static UnityEngine.Object Load(string path)
	{
		// typeof(Object) here means UnityEngine.Object, because of the using UnityEngine
		// directive.
		return Load(path, typeof(Object));
	}
	public static UnityEngine.Object Load(string path, System.Type type)
	{
		ResourceRequest request = null;

		Profile.StartProfile("Resource Manager", "Dict Fetch");
		if (_resourceDict.TryGetValue(path, out request))
		{
			// it has been preloaded
			Profile.EndProfile("Resource Manager", "Dict Fetch");
			// A preload that is not finished yet, or whose asset is null, is not waited for;
			// instead a new uncached LoadAsync is started.
			if (request.asset != null)
			{
				return request.asset;
			}
		}
		request = UnityEngine.Resources.LoadAsync(path, type);
		Profile.EndProfile("Resource Manager", "Dict Fetch");
		// The asset of a fresh async request is read at once, which blocks until it has loaded;
		// this request is not cached.
		return request.asset;
	}
}
