/*
 * Shows placement feedback while a building is being moved. Init clones a placement-indicator
 * prefab four times and parents the clones to the building's transform, one on each side of its
 * collider bounds. It then tints them with the valid or invalid color from Building.CanPlace.
 * Update polls CanPlace every frame and retints only when the answer changes. OnDestroy restores
 * the valid tint and destroys the clones. Set building before calling Init, or Init does nothing.
 */
using UnityEngine;


public class BuildingMoved : MonoBehaviour
{
	public Building building = null;
	Collider buildingCollider = null;
	bool lastCanPlace = false;
	
	public Color ValidLocationColor  = new Color(38.0f / 255.0f, 46.0f / 255.0f, 255.0f / 255.0f, 1);
	public Color InvalidLocationColor = new Color(1, 0, 0, 1);
	
	/// <summary>
	/// Slots 0 to 3 hold the +x, -x, +z and -z indicators. A slot stays null if the prefab failed
	/// to load or the clone is not a GameObject, and every loop skips null slots.
	/// </summary>
	GameObject[] validIndicators = new GameObject[4];
	
	public void Init()
	{
		if(gameObject != null)
		{
			if(building == null)
			{
				return;
			}
	
			// The collider's world bounds give the center and half-size that place the four
			// indicators.
			buildingCollider = building.cachedCollider;
			
			Object obj = null;
			obj = Resources.Load("IslandPrefabs/PlacementIndicator");
			
			if(obj)
			{
				validIndicators[0] = Instantiate(obj) as GameObject;
				if(validIndicators[0])
				{
					validIndicators[0].transform.parent = building.cachedTransform;
					// Each side offset is the bounds extent divided by the scale on that axis. For
					// example, extent x 4 with scale x 2 puts the indicator 2 units from the
					// center, before the parent's scale applies.
					validIndicators[0].transform.position = new Vector3(buildingCollider.bounds.center.x+(buildingCollider.bounds.extents.x/building.cachedTransform.localScale.x), building.cachedTransform.position.y, buildingCollider.bounds.center.z);
					validIndicators[0].transform.localScale = Vector3.one;
					// The Y rotations 0, 180, -90 and 90 turn each copy of the prefab toward its
					// own side.
					validIndicators[0].transform.localRotation = Quaternion.Euler(0,0,0);
				}
				validIndicators[1] = Instantiate(obj) as GameObject;
				if(validIndicators[1])
				{
					validIndicators[1].transform.parent = building.cachedTransform;
					validIndicators[1].transform.position = new Vector3(buildingCollider.bounds.center.x-(buildingCollider.bounds.extents.x/building.cachedTransform.localScale.x), building.cachedTransform.position.y, buildingCollider.bounds.center.z);
					validIndicators[1].transform.localScale = Vector3.one;
					validIndicators[1].transform.localRotation = Quaternion.Euler(0,180.0f,0);
				}
				
				validIndicators[2] = Instantiate(obj) as GameObject;
				if(validIndicators[2])
				{
					validIndicators[2].transform.parent = building.cachedTransform;
					validIndicators[2].transform.position = new Vector3(buildingCollider.bounds.center.x, building.cachedTransform.position.y, buildingCollider.bounds.center.z+(buildingCollider.bounds.extents.z/transform.localScale.z));
					validIndicators[2].transform.localScale = Vector3.one;
					validIndicators[2].transform.localRotation = Quaternion.Euler(0,-90.0f,0);
				}
				validIndicators[3] = Instantiate(obj) as GameObject;
				if(validIndicators[3])
				{
					validIndicators[3].transform.parent = building.cachedTransform;
					validIndicators[3].transform.position = new Vector3(buildingCollider.bounds.center.x, building.cachedTransform.position.y, buildingCollider.bounds.center.z-(buildingCollider.bounds.extents.z/transform.localScale.z));
					validIndicators[3].transform.localScale = Vector3.one;
					validIndicators[3].transform.localRotation = Quaternion.Euler(0,90.0f,0);
				}
			}
			
			// The first result is stored so that Update only retints on a later change.
			lastCanPlace = building.CanPlace();
			
			OnPlacementTextureChanged(lastCanPlace);
			
		}	
	}
	
	
	void Update()
	{
		if(building == null)
		{
			return;
		}
		
		bool canPlace = building.CanPlace();
		
		// Colors are set only when placement validity flips, not on every frame.
		if( canPlace != lastCanPlace)
		{
			OnPlacementTextureChanged(canPlace);
		}
		
		lastCanPlace = canPlace;
	}
	
	void OnDestroy()
	{
		for(int i = 0; i < validIndicators.Length; ++i)
		{
			if(validIndicators[i] == null)
			{
				continue;
			}
			
			Renderer textureRenderer = validIndicators[i].GetComponentInChildren<Renderer>();
		
			if(textureRenderer != null)
			{
				// SetColor on sharedMaterial changes the material that every renderer using it
				// shares. Resetting it to the valid color stops a red tint from outliving the
				// move.
				textureRenderer.sharedMaterial.SetColor("_TintColor", ValidLocationColor);
			}
			
			Destroy(validIndicators[i]);
		}
	}
	
	void OnPlacementTextureChanged(bool canPlace)
	{
		for(int i = 0; i < validIndicators.Length; ++i)
		{
			if(validIndicators[i] == null)
			{
				continue;
			}
			
			Renderer textureRenderer = validIndicators[i].GetComponentInChildren<Renderer>();
		
			if(textureRenderer == null)
			{
				continue;
			}
			
			if (canPlace)
			{
				textureRenderer.sharedMaterial.SetColor("_TintColor", ValidLocationColor);
			}
			else
			{
				textureRenderer.sharedMaterial.SetColor("_TintColor", InvalidLocationColor);
			}
		}
	}
}
