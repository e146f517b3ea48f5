using UnityEngine;
using UnityEngine.Rendering;
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelLoader : MonoBehaviour
{
	private AssetBundleRequest assetBundle;
	public string level = string.Empty;
	
	private Dictionary<string, List<GameObject>> lightmapData = new Dictionary<string, List<GameObject>>();
	private Dictionary<string, GameObject> lightmapPrototypes = new Dictionary<string, GameObject>();
	
	private void Awake()
	{
		if (Application.isPlaying)
		{
			// An empty level name means nothing is loaded and the loading screen is never shown.
			if (level != string.Empty)
			{
				GUIManager.Instance.ShowLoadingScreen();
			
				// Bundle levels must be cached first; LoadLevel then runs from the cached callback
				// instead of here.
				if (BuildScenes.Instance.IsAssetBundleLevel(level))
				{
					string assetBundleName = BuildScenes.Instance.GetAssetBundleForLevel(level);
	
					assetBundle = gameObject.AddComponent<AssetBundleRequest>();
					assetBundle.Initialize(assetBundleName);
					assetBundle.OnCached += this.OnCachedCallback;
					assetBundle.CacheBundleAsync();
				}
				else
				{
					StartCoroutine(LoadLevel());
				}
			}
		}
	}

	void OnCachedCallback()
	{
		// make sure all renderers use the lightmap of the first renderer - this is not possible via the lightmap data importer 
		// since it doesn't load children's data.
		LODGroup[] groups = FindObjectsOfType<LODGroup>();
		foreach (LODGroup group in groups)
		{
			MeshRenderer[] renderers = group.gameObject.GetComponents<MeshRenderer>();

			if (renderers == null || renderers.Length == 0)
			{
				renderers = group.gameObject.GetComponentsInChildren<MeshRenderer>();
			}

			// A group needs at least two renderers, since the first one is the source copied onto
			// the rest.
			if (renderers == null || renderers.Length <= 1)
			{
				continue;
			}

			for (int i = 1; i < renderers.Length; ++i)
			{
				renderers[i].lightmapIndex = renderers[0].lightmapIndex;
				renderers[i].lightmapScaleOffset = renderers[0].lightmapScaleOffset;	
			}
		}
	}

	void OnCachedCallback(AssetBundleRequest ab)
	{
		// The level resource is loaded from the bundle before the scene load starts.
		ab.LoadResource(level);
		// Unsubscribing keeps a later cache event from starting a second load.
		ab.OnCached -= this.OnCachedCallback;
		
		StartCoroutine(LoadLevel());
	}
	
	IEnumerator LoadLevel()
	{
		if (Application.isPlaying)
		{
			if (level != string.Empty)
			{
				// Additive, so the current scene's objects stay alive alongside the new level.
				yield return Application.LoadLevelAdditiveAsync(level);
						
				// Runs after the load finishes so the FindObjectsOfType calls also see the new
				// level's objects.
				ApplyLightMaps();
				
				if (assetBundle != null)
				{
					// Unload(false) frees the bundle but keeps the objects already loaded from it.
					assetBundle.Unload(false);
					GameObject.Destroy(assetBundle);
				}
				
				// Waits one frame before hiding the loading screen.
				yield return null;
				GUIManager.Instance.HideLoadingScreen();				
			}
		}
	}
	
	void ApplyLightMaps()
	{	
		// Scenelighting mono script produces its own LightmapData prototypes that are not bound
		// to any objects.
		LightmapDataPrototype[] lightmaps = FindObjectsOfType<LightmapDataPrototype>();
		
		lightmapData.Clear();
		lightmapPrototypes.Clear();
		
		foreach (LightmapDataPrototype lightmap in lightmaps)
		{
			// Prototype and data objects pair by name with the suffix removed, e.g.
			// "Rock_LightMapping" becomes "Rock".
			string key = lightmap.gameObject.name.Replace("_LightMapping", string.Empty);
			
			if (lightmap.isProto)
			{
				// Dictionary.Add throws if two prototypes share a key.
				lightmapPrototypes.Add(key, lightmap.gameObject);
			}
			else
			{	
				if (lightmapData.ContainsKey(key))
				{
					lightmapData[key].Add(lightmap.gameObject);
				}
				else
				{
					lightmapData.Add(key, new List<GameObject>());
					lightmapData[key].Add(lightmap.gameObject);
				}
			}
		}
		
		int i;
		
		foreach (KeyValuePair<string, GameObject> pair in lightmapPrototypes)
		{
			if (!lightmapData.ContainsKey(pair.Key))
			{
				continue;
			}
					
			foreach (GameObject o in lightmapData[pair.Key])
			{
				MeshRenderer[] renderers1 = pair.Value.GetComponentsInChildren<MeshRenderer>();
				MeshRenderer[] renderers2 = o.GetComponentsInChildren<MeshRenderer>();
				int j = renderers1.Length;
				
				// Settings are copied by child index, so differing renderer counts are skipped
				// rather than misassigned.
				if (renderers2.Length != renderers1.Length)
				{
					continue;
				}
				
				for (i = 0; i < j; ++i)
				{
					renderers2[i].lightmapIndex = renderers1[i].lightmapIndex;
					renderers2[i].lightmapScaleOffset = renderers1[i].lightmapScaleOffset;
				}
	
				// Stupid fix for a stupid feature named 'GI Force' in Unity's Lighting window
				// The feature will produce a secondary LightmapData after some amount of time 
				// that simply corrupts all lightmaps. The only way to get rid of that corruptable
				// lightmap is at runtime until we find something better
				o.transform.parent = gameObject.transform;
			}	
		}
		
		// Must follow the reparenting above so the moved objects are batched under this object.
		StaticBatchingUtility.Combine(gameObject);
		
		// Disable all reflection probes
		Renderer[] allRenderers = FindObjectsOfType<Renderer>();
		HashSet<Material> allSharedMaterials = new HashSet<Material>();
		for (i=0; i<allRenderers.Length; ++i) 
		{
			allRenderers[i].reflectionProbeUsage = ReflectionProbeUsage.Off;
			// A single null material slot disables the whole renderer.
			for (int j=0; j<allRenderers[i].sharedMaterials.Length; ++j) 
			{
				// Needs to check for null because editor sets missing scripts to null
				Material mat = allRenderers[i].sharedMaterials[j];
				if (mat != null)
				{
					allSharedMaterials.Add(mat);
				}
				else
				{
					// Disable because missing shader
					allRenderers[i].enabled = false;
				}
			}
		}
		// Addresses an OpenGL issue when rendering object at distance
		foreach (Material mat in allSharedMaterials) {
			mat.shader = Shader.Find(mat.shader.name);
		}			

		// Mark all labels as changed so that their fonts get updated.
		UILabel[] labels = FindObjectsOfType<UILabel>();
		foreach (UILabel label in labels) {
			// Also refreshes labels that were already in the scene before this load.
			label.MarkAsChanged();
		}
		
		// Disable all lights when Metal is not supported
		if (!QualitySetter.Instance.MetalSupported)
		{
			Light [] lights = GameObject.FindObjectsOfType<Light>();
			foreach (Light light in lights) {
				light.enabled = false;
			}
		}
	}
}
