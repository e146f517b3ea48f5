// Stand-in for UnityEngine.Component: a part of a GameObject, with the lookups that reach its siblings.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Component, it has no GetComponents(Type) or GetComponentInParent(Type).
	/// </summary>
	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken, started;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner != null ? owner.transform : null; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public bool CompareTag(string tag) { return owner.CompareTag(tag); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>() { return owner.GetComponentsInParent<T>(); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { owner.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { owner.BroadcastMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { owner.BroadcastMessage(methodName, options); }
		public void SendMessageUpwards(string methodName) { owner.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { owner.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { owner.SendMessageUpwards(methodName, value, options); }

		internal virtual bool IsEnabled { get { return true; } }

		/// <summary>Awake the first time its object is active in the hierarchy, then OnEnable when enabled.</summary>
		internal void OnActivated()
		{
			if (destroyed) return;
			if (!awoken) { awoken = true; EngineLoop.Call(this, "Awake"); }
			if (!destroyed && IsEnabled && owner.activeInHierarchy) EngineLoop.Call(this, "OnEnable");
		}

		internal virtual void OnDeactivated()
		{
			if (awoken && IsEnabled) EngineLoop.Call(this, "OnDisable");
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			// Destroying a Transform tears down its whole GameObject here; Unity refuses and logs
			// an error telling the caller to destroy the GameObject instead.
			if (this is Transform) { owner?.DestroyNow(); return; }
			bool wasLive = owner != null && owner.activeInHierarchy && awoken;
			if (wasLive) OnDeactivated();
			if (awoken) EngineLoop.Call(this, "OnDestroy");
			destroyed = true;
			EngineLoop.Unregister(this);
			owner?.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (destroyed || owner == null || !owner.activeInHierarchy) return;
				if (value) OnActivated();
				else if (awoken) EngineLoop.Call(this, "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return isEnabled && owner != null && owner.activeInHierarchy; } }

		internal override bool IsEnabled { get { return isEnabled; } }
	}
}
