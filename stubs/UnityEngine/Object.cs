// Stand-in for UnityEngine.Object: names, instance ids, Unity's null rule (a destroyed object equals
// null), Instantiate (clones a GameObject tree with its components), Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastInstanceId;
		int instanceId = ++lastInstanceId;
		internal bool destroyed;

		string objectName;

		/// <summary>A component's name is its GameObject's.</summary>
		public string name
		{
			get { return this is Component c && c.owner != null ? c.owner.name : objectName; }
			set { if (this is Component c && c.owner != null) c.owner.name = value; else objectName = value; }
		}
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return instanceId; }

		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
		public override int GetHashCode() { return instanceId; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return go.CloneTree(null, true);
			if (original is Component c)
			{
				var map = new Dictionary<Object, Object>();
				var clone = c.gameObject.CloneTree(map, true);
				return map.TryGetValue(c, out var copy) ? copy : clone;
			}
			var asset = original.CloneFresh();
			asset.name = original.name + "(Clone)";
			return asset;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var clone = Instantiate(original);
			Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return clone;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, and any object is destroyed at once;
		/// Unity refuses to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}

		internal virtual void DestroyNow() { destroyed = true; }

		internal Object CloneFresh()
		{
			var copy = (Object)MemberwiseClone();
			copy.instanceId = ++lastInstanceId;
			copy.destroyed = false;
			return copy;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in FindObjectsOfType(type)) return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (var c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var all = FindObjectsOfType(typeof(T));
			var typed = new T[all.Length];
			for (int i = 0; i < all.Length; i++) typed[i] = (T)all[i];
			return typed;
		}

		/// <summary>Copies a component's fields, pointing references into the copied tree at the copies.</summary>
		internal static void RemapFields(object copy, Dictionary<Object, Object> map)
		{
			for (Type t = copy.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && t.Namespace == "UnityEngine") continue;
					object v = f.GetValue(copy);
					if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(copy, n); }
					else if (v is Array a && !(v is string))
					{
						var b = (Array)a.Clone();
						for (int i = 0; i < b.Length && b.Rank == 1; i++)
							if (b.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) b.SetValue(ne, i);
						f.SetValue(copy, b);
					}
					else if (v is IList list && v.GetType().IsGenericType && !f.IsInitOnly)
					{
						var l = (IList)Activator.CreateInstance(v.GetType());
						foreach (var e in list) l.Add(e is Object eo && map.TryGetValue(eo, out var ne) ? ne : e);
						f.SetValue(copy, l);
					}
				}
			}
		}
	}

	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
