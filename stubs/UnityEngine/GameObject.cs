// Stand-in for UnityEngine.GameObject: components, activation with the lifecycle calls, lookups by
// name and tag, and SendMessage/BroadcastMessage by method name through reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad, isAsset;
		bool active = true;
		Transform ownTransform;

		/// <summary>
		/// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error for any other
		/// value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored as the tag here; Unity rejects a tag that is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (var type in components) AddComponent(type);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			ownTransform = new Transform();
			ownTransform.owner = this;
			ownTransform.awoken = true;
			this.components.Add(ownTransform);
			if (!asset) EngineLoop.Register(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset || !active) return false;
				var parent = ownTransform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) ActivationChanged(!was);
		}

		/// <summary>Runs Awake/OnEnable or OnDisable on every object below whose state changed.</summary>
		internal void ActivationChanged(bool nowActive, bool root = true)
		{
			if ((!root && !active) || isAsset) return;
			foreach (var c in components.ToArray())
			{
				if (nowActive) c.OnActivated();
				else
				{
					c.OnDeactivated();
					(c as MonoBehaviour)?.StopAllCoroutines();
				}
			}
			foreach (var child in ownTransform.ChildList()) child.gameObject.ActivationChanged(nowActive, false);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (activeInHierarchy) c.OnActivated();
			return c;
		}

		void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			EngineLoop.Register(c);
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (var c in components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (var c in components) if (c is T t && !c.destroyed) found.Add(t);
			return found.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			var found = new List<Component>();
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach (var c in GetComponentsInChildren<Component>(false)) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && !isAsset) return;
			foreach (var c in components) if (c is T t && !c.destroyed) found.Add(t);
			foreach (var child in ownTransform.ChildList()) child.gameObject.CollectInChildren(found, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			var all = GetComponentsInParent<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>
		/// This walks every ancestor, active or not, and keeps disabled components; Unity's version
		/// without includeInactive returns only components on active objects.
		/// </summary>
		public T[] GetComponentsInParent<T>()
		{
			var found = new List<T>();
			for (Transform t = ownTransform; t != null; t = t.parent)
				foreach (var c in t.gameObject.components) if (c is T ct && !c.destroyed) found.Add(ct);
			return found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Broadcast(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Broadcast(string methodName, object value)
		{
			if (!activeInHierarchy) return false;
			bool received = Deliver(methodName, value);
			foreach (var child in ownTransform.ChildList()) received |= child.gameObject.Broadcast(methodName, value);
			return received;
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = ownTransform; t != null; t = t.parent) received |= t.gameObject.Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		/// <summary>Calls the named method on each script of this object that has it.</summary>
		bool Deliver(string methodName, object value)
		{
			bool received = false;
			foreach (var c in components.ToArray())
			{
				if (c.destroyed || c is Transform) continue;
				if (EngineLoop.CallMessage(c, methodName, value)) received = true;
			}
			return received;
		}

		/// <summary>A new object with the primitive's mesh, a renderer with Unity's default material and a mesh collider.</summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// Every primitive type gets the same one-unit quad mesh and a MeshCollider here. Unity
			// builds each type's own shape, with a BoxCollider for Cube, a SphereCollider for
			// Sphere, a CapsuleCollider for Capsule and Cylinder, and a MeshCollider for Plane and
			// Quad.
			var go = new GameObject(type.ToString());
			var mesh = new Mesh();
			mesh.name = type.ToString();
			// The quad: one unit square in the XY plane, facing -Z, two triangles.
			mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) };
			mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
			mesh.triangles = new[] { 0, 3, 1, 3, 0, 2 };
			mesh.RecalculateNormals();
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
			var material = new Material(Shader.Find("Standard"));
			material.name = "Default-Material";
			go.AddComponent<MeshRenderer>().sharedMaterial = material;
			go.AddComponent<MeshCollider>().sharedMesh = mesh;
			return go;
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != path[0]) continue;
				if (path.Length == 1) return go;
				if (go.transform.parent != null) continue;
				var found = go.transform.Find(path[1]);
				if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			var all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, and FindGameObjectWithTag gives
		/// null, where Unity throws a UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var found = new List<GameObject>();
			foreach (var go in EngineLoop.SceneObjects()) if (go.activeInHierarchy && go.tag == tag) found.Add(go);
			return found.ToArray();
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (var child in ownTransform.ChildList()) child.gameObject.DestroyNow();
			foreach (var c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
			ownTransform.SetParent(null, false);
			ownTransform.destroyed = true;
			destroyed = true;
			EngineLoop.Unregister(this);
		}

		/// <summary>Copies this object, its components and its children; the copy wakes when active.</summary>
		internal GameObject CloneTree(Dictionary<Object, Object> map, bool rename)
		{
			map = map ?? new Dictionary<Object, Object>();
			var copy = CopyStructure(map);
			foreach (var pair in map) if (pair.Value is Component c && !(c is Transform)) RemapFields(c, map);
			if (rename) copy.name = name + "(Clone)";
			if (copy.activeInHierarchy) copy.ActivationChanged(true);
			return copy;
		}

		GameObject CopyStructure(Dictionary<Object, Object> map)
		{
			var copy = new GameObject(name, false) { layer = layer, tag = tag };
			copy.active = active;
			map[this] = copy;
			map[ownTransform] = copy.ownTransform;
			copy.ownTransform.CopyLocal(ownTransform);
			foreach (var c in components)
			{
				if (c is Transform || c.destroyed) continue;
				var cc = (Component)c.CloneFresh();
				cc.awoken = cc.started = false;
				(cc as MonoBehaviour)?.ResetScheduling();
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (var child in ownTransform.ChildList())
			{
				var childCopy = child.gameObject.CopyStructure(map);
				childCopy.ownTransform.AttachTo(copy.ownTransform);
			}
			return copy;
		}
	}
}
