// Stands in for the UI widget plug-in's NGUITools: showing and hiding objects, adding prefab children, finding a component up the hierarchy, playing UI sounds.
using UnityEngine;

public static class NGUITools
{
	static AudioListener mListener;

	/// <summary>Shows or hides the object.</summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>Sets the object's own active flag, only when it differs.</summary>
	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go != null && go.activeSelf != state) go.SetActive(state);
	}

	/// <summary>True when the object exists and is active in the hierarchy.</summary>
	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// A copy of the prefab placed under 'parent' at the parent's origin, on the parent's layer,
	/// keeping the prefab's own rotation and scale.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			Vector3 scale = prefab != null ? prefab.transform.localScale : Vector3.one;
			Quaternion rotation = prefab != null ? prefab.transform.localRotation : Quaternion.identity;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = rotation;
			t.localScale = scale;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>The first T on the object or, failing that, on its parents; null if none has one.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>Plays the clip once at full volume; see the overload.</summary>
	public static AudioSource PlaySound(AudioClip clip)
	{
		return PlaySound(clip, 1f, 1f);
	}

	/// <summary>
	/// Plays the clip once through an audio source on the scene's listener (or on an object made
	/// for UI sounds when there is none). Nothing plays for no clip or a near-silent volume: null.
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null || volume <= 0.01f) return null;
		if (mListener == null) mListener = Object.FindObjectOfType<AudioListener>();
		if (mListener == null)
		{
			GameObject holder = new GameObject("UI Sound");
			Object.DontDestroyOnLoad(holder);
			mListener = holder.AddComponent<AudioListener>();
		}
		AudioSource source = mListener.GetComponent<AudioSource>();
		if (source == null) source = mListener.gameObject.AddComponent<AudioSource>();
		source.pitch = pitch;
		source.PlayOneShot(clip, volume);
		return source;
	}
}
