/*
 * Spawns one preview object (a unit, a building or a chest) under this transform and frames
 * mCamera on it. Each Set method destroys the previous preview, instantiates a prefab and parents
 * it at the local origin, starts an animation, then calls RenderLightingInSameLayer. That call
 * measures renderer bounds to pick a camera distance and moves the whole preview to the Default
 * layer. mObject and mObjectTransform hold the current preview. Update sees that the RtsCamera is
 * not yet following mObjectTransform and snaps it onto the new target. Awake needs rtsCamera
 * assigned, and the framing step needs mCamera.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectImageGenerator : MonoBehaviour 
{
	public Camera mCamera;
	
	// some useful controller defaults
	public float distanceToCenter = 2.0f;
	/// <summary>
	/// Each component is divided by 255 to turn a 0–255 value into Unity's 0–1 color range; it is
	/// applied to mCamera every time a preview is framed.
	/// </summary>
	public Color BackgroundColor = new Color(69.0f/255.0f,101.0f/255.0f,123.0f/255.0f);
	
	// private fields 
	private GameObject mObject;
	private RtsCameraTouch rtsCameraTouch;
	private RtsCameraMouse rtsCameraMouse;
	
	//render
	public RtsCamera rtsCamera;
	
	// used to cache the transform
	private Transform mObjectTransform;
	/// <summary>
	/// Stays null until the first read of cachedTransform.
	/// </summary>
	private Transform _cachedTransform = null;
	
	// performance flags
	public bool RenderOnlyWhenCameraMoved = false;
	
	/// <summary>
	/// Set only by SetLeaderLoungeUnit when DanceLoop clips exist; while it is null or its object
	/// has been destroyed, OverrideRandomAnimation does nothing.
	/// </summary>
	private PlayRandomAnimation mRandomAnimation;
	
	////////////////////////////////PUBLIC INTERFACE ////////////////////////////////////////////
	////////////////////////////////PUBLIC INTERFACE ////////////////////////////////////////////
	
	// caching transform
	public Transform cachedTransform
	{
		get
		{
			// Reads transform once and reuses it on later calls.
			if(_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}
	
	//////////////////////////////// PRIVATE INTERFACE ///////////////////////////////////////// 
	
	void Awake()
	{
		// Needs rtsCamera assigned in the inspector. RenderLightingInSameLayer later replaces it
		// with the RtsCamera on mCamera, or with null if mCamera has none.
		rtsCameraTouch = rtsCamera.GetComponent<RtsCameraTouch>();
		rtsCameraMouse = rtsCamera.GetComponent<RtsCameraMouse>();
	}
	
	public RenderTexture GetRenderTexture()
	{
		if (mCamera == null)
			return null;
		
		return mCamera.targetTexture;
	}

    public void SetLeaderLoungeUnit(UnitTypes ut)
    {
		// NONE is ignored and the current preview stays.
		if (ut == UnitTypes.NONE) {
			return;
		}

		// SetUnit can leave mObject null when no prefab exists or instantiation fails; in that
		// case no random animation is added.
		SetUnit(ut);
		if (mObject == null) {
			return;
		}

        // add a random animation system for idle
        List<string> possibleAnimations = new List<string>();
        // Only the root Animation component is searched here, while SetUnit also falls back to
        // children.
        Animation objectAnimation = mObject.GetComponent<Animation>();
        if (objectAnimation)
        {
            int num = objectAnimation.GetClipCount();
            foreach (AnimationState s in objectAnimation)
            {
                // Every clip whose name contains DanceLoop becomes a candidate, e.g. DanceLoop1
                // and DanceLoop2 both qualify but Idle does not.
                if (s.name.Contains("DanceLoop"))
                {
                    possibleAnimations.Add(s.name);
                }
            }

            if (possibleAnimations.Count > 0)
            {
                // The component lives on the preview object, so it goes away when the next Set
                // call destroys that object; 0.3 is the cross-fade time.
                mRandomAnimation = mObject.AddComponent<PlayRandomAnimation>();
                mRandomAnimation.CrossFade = .3f;
                mRandomAnimation.Initialize(possibleAnimations.ToArray());
            }
        }
    }

    public void OverrideRandomAnimation(string animation)
    {
        if (mRandomAnimation)
        {
            mRandomAnimation.OverrideOneTime(animation);
        }
    }

	public void SetUnit(UnitTypes ut, string animation = "")
	{
		if (ut == UnitTypes.NONE) {
			return;
		}

		if (mObject != null) {
			// Unity defers Destroy to the end of the frame, so the field is cleared right away to
			// stop the rest of this call treating the old object as current.
			Destroy(mObject);
		}

		mObject = null;
			
		//Render Level
		int weaponDamage = 0;
		int armorHealth = 0;
		
		// Leaders take their stats from LeaderManager; other units read the upgrade table chosen
		// by the current level type, PlayerUpgrades in a stronghold and DefenderUpgrades
		// otherwise.
		if (LeaderManager.Instance.UnitIsLeader(ut)) {
			weaponDamage = LeaderManager.Instance.GetDamagePoints(ut);
			armorHealth = LeaderManager.Instance.GetHealthPoints(ut);
		} else {
			Dictionary<UnitTypes, Dictionary<UpgradeType, int>> currentUpgrades;
			if (GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD) {
				Debug.Log(name+" RENDER DEFENSE");
				currentUpgrades = UnitManager.Instance.PlayerUpgrades;
			} else {
				Debug.Log(name+" RENDER OFFENSE");
				currentUpgrades = UnitManager.Instance.DefenderUpgrades;
			}

			// A missing unit or upgrade entry leaves the level at 0.
			if (currentUpgrades.ContainsKey(ut)) {
				Dictionary<UpgradeType, int> upgradesToDisplay = currentUpgrades[ut];
				if (upgradesToDisplay.ContainsKey(UpgradeType.Damage))
					weaponDamage = upgradesToDisplay[UpgradeType.Damage];
				if (upgradesToDisplay.ContainsKey(UpgradeType.Hitpoints))
					armorHealth = upgradesToDisplay[UpgradeType.Hitpoints];
			}
		}

		// armorHealth selects the prefab variant and weaponDamage selects the attached weapon, so
		// the preview shows the upgrade levels.
		Object unitToLoad = UnitManager.Instance.GetPrefabForUnitType(ut, armorHealth);
		if (unitToLoad == null) {
			return;
		}

		// The as cast gives null when the loaded asset is not a GameObject.
		mObject = Instantiate(unitToLoad) as GameObject;

		if (mObject == null) {
			return;
		}
		
		UnitManager.Instance.AttachWeaponPrefabForUnitType(ut, mObject, weaponDamage);

		// Zero local position and rotation with unit scale put the preview exactly at this
		// transform, which RenderLightingInSameLayer measures distances from.
		Transform t = mObject.transform;
		mObjectTransform = t;
		t.parent = cachedTransform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
				
			
		// The default empty string skips this step; a clip that can't be found only logs an error.
		if(animation != string.Empty)
		{
			// attempt to play animation
			Animation animComp = mObject.GetComponent<Animation>();
			if(animComp == null)
			{
				animComp = mObject.GetComponentInChildren<Animation>();
			}
			if(animComp != null)
			{
				if(animComp.GetClip(animation))
				{
					animComp.Play(animation);
				}
				else
					Debug.LogError("ERROR: Cannot find animation: ");
			}
			else
			{
				Debug.LogError("No animation on this particular object: ");
			}
		}
		
		RenderLightingInSameLayer();		
	}
	
	public void SetBuilding(Building building)
	{
		if(building == null)
		{
			return;
		}
		
		if(mObject != null)
		{
			Destroy(mObject);
		}
		
		Object buildingToLoad = null;	
		mObject = null;
			
		DefensiveUnit defUnit = null;
		// The four defensive unit types preview the unit they spawn, using the player's armor
		// level for the prefab and the weapon level for the weapon.
		if(building.buildingType == eBuildingType.DEFENSIVE_UNIT_CLUBBER ||
	 		building.buildingType == eBuildingType.DEFENSIVE_UNIT_SCALLYWAG ||
			building.buildingType == eBuildingType.DEFENSIVE_UNIT_SCOUNDREL || 
			building.buildingType == eBuildingType.DEFENSIVE_UNIT_SEADOG)
		{
			defUnit = (DefensiveUnit)building;
			buildingToLoad = UnitManager.Instance.GetPrefabForUnitType(defUnit.UnitToSpawn, defUnit.playerArmorLevel);
		}
		else
		{
			// Clamps Level to the last prefab entry, e.g. Level 5 with three prefab names uses
			// index 2.
			int levelIndex = (building.Level >= building.levelPrefabsString.Length) ? building.levelPrefabsString.Length - 1 : building.Level;
			string levelPrefabString = building.levelPrefabsString[levelIndex];
			buildingToLoad = Resources.Load(levelPrefabString);
		}
		
		if(buildingToLoad == null)
		{
			return;
		}
		
		mObject = Instantiate(buildingToLoad) as GameObject;
		if(mObject == null)
		{
			return;
		}
		
		Transform t = mObject.transform;
		mObjectTransform = t;
		t.parent = cachedTransform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		
		if(defUnit != null )
		{
			// attach weapon to defensive unit if defUnit isn't null.
			UnitManager.Instance.AttachWeaponPrefabForUnitType(defUnit.UnitToSpawn, mObject, defUnit.playerWeaponLevel);
		}
		else
		{
			Animation animComp = mObject.GetComponent<Animation>();
			if(animComp == null)
			{
				animComp = mObject.GetComponentInChildren<Animation>();
			}
			
			// play idle anim if we have one, otherwise play some other anim
			if(animComp != null )
			{
				// Prefers Idle, then Dance; with neither clip nothing plays, but wrapMode is still
				// set to Loop.
				if(animComp.GetClip("Idle"))
				{
					animComp.Play("Idle");
				}
				else if(animComp.GetClip("Dance"))
				{
					animComp.Play("Dance");
				}
				
				animComp.wrapMode = WrapMode.Loop;
			}
		}
		
		RenderLightingInSameLayer();
	}
	
	public void SetBuilding(string buildingPrefabName)
	{	
		// With a path that can't be loaded, the method returns after the old preview has already
		// been destroyed, leaving no preview.
		if(buildingPrefabName == null)
		{
			return;
		}
		
		if(mObject != null)
		{
			Destroy(mObject);
		}
		
		Object buildingToLoad = null;
		mObject = null;
	
		buildingToLoad = Resources.Load(buildingPrefabName);
		
		if(buildingToLoad == null)
		{
			return;
		}
		
		mObject = Instantiate(buildingToLoad) as GameObject;
		if(mObject == null)
		{
			return;
		}
		
		Transform t = mObject.transform;
		mObjectTransform = t;
		t.parent = cachedTransform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		
		
		Animation animComp = mObject.GetComponent<Animation>();
		if(animComp == null)
		{
			animComp = mObject.GetComponentInChildren<Animation>();
		}
			
		// play idle anim if we have one, otherwise play some other anim
		if(animComp != null)
		{
			if(animComp.GetClip("Idle"))
			{
				animComp.Play("Idle");
			}
			else if(animComp.GetClip("Dance"))
			{
				animComp.Play("Dance");
			}
				
			animComp.wrapMode = WrapMode.Loop;
		}
		
		RenderLightingInSameLayer();
	}

	/// <summary>
	/// scale multiplies the uniform local scale, e.g. 2 gives (2,2,2); offer must be non-null
	/// because its Rewards are iterated.
	/// </summary>
	public void SetChest(string chestPrefabName, int scale, string animationClip, OffersManager.Offer offer)
	{	
		if(chestPrefabName == null)
		{
			return;
		}
		
		if(mObject != null)
		{
			Destroy(mObject);
		}

		mObject = null;
	
		Object chestToLoad = null;
		chestToLoad = Resources.Load(chestPrefabName);
		if(chestToLoad == null)
		{
			return;
		}
		
		mObject = Instantiate(chestToLoad) as GameObject;
		if(mObject == null)
		{
			return;
		}
		
		Transform t = mObject.transform;
		mObjectTransform = t;
		t.parent = cachedTransform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one * scale;

		// Holds the stat drop paths already spawned, so each effect appears at most once under the
		// chest.
		HashSet<string> addedFX = new HashSet<string> ();

		// Render statdrops.
		LoadStatDrop("StatDrops/Stat_Drop_Parent", t);
		addedFX.Add("StatDrops/Stat_Drop_Parent");

		for (int i = 0; i < offer.Rewards.Count; i++) 
		{
			// FILL_UP shows both the health and the defense drop and skips the general mapping
			// below.
			if(offer.Rewards[i].Type == OffersManager.RewardType.FILL_UP)
			{
				if(!addedFX.Contains("StatDrops/Stat_Drop_Health"))
				{
					addedFX.Add("StatDrops/Stat_Drop_Health");
					LoadStatDrop("StatDrops/Stat_Drop_Health", t);
				}

				if(!addedFX.Contains("StatDrops/Stat_Drop_Defense"))
				{
					addedFX.Add("StatDrops/Stat_Drop_Defense");
					LoadStatDrop("StatDrops/Stat_Drop_Defense", t);
				}

				continue;
			}

			string actualFX = LoadStatDrop(offer.Rewards[i]);
			if(actualFX != string.Empty && !addedFX.Contains(actualFX))
			{
				addedFX.Add(actualFX);
				LoadStatDrop(actualFX, t);
			}
		}

		// Rewards of only unmapped types, or no rewards, leave just the parent in the set, so the
		// rare drop is shown; a single IMMUNITY reward makes the count 2 and skips it.
		if(addedFX.Count == 1) // Only the Parent was added.
		{
			LoadStatDrop("StatDrops/Stat_Drop_Rare", t);
		}

		Animation animComp = mObject.GetComponentInChildren<Animation>();
		
		// play idle anim if we have one, otherwise play some other anim
		if(animComp)
		{
			if(animComp.GetClip(animationClip))
			{
				animComp.Play(animationClip);
			}
			
			animComp.wrapMode = WrapMode.Loop;
		}
		
		RenderLightingInSameLayer();
	}

	/// <summary>
	/// Only maps a reward to a resource path. RESOURCE_BOOST with any currency other than SCRAP
	/// shares the health path, so it is deduplicated against a FILL_UP health drop.
	/// </summary>
	private string LoadStatDrop(OffersManager.Reward reward)
	{	
		switch(reward.Type)
		{
			case OffersManager.RewardType.CARPENTER_UPGRADE:
				return "StatDrops/Stat_Drop_Carpenter";
			case OffersManager.RewardType.IMMUNITY:
				return "StatDrops/Stat_Drop_Immunity"; 
			case OffersManager.RewardType.RESOURCE_BOOST:
				if(reward.GetBoostCurrency() == PlayerManager.Currency.SCRAP)
				{
					return "StatDrops/Stat_Drop_Scrap";
				}
				else
				{
					return "StatDrops/Stat_Drop_Health";
				}
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Empty paths and failed loads return silently; otherwise the effect sits at the parent's
	/// origin with unit scale.
	/// </summary>
	private void LoadStatDrop(string FX, Transform parent)
	{
		if(string.Equals(FX, string.Empty)) return;

		Object buildingToLoad = null;
		buildingToLoad = Resources.Load(FX);
		if(buildingToLoad == null) return;
		
		GameObject FXObject = Instantiate(buildingToLoad) as GameObject;
		if(FXObject == null) return;
		
		Transform T = FXObject.transform;
		T.parent = parent;
		T.localPosition = Vector3.zero;
		T.localRotation = Quaternion.identity;
		T.localScale = Vector3.one;
	}
	
	private void RenderLightingInSameLayer()
	{
		// collect geometry
		const float min_size = 2.0f;
		// The radius starts at 2, so small objects are framed as if they were at least that big.
		float maximumBoundsMagnitude = min_size;
		
		Renderer rend;
		Renderer[] renders = mObject.GetComponentsInChildren<Renderer>();
		Vector3 center = Vector3.zero;
		float dist;
		for(int i=0; i<renders.Length;++i)
		{
			rend = renders[i];			
			
			if(rend == null)
				continue;

			// skip over objects without extents,
			// aka anchors, etc
			if(rend.bounds.extents.sqrMagnitude < 0.1f)
				continue;

			// Half the larger distance from this transform to a bounds corner is the renderer's
			// radius. For example, corners 6 and 2 units away give 3, which beats the starting 2
			// and makes that renderer's center the look-at point.
			float max_dist = Mathf.Abs((rend.bounds.max - cachedTransform.position).magnitude);
			float min_dist = Mathf.Abs((rend.bounds.min - cachedTransform.position).magnitude);
			
			dist = Mathf.Max(max_dist, min_dist) * 0.5f;
			if(dist > maximumBoundsMagnitude)
			{
				center = rend.bounds.center;
				maximumBoundsMagnitude = dist;
			}		
		}

		// Adds a 0.2 margin, then takes the distance as radius / sin(half FOV); with a 60 degree
		// field of view and the minimum radius, 2.2 / 0.5 gives 4.4.
		maximumBoundsMagnitude += 0.2f;
		distanceToCenter = maximumBoundsMagnitude / Mathf.Sin(Mathf.Deg2Rad * (mCamera.fieldOfView / 2) );
		
		// setup editor camera to see our building
		rtsCamera = mCamera.GetComponent<RtsCamera>();
		mCamera.backgroundColor = BackgroundColor;
		if(rtsCamera)
		{
			// Raises the pivot by half the radius and takes the tilt from the pitch toward the
			// chosen center; Update overwrites that tilt with 10 once it retargets onto the new
			// object.
			rtsCamera.Offset = new Vector3(0.0f, maximumBoundsMagnitude / 2, 0.0f);
			rtsCamera.Distance = distanceToCenter;			
			Quaternion lookRotation = Quaternion.LookRotation(center - rtsCamera.transform.position);			
			rtsCamera.Tilt = lookRotation.eulerAngles.x;
		}
		else
		{
			// Without an RtsCamera, the camera keeps its direction toward this transform and moves
			// along it to distanceToCenter.
			Vector3 dir = (cachedTransform.position - mCamera.transform.position).normalized;
			mCamera.transform.position = cachedTransform.position - (dir * distanceToCenter);
			mCamera.transform.rotation = Quaternion.LookRotation(dir);
		}
		
		// set layer
		SetLayersRecursive(mObject, LayerMask.NameToLayer("Default"));
	}
	
	/// <summary>
	/// Sets the layer on inObject and then, depth first, on every descendant.
	/// </summary>
	void SetLayersRecursive(GameObject inObject, int layer)
	{
		if(inObject == null)
		{
			return;
		}
			
		inObject.layer = layer;
		Transform t = inObject.transform;
		for(int i=0; i<t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if(child == null)
				continue;
			SetLayersRecursive(child.gameObject, layer);
		}
	}
	
	void Update() 
	{
		// The camera is switched off on the first frame its transform reports no change, and it
		// stays off until something enables it again.
		if(RenderOnlyWhenCameraMoved)
		{
			if(mCamera.enabled)
			if(!mCamera.transform.hasChanged)
			{
				mCamera.enabled = false;
			}
		}
		// After each new preview, smoothing is turned off so that the follow, rotation 180, tilt
		// 10 and distance apply at once through ForcedUpdate; then smoothing is turned back on.
		if(rtsCamera)
		if(rtsCamera.FollowTarget != mObjectTransform)
		{
			rtsCamera.Smoothing = false;
			rtsCamera.Follow(mObjectTransform, true);
			rtsCamera.Rotation = 180;
			rtsCamera.Tilt = 10;
			rtsCamera.Distance = distanceToCenter;
			rtsCamera.CurrDistance = distanceToCenter;
			rtsCamera.ForcedUpdate();
			rtsCamera.Smoothing = true;
		}
	}
}
