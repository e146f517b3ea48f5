// Stand-in for UnityEngine.Resources: the game's art and prefabs are not shipped, so a load returns a
// blank placeholder of the asked type (an inactive prefab for a GameObject), the same one per path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
			string key = type.FullName + ":" + path;
			// Unity gives null for a path with no asset, but this stub makes a placeholder for any
			// path.
			if (loaded.TryGetValue(key, out var found) && found) return found;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object placeholder;
			if (type == typeof(GameObject)) placeholder = new GameObject(name, true);
			else if (typeof(Component).IsAssignableFrom(type)) placeholder = new GameObject(name, true).AddComponent(type);
			else
			{
				placeholder = (Object)Activator.CreateInstance(type, true);
				placeholder.name = name;
			}
			loaded[key] = placeholder;
			return placeholder;
		}

		/// <summary>
		/// This is always empty here, while Unity returns the folder's assets.
		/// </summary>
		public static Object[] LoadAll(string path) { return new Object[0]; }
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
		public static Object[] LoadAll(string path, Type systemTypeInstance) { return new Object[0]; }

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(path, type); }

		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
