/*
 * A singleton that emits particles by Resources path. It loads and instantiates each path's prefab
 * once, then caches its ParticleSystem so later calls emit from the same instance. The cache is
 * emptied on every level load, so no entry points at an instance destroyed with the old scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleManager : MonoBehaviour {
	private static	ParticleManager		Instance;
	private Dictionary<string, ParticleSystem> manager = new Dictionary<string, ParticleSystem>();
	
	public static ParticleManager sharedInstance
	{
		get { return Instance; }
	}
	
void Awake()
	{
		// The latest instance to wake replaces the static reference.
		Instance = this;
		ToolKit.DontDestroyOnLoad(gameObject);
	}

	private void SpawnParticle(ParticleSystem pc, Vector3 p, Vector3 v, float size)
	{
		// Each particle lives one second longer than the system's duration and takes the system's
		// start color.
		pc.Emit(p, v, size, (pc.duration + 1), (Color32) pc.startColor);
	}
	
	private void OnLevelWasLoaded(int level)
	{
		manager.Clear();
	}
	
	public bool SpawnParticle(string particleParh, Vector3 position, Vector3 velocity, float size = 1)
	{
		ParticleSystem pc = null;
		if(manager.TryGetValue(particleParh, out pc)) 
		{
			SpawnParticle(pc, position, velocity, 1); //SIZE TO 1
			return true;
		}
		
		// A missing resource logs an error and returns false without caching, so each later call
		// tries the load again.
		Object loader = Resources.Load(particleParh);
		if(loader == null)
		{
			Debug.LogError("SpawnParticle > NOT EXIST/FIND PATH : " + particleParh);
			return false;
		}
		
		GameObject go = Instantiate(loader, Vector3.zero, Quaternion.identity) as GameObject;
		if(go == null)
		{
            return false;
		}
		
		pc = go.GetComponent(typeof(ParticleSystem)) as ParticleSystem;
		// A missing marker only logs a warning, and emission still goes ahead.
		if(!go.GetComponent<ParticleManagerReady>()) {
            Debug.LogWarning("Particle may not be ready for using with particle manager.");
		}
		
		if(pc != null)
		{
			SpawnParticle(pc, position, velocity, size);
			// Cached only after a successful emit. An instance without a ParticleSystem is destroyed
			// and never cached, so later calls load it again.
			manager.Add(particleParh, pc);
			return true;
		}
		Destroy(go);
		return false;
	}
}
