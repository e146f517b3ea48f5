using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses the instances of often spawned prefabs (bombs, particle effects): a released instance is
/// deactivated and kept per prefab, and the next request of that prefab takes it again. Particles
/// go back to the pool by themselves after their lifetime.
/// </summary>
public static class ObjectPoolManager
{
	/// <summary>
	/// Marks an instance with the prefab it was made from, and returns a particle to the pool.
	/// </summary>
	public class PooledObject : MonoBehaviour
	{
		public GameObject prefab;
		public Vector3 originalScale = Vector3.one;

		public void ReleaseAfter(float seconds)
		{
			CancelInvoke("Release");
			Invoke("Release", seconds);
		}

		private void Release()
		{
			DestroyPooled(gameObject);
		}
	}

	/// <summary>
	/// Seconds a pooled particle effect stays before it goes back to the pool.
	/// </summary>
	public static float ParticleLifetime = 3f;

	private static readonly Dictionary<GameObject, Stack<GameObject>> s_Pools = new Dictionary<GameObject, Stack<GameObject>>();

	public static GameObject CreatePooled(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		if (prefab == null)
			return null;

		GameObject instance = null;
		Stack<GameObject> pool;
		if (s_Pools.TryGetValue(prefab, out pool))
		{
			while (pool.Count > 0 && instance == null)
				instance = pool.Pop();
		}

		PooledObject pooled;
		if (instance == null)
		{
			instance = (GameObject)Object.Instantiate(prefab, position, rotation);
			pooled = instance.GetComponent<PooledObject>();
			if (pooled == null)
				pooled = instance.AddComponent<PooledObject>();
			pooled.prefab = prefab;
			pooled.originalScale = instance.transform.localScale;
		}
		else
		{
			pooled = instance.GetComponent<PooledObject>();
			instance.transform.position = position;
			instance.transform.rotation = rotation;
			instance.transform.localScale = pooled != null ? pooled.originalScale : Vector3.one;
			instance.SetActive(true);
		}
		return instance;
	}

	/// <summary>
	/// A pooled instance of the particle effect, scaled by the factor, that returns to the pool after
	/// ParticleLifetime seconds.
	/// </summary>
	public static GameObject CreatePooledParticle(GameObject prefab, Vector3 position, Quaternion rotation, float scale)
	{
		GameObject instance = CreatePooled(prefab, position, rotation);
		if (instance == null)
			return null;

		instance.transform.localScale = instance.transform.localScale * scale;
		PooledObject pooled = instance.GetComponent<PooledObject>();
		if (pooled != null)
			pooled.ReleaseAfter(ParticleLifetime);
		return instance;
	}

	/// <summary>
	/// Deactivates the instance and keeps it for reuse; an object that did not come from the pool is
	/// destroyed.
	/// </summary>
	public static void DestroyPooled(GameObject instance)
	{
		if (instance == null)
			return;

		PooledObject pooled = instance.GetComponent<PooledObject>();
		if (pooled == null || pooled.prefab == null)
		{
			Object.Destroy(instance);
			return;
		}

		if (!instance.activeSelf)
			return;

		pooled.CancelInvoke();
		instance.SetActive(false);
		Stack<GameObject> pool;
		if (!s_Pools.TryGetValue(pooled.prefab, out pool))
		{
			pool = new Stack<GameObject>();
			s_Pools[pooled.prefab] = pool;
		}
		pool.Push(instance);
	}
}
