/*
 * Keeps a static registry of every live building and drives each building's life: placing, moving,
 * upgrading, taking damage and showing progress bars. Awake caches the collider, registers the
 * instance, hooks touch and upgrade events, and builds the range indicator and construction plane.
 * Start then loads the level model and the colony or stronghold state. Each frame, Update runs
 * UpdateConstruction, UpdateMoving and MiscUpdate, and LateUpdate positions the on-screen bars.
 * Scene changes flow through UpdateData into BuildingManager.SetBuildingData. OnDestroy clears the
 * UI, and RemoveInstance may send a server removal request for buildings that were never placed or
 * never paid for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Building : TouchableObject
{
	/// <summary>
	/// Lazily creates the registry, so this property never returns null. It is the same list that
	/// AddInstance fills and RemoveInstance drains. After ClearInstances, the next read starts a
	/// fresh empty list.
	/// </summary>
	public static List<Building> AllInstances
	{
		get
		{
			if (Building.allInstances == null)
			{
				Building.allInstances = new List<Building>();
			}
			return Building.allInstances;
		}
	}

	/// <summary>
	/// Holds the game objects of registered buildings, created lazily like AllInstances.
	/// AddInstance stores a.gameObject, while RemoveInstance removes cachedGameObject only when
	/// that reference is still set.
	/// </summary>
	public static List<GameObject> AllInstancesGameObjects
	{
		get
		{
			if (Building.allInstancesGameObjects == null)
			{
				Building.allInstancesGameObjects = new List<GameObject>();
			}
			return Building.allInstancesGameObjects;
		}
	}

	/// <summary>
	/// Called from Awake. Both lists are created on demand, and a building already in the registry
	/// is ignored, so a second call for the same instance changes nothing. Contains is a linear
	/// scan over all registered buildings.
	/// </summary>
	protected static void AddInstance(Building a)
	{
		if (Building.allInstances == null)
		{
			Building.allInstances = new List<Building>();
		}
		if (Building.allInstancesGameObjects == null)
		{
			Building.allInstancesGameObjects = new List<GameObject>();
		}
		if (Building.allInstances.Contains(a))
		{
			return;
		}
		Building.allInstances.Add(a);
		Building.allInstancesGameObjects.Add(a.gameObject);
	}

	/// <summary>
	/// Returns the first match in registration order. Entries that compare equal to null (including
	/// destroyed Unity objects) and entries without a cached game object are skipped. Unlike
	/// AllInstances, this reads the field directly, so the list must already exist.
	/// </summary>
	public static GameObject GetGameobjectOfBuildingType(eBuildingType a)
	{
		foreach (Building building in Building.allInstances)
		{
			if (building != null && building.buildingType == a && building.cachedGameObject != null)
			{
				return building.cachedGameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Called from OnDestroy. A building that was never placed, or whose purchase never started, is
	/// also removed on the server. Gift barrels and special gift spots each use their own request
	/// key with the building id. Other buildings use RemoveBuildingRequest, but enemy and evil-camp
	/// buildings send nothing. All of this needs Data and a NetworkManager.
	/// </summary>
	protected static void RemoveInstance(Building a)
	{
		if (a == null)
		{
			return;
		}
		// Placed is set at the end of a successful PlaceBuilding, and buildingStarted is set once
		// the price is paid. If either is still false, the building exists only on the client, for
		// example one dragged out of the shop and destroyed before placement.
		if (!a.Placed || !a.buildingStarted)
		{
			if (a.Data != null && NetworkManager.Instance != null)
			{
				if (a.buildingType == eBuildingType.GIFT_BARREL)
				{
					NetworkManager instance = NetworkManager.Instance;
					string key = "RemoveGiftBarrel";
					Hashtable hashtable = new Hashtable();
					hashtable.Add("buildingID", a.Data.Id);
					instance.Send_Request2(new ServerRequest(key, hashtable, null, false));
				}
				else if (a.buildingType == eBuildingType.SPECIAL_GIFT)
				{
					NetworkManager instance2 = NetworkManager.Instance;
					string key2 = "RemoveSpecialGiftSpot";
					Hashtable hashtable2 = new Hashtable();
					hashtable2.Add("buildingID", a.Data.Id);
					instance2.Send_Request2(new ServerRequest(key2, hashtable2, null, false));
				}
				else if (!a.evilCampBuilding && !a.enemyBuilding)
				{
					NetworkManager instance3 = NetworkManager.Instance;
					string key3 = string.Empty;
					Hashtable hashtable3 = new Hashtable();
					hashtable3.Add("buildingID", a.Data.Id);
					instance3.Send_Request2(new RemoveBuildingRequest(key3, hashtable3, null, false));
				}
			}
		}
		// The list may be null after ClearInstances. In that case there is nothing to remove, and
		// the server request above has still been sent.
		if (Building.allInstances == null)
		{
			return;
		}
		if (!Building.allInstances.Contains(a))
		{
			return;
		}
		Building.allInstances.Remove(a);
		if (a.cachedGameObject != null)
		{
			Building.allInstancesGameObjects.Remove(a.cachedGameObject);
		}
	}

	/// <summary>
	/// Drops both registries. Buildings that are still alive stay unregistered until something adds
	/// them again, because AddInstance only runs from Awake.
	/// </summary>
	public static void ClearInstances()
	{
		Building.allInstances = null;
		Building.allInstancesGameObjects = null;
	}

	/// <summary>
	/// Returns true when the collider's bounds overlap no registered building. Three cases do not
	/// block: a building with exactly the same bounds (normally the collider's own building), and
	/// any building whose transform is a child of the collider's transform. _AttachAnchors uses the
	/// result for canPlace. Every registered building must have a cachedCollider here, because it
	/// is read without a check.
	/// </summary>
	public static bool BuildingColliderTest(Collider a)
	{
		if (a == null)
		{
			return false;
		}
		Transform transform = a.transform;
		for (int i = 0; i < Building.AllInstances.Count; i++)
		{
			// Bounds equality compares center and extents. Two different buildings with identical
			// boxes therefore also skip each other.
			if (Building.AllInstances[i].cachedCollider.bounds.Intersects(a.bounds) && Building.AllInstances[i].cachedCollider.bounds != a.bounds && !Building.AllInstances[i].cachedTransform.IsChildOf(transform))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// This is an instance method, but it flips a static flag and rescales the indicator of every
	/// registered building. A call with the value already stored does nothing. Only buildings that
	/// created a baseRange in SetupRangeIndicator are affected.
	/// </summary>
	public void SetRangeIndicatorActive(bool a)
	{
		if (Building.rangeIndicatorActive == a)
		{
			return;
		}
		Building.rangeIndicatorActive = a;
		foreach (Building building in Building.AllInstances)
		{
			if (building.baseRange != null)
			{
				if (a)
				{
					building.ExpandRangeIndicator();
				}
				else
				{
					building.ContractRangeIndicator();
				}
			}
		}
	}

	/// <summary>
	/// Same overlap test, except that a registered building is also ignored when its bounds equal
	/// those of b. There is no child-of test and no null check on either collider.
	/// </summary>
	public static bool BuildingColliderTest(Collider a, Collider b)
	{
		for (int i = 0; i < Building.AllInstances.Count; i++)
		{
			if (Building.AllInstances[i].cachedCollider.bounds.Intersects(a.bounds) && Building.AllInstances[i].cachedCollider.bounds != a.bounds && Building.AllInstances[i].cachedCollider.bounds != b.bounds)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Treats every collider in b as part of the moving group. A registered building does not block
	/// when its collider is in b, when its bounds equal a's, or when its transform is a child of
	/// any collider in b. Registered buildings without a collider are skipped.
	/// </summary>
	public static bool BuildingColliderTest(Collider a, List<Collider> b)
	{
		for (int i = 0; i < Building.AllInstances.Count; i++)
		{
			if (Building.AllInstances[i].cachedCollider != null)
			{
				if (!b.Contains(Building.AllInstances[i].cachedCollider))
				{
					if (Building.AllInstances[i].cachedCollider.bounds.Intersects(a.bounds) && Building.AllInstances[i].cachedCollider.bounds != a.bounds)
					{
						bool flag = true;
						// The loop never breaks early. flag can only go from true to false, so one
						// matching parent is enough to exempt the building.
						for (int j = 0; j < b.Count; j++)
						{
							if (Building.AllInstances[i].cachedTransform.IsChildOf(b[j].transform))
							{
								flag = false;
							}
						}
						if (flag)
						{
							return false;
						}
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Searches with no distance limit. The result is null only when the registry is empty.
	/// </summary>
	public static Building GetClosestBuilding(Vector3 a)
	{
		return Building.GetClosestBuilding(a, float.PositiveInfinity);
	}

	/// <summary>
	/// Linear scan using ordinal string equality on BuildingData.Id. Buildings without data are
	/// skipped, and the first match wins.
	/// </summary>
	public static Building GetBuildingByID(string a)
	{
		for (int i = 0; i < Building.AllInstances.Count; i++)
		{
			if (Building.AllInstances[i].data != null)
			{
				if (Building.AllInstances[i].data.Id == a)
				{
					return Building.AllInstances[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Distance is measured on the XZ plane from the cached position field, not from the transform.
	/// maxDistance shrinks to each new best, so later buildings must be strictly closer and ties
	/// keep the earlier one. Example: limit 10 with buildings at 5 then 3 gives limit 5 after the
	/// first and returns the second. Nothing strictly inside the limit returns null.
	/// </summary>
	public static Building GetClosestBuilding(Vector3 a, float maxDistance)
	{
		Building result = null;
		for (int i = 0; i < Building.AllInstances.Count; i++)
		{
			Building building = Building.AllInstances[i];
			Vector2 b = new Vector2(building.position.x, building.position.z);
			Vector2 a2 = new Vector2(a.x, a.z);
			float sqrMagnitude = (b - a2).sqrMagnitude;
			if (sqrMagnitude < maxDistance * maxDistance)
			{
				result = building;
				maxDistance = Mathf.Sqrt(sqrMagnitude);
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first building of that type in registration order, or null. Entries are not
	/// null-checked.
	/// </summary>
	public static Building GetBuilding(eBuildingType type)
	{
		for (int i = 0; i < Building.AllInstances.Count; i++)
		{
			Building building = Building.AllInstances[i];
			if (building.buildingType == type)
			{
				return building;
			}
		}
		return null;
	}

	/// <summary>
	/// Always returns a new list, which is empty when no building matches. The caller may modify it
	/// freely.
	/// </summary>
	public static List<Building> GetAllBuildingsByType(eBuildingType type)
	{
		List<Building> list = new List<Building>();
		for (int i = 0; i < Building.AllInstances.Count; i++)
		{
			Building building = Building.AllInstances[i];
			if (building.buildingType == type)
			{
				list.Add(building);
			}
		}
		return list;
	}

	/// <summary>
	/// Tests the closest point on each building's collider bounds rather than its pivot, so a large
	/// building counts once any edge is within range. The comparison is strict against range
	/// squared; for example, range 4 compares against 16. The out list is always non-null, and the
	/// return value tells whether it has entries.
	/// </summary>
	public static bool GetBuildingsInRange(out List<Building> validBuildings, Vector3 checkPos, float range)
	{
		validBuildings = new List<Building>();
		float num = range * range;
		for (int i = 0; i < Building.AllInstances.Count; i++)
		{
			Building building = Building.AllInstances[i];
			if (!(building == null))
			{
				Vector3 b = building.ClosestPointOnBounds(checkPos);
				float num2 = ToolKit.SqrDistance2D(checkPos, b);
				if (num2 < num)
				{
					validBuildings.Add(building);
				}
			}
		}
		return validBuildings.Count > 0;
	}

	/// <summary>
	/// CanHireUnits, CanUpgradeUnits and the other virtual queries below return neutral defaults
	/// (false, 0 or empty) for the base type. Derived types may override them. CanHireUnits gates
	/// training-queue handling in MiscUpdate, ReloadLevelData and LevelUp.
	/// </summary>
	public virtual bool CanHireUnits()
	{
		return false;
	}

	public virtual bool CanUpgradeUnits()
	{
		return false;
	}

	public virtual bool HasGoldProduction()
	{
		return false;
	}

	public virtual bool HasRumProduction()
	{
		return false;
	}

	public virtual string GetValueString()
	{
		return string.Empty;
	}

	public virtual float GetValueMin()
	{
		return 0f;
	}

	public virtual float GetValueMax()
	{
		return 0f;
	}

	public virtual float GetValueCurrent()
	{
		return 0f;
	}

	public BuildingData Data
	{
		get
		{
			return this.data;
		}
		set
		{
			this.data = value;
		}
	}

	/// <summary>
	/// Update deactivates the game object and logs an error on any frame where this is false, so
	/// Data must be assigned before the first Update.
	/// </summary>
	public bool HasData
	{
		get
		{
			return !(this.data == null);
		}
	}

	/// <summary>
	/// Set to true only by PlaceBuilding after a successful placement. RemoveInstance reads it to
	/// decide whether the server must be told.
	/// </summary>
	public bool Placed
	{
		get
		{
			return this.placed;
		}
		set
		{
			this.placed = value;
		}
	}

	/// <summary>
	/// The storage and collect queries default to having no space and no stock. Overrides supply
	/// real capacities.
	/// </summary>
	public virtual bool HasGoldStorageSpace()
	{
		return false;
	}

	public virtual bool HasInternalGoldStorageSpace()
	{
		return false;
	}

	public virtual int GetGoldStorageMaxSpace()
	{
		return 0;
	}

	public virtual int GetGoldStorageSpaceLeft()
	{
		return 0;
	}

	public virtual int GetGoldAmountInStorage()
	{
		return 0;
	}

	public virtual bool HasRumStorageSpace()
	{
		return false;
	}

	public virtual bool HasInternalRumStorageSpace()
	{
		return false;
	}

	public virtual int GetRumStorageMaxSpace()
	{
		return 0;
	}

	public virtual int GetRumStorageSpaceLeft()
	{
		return 0;
	}

	public virtual int GetRumAmountInStorage()
	{
		return 0;
	}

	public virtual int RequestCollect()
	{
		return 0;
	}

	/// <summary>
	/// Returns the result of the last _AttachAnchors run. It is false until the first check runs.
	/// </summary>
	public bool CanPlace()
	{
		return this.canPlace;
	}

	public virtual bool CanRotate()
	{
		return this.canRotate;
	}

	public virtual bool CanMove()
	{
		return this.canMove;
	}

	/// <summary>
	/// Plain assignment with no clamping or side effects. Only Takehit clamps the value to the
	/// range from 0 to maxHitpoints.
	/// </summary>
	public int Hitpoints
	{
		get
		{
			return this.hitpoints;
		}
		set
		{
			this.hitpoints = value;
		}
	}

	/// <summary>
	/// Derived from hitpoints alone. This is separate from the private destroyed flag, which
	/// Takehit sets once the destruction effects have run.
	/// </summary>
	public bool Destroyed
	{
		get
		{
			return this.hitpoints <= 0;
		}
	}

	/// <summary>
	/// stunDuration counts down in the Stunned coroutine, so this stays true for the whole stun,
	/// including its pre-delay.
	/// </summary>
	public bool IsStunned()
	{
		return this.stunDuration > 0f;
	}

	/// <summary>
	/// Setting Level rebuilds the model through SetLevelModel(false), which destroys most children
	/// and instantiates the prefab for the new level. InitLevel only stores the number, leaving the
	/// model to a later call such as Start's SetLevelModel(true).
	/// </summary>
	public int Level
	{
		get
		{
			return this.currentLevel;
		}
		set
		{
			this.currentLevel = value;
			this.SetLevelModel(false);
		}
	}

	public int InitLevel
	{
		set
		{
			this.currentLevel = value;
		}
	}

	/// <summary>
	/// Duration of the current upgrade in seconds, copied from the next level's buildingtime by
	/// StartUpgrade. It is the denominator of the construction bar's progress and the input to the
	/// XP gained in LevelUp.
	/// </summary>
	public float BuildingTime
	{
		get
		{
			return this.buildingTime;
		}
		set
		{
			this.buildingTime = value;
		}
	}

	/// <summary>
	/// Server time at which the running upgrade completes: ConstructionStarted plus BuildingTime
	/// seconds. UpdateConstruction and GetConstructionTimeLeft compare it with
	/// NetworkManager.GetServerTime.
	/// </summary>
	public DateTime ConstructionReady
	{
		get
		{
			return this.constructionReady;
		}
		set
		{
			this.constructionReady = value;
		}
	}

	public DateTime ConstructionStarted
	{
		get
		{
			return this.constructionStarted;
		}
		set
		{
			this.constructionStarted = value;
		}
	}

	/// <summary>
	/// The setter only writes the flag. It starts no timers, particles or notifications;
	/// BeginUpgrading and EndUpgrading do that.
	/// </summary>
	public bool Upgrading
	{
		get
		{
			return this.m_bUpgrading;
		}
		set
		{
			this.m_bUpgrading = value;
		}
	}

	/// <summary>
	/// Does nothing while already upgrading, while moving, or when the building is not buildable.
	/// onUpgradeBegin fires before StartUpgrade sets the timers. A building at level 0 starts
	/// construction without extra prefabs; a higher level also instantiates levelPrefabsString[0]
	/// under it. A free upgrade token for this type is consumed after the upgrade starts.
	/// </summary>
	public void BeginUpgrading()
	{
		if (this.m_bUpgrading)
		{
			return;
		}
		if (this.Moving || !this.buildable)
		{
			return;
		}
		if (this.onUpgradeBegin != null)
		{
			this.onUpgradeBegin(this);
		}
		if (this.Level <= 0)
		{
			this.StartUpgrade(false);
		}
		else
		{
			this.StartUpgrade(true);
		}
		this.m_bUpgrading = true;
		// Paired with the -1 in EndUpgrading. EndUpgrading subtracts unconditionally, so every
		// BeginUpgrading must be matched by exactly one EndUpgrading, through LevelUp or
		// CancelUpgrading.
		BuildingManager.Instance.UpdateCarpenterAsleep(1);
		if (OffersManager.Instance.HasBuildingUpgradeToken(this.buildingType))
		{
			OffersManager.Instance.RemoveFreeBuildingUpgradeToken(this.buildingType);
		}
	}

	/// <summary>
	/// Runs in a fixed order: the construction particle is destroyed, then onUpgradeFinished fires,
	/// then the scheduled notification is cancelled, then the upgrade and construct flags are
	/// cleared. For non-enemy buildings, onUpgradeFinished includes OnBuildingFinishUpgrading.
	/// CancelUpgradeNotification reads data.Id, so Data must be set.
	/// </summary>
	public void EndUpgrading()
	{
		if (this.constructionParticle)
		{
			GameObject.Destroy(this.constructionParticle);
		}
		if (this.onUpgradeFinished != null)
		{
			this.onUpgradeFinished(this);
		}
		this.CancelUpgradeNotification();
		this.m_bUpgrading = false;
		if (this.m_bConstructing)
		{
			this.m_bConstructing = false;
		}
		BuildingManager.Instance.UpdateCarpenterAsleep(-1);
	}

	/// <summary>
	/// The setter discards its value. SetMerged is the only way to set the flag.
	/// </summary>
	public bool merged
	{
		get
		{
			return this.m_bMerged;
		}
		set
		{
		}
	}

	/// <summary>
	/// Stores the merger so that OnDestroy can ask it to remove this building's mesh.
	/// </summary>
	public virtual void SetMerged(MeshMerger merger = null)
	{
		this.m_bMerged = true;
		this.meshMerger = merger;
	}

	/// <summary>
	/// NONE while idle, MOVE while picked up but not dragged, and MOVE_ACTIVE during a drag. The
	/// Moving setter, StartMove, Held and UpdateMoving switch between these modes.
	/// </summary>
	public eBuildingMoveMode MoveMode
	{
		get
		{
			return this.moveMode;
		}
		set
		{
			this.moveMode = value;
		}
	}

	/// <summary>
	/// Loot pool for raids. CalculateDropAmount drains RaidableGold and RaidableRum in proportion
	/// to the damage taken.
	/// </summary>
	public int RaidableGold
	{
		get
		{
			return this.raidableGold;
		}
		set
		{
			this.raidableGold = value;
		}
	}

	public int RaidableRum
	{
		get
		{
			return this.raidableRum;
		}
		set
		{
			this.raidableRum = value;
		}
	}

	/// <summary>
	/// Acts only on a real change of value. Entering move mode sets MOVE, turns on every range
	/// indicator in friend-visit levels, and attaches and initializes a BuildingMoved component.
	/// Leaving reverses all three.
	/// </summary>
	public bool Moving
	{
		get
		{
			return this.m_bMoving;
		}
		set
		{
			if (this.m_bMoving != value)
			{
				this.m_bMoving = value;
				if (this.m_bMoving)
				{
					this.MoveMode = eBuildingMoveMode.MOVE;
					if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_VISIT)
					{
						this.SetRangeIndicatorActive(true);
					}
					if (this.cachedGameObject != null)
					{
						BuildingMoved buildingMoved = this.cachedGameObject.GetComponent<BuildingMoved>();
						if (buildingMoved == null)
						{
							buildingMoved = this.cachedGameObject.AddComponent<BuildingMoved>();
						}
						if (buildingMoved)
						{
							buildingMoved.building = this;
							buildingMoved.Init();
						}
					}
				}
				else
				{
					this.MoveMode = eBuildingMoveMode.NONE;
					if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_VISIT)
					{
						this.SetRangeIndicatorActive(false);
					}
					if (this.cachedGameObject != null)
					{
						BuildingMoved component = this.cachedGameObject.GetComponent<BuildingMoved>();
						if (component != null)
						{
							UnityEngine.Object.Destroy(component);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Caches the collider before registering. CreateConstructionVisualizerPlane reads its bounds,
	/// so the building's collider must exist at Awake. Enemy buildings get no touch or upgrade
	/// handlers. Every building subscribes to the visit-to-attack switch, and UnregisterEvents
	/// removes that subscription. A TutorialElement is added on every Awake.
	/// </summary>
	protected virtual void Awake()
	{
		this.cachedCollider = base.GetComponent<Collider>();
		Building.AddInstance(this);
		if (!this.enemyBuilding)
		{
			this.RegisterEvents();
		}
		// This is a static event. It is unsubscribed in UnregisterEvents, which OnGoToAttack and
		// OnDestroy both call, so each building handles the switch at most once.
		GameManager.onChangedFromVisitToAttack += new Action(this.OnGoToAttack);
		this.SetupRangeIndicator();
		this.CreateConstructionVisualizerPlane();
		if (this.cachedGameObject != null)
		{
			TutorialElement tutorialElement = this.cachedGameObject.AddComponent<TutorialElement>();
			if (tutorialElement != null)
			{
				tutorialElement.descriptor = new TutorialElementDescriptor(eHLElement.BUILDING, this.buildingType, eHighlightBehaviour.ONLY_IF_NO_WINDOW_VISIBLE);
			}
		}
	}

	/// <summary>
	/// Converts the building for an attack: defenders are respawned, the enemy flag is set, the
	/// health bar is tinted red, the component is re-enabled, and every handler is dropped. After
	/// this, Press ignores input and Update skips MiscUpdate.
	/// </summary>
	private void OnGoToAttack()
	{
		this.RemoveDefenders();
		this.SpawnDefenders();
		this.SetEnemy();
		this.SetHealthBarColor(Color.red);
		base.enabled = true;
		this.UnregisterEvents();
	}

	/// <summary>
	/// Silently does nothing when no health bar exists yet or it lacks a BarBackground child. A bar
	/// created later by FadeInHealthbar is red anyway.
	/// </summary>
	private void SetHealthBarColor(Color color)
	{
		if (!this.healthBar)
		{
			return;
		}
		Transform transform = this.healthBar.transform.FindChild("BarBackground");
		if (!transform)
		{
			return;
		}
		UISprite component = transform.GetComponent<UISprite>();
		if (component != null)
		{
			component.color = color;
		}
	}

	/// <summary>
	/// Only runs in FRIEND_VISIT and FRIEND_STRONGHOLD levels, only when a level-1 data row exists,
	/// only when no indicator exists yet, and only when the range is not approximately zero.
	/// GameManager.Instance.CurrentLevel must be set whenever BuildingManager exists. The indicator
	/// starts at scale zero and appears only through ExpandRangeIndicator.
	/// </summary>
	private void SetupRangeIndicator()
	{
		if (BuildingManager.Instance == null || (GameManager.Instance.CurrentLevel.LevelType != LevelType.FRIEND_VISIT && GameManager.Instance.CurrentLevel.LevelType != LevelType.FRIEND_STRONGHOLD))
		{
			return;
		}
		BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.buildingType, 1);
		if (this.baseRange == null && buildingLevelDataFor != null)
		{
			if (Mathf.Approximately(this.GetRange(), 0f))
			{
				return;
			}
			UnityEngine.Object @object = Resources.Load("Selectable/RangeIndicator_01");
			if (@object)
			{
				this.baseRange = (UnityEngine.Object.Instantiate(@object) as GameObject);
			}
			if (!this.baseRange)
			{
				return;
			}
			Renderer componentInChildren = this.baseRange.GetComponentInChildren<SkinnedMeshRenderer>();
			this.baseRange.name = "Range Indicator";
			if (this.baseRange.GetComponent<Animation>())
			{
				this.baseRange.GetComponent<Animation>().enabled = false;
			}
			// These writes change the loaded material asset itself. Every indicator therefore
			// shares the same render queue and tint; queue 3400 lies in the queue range that Unity
			// renders after opaque geometry.
			componentInChildren.sharedMaterial = (Resources.Load("Materials/RangeMat", typeof(Material)) as Material);
			componentInChildren.sharedMaterial.renderQueue = 3400;
			componentInChildren.sharedMaterial.SetColor("_TintColor", new Color(1f, 0.4627451f, 0.05098039f));
			// Placed on the center anchor when there is one, otherwise on the building's pivot.
			this.baseRange.transform.parent = this.cachedTransform;
			this.baseRange.transform.localPosition = ((!this.centerAnchor) ? Vector3.zero : this.centerAnchor.localPosition);
			// From here on, baseRange refers to the Sphere_01 child rather than the instantiated
			// root. ExpandRangeIndicator, ContractRangeIndicator, LevelUp and OnDestroy all act on
			// that child.
			this.baseRange = this.baseRange.transform.FindChild("Sphere_01").gameObject;
			this.baseRange.transform.localScale = Vector3.zero;
			this.baseRange.transform.rotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Builds the plane once per building; LevelUp destroys it and calls this again. The prefab and
	/// the material are loaded into static fields the first time and then reused by every building.
	/// The plane ends up centred on the collider's XZ center, at the building's height, scaled to
	/// the collider footprint and lying flat.
	/// </summary>
	private void CreateConstructionVisualizerPlane()
	{
		if (this.ConstructionVisualizerPlane == null)
		{
			if (Building.tiledPlane == null)
			{
				Building.tiledPlane = Resources.Load("Selectable/RangeIndicator_01");
			}
			this.ConstructionVisualizerPlane = (UnityEngine.Object.Instantiate(Building.tiledPlane) as GameObject);
			SkinnedMeshRenderer componentInChildren = this.ConstructionVisualizerPlane.GetComponentInChildren<SkinnedMeshRenderer>();
			this.ConstructionVisualizerPlane.name = "ConstructVisPlane";
			if (Building.SharedConstructionVisualizerMat == null)
			{
				Building.SharedConstructionVisualizerMat = new Material(Shader.Find("PIRATH3/Building_Construction_ghost"));
				Building.SharedConstructionVisualizerMat.name = "ShaderMat";
			}
			// A blank placeholder of the plane (missing art) has no renderer to take the material.
			if (componentInChildren != null) componentInChildren.sharedMaterial = Building.SharedConstructionVisualizerMat;
			this.ConstructionVisualizerPlane.transform.parent = base.transform;
			this.ConstructionVisualizerPlane.transform.localPosition = Vector3.zero;
			// Together with the next line, this gives the plane the collider center's x and z and
			// the building's own y.
			this.ConstructionVisualizerPlane.transform.position = new Vector3(this.cachedCollider.bounds.center.x, 0f, this.cachedCollider.bounds.center.z);
			this.ConstructionVisualizerPlane.transform.position = new Vector3(this.ConstructionVisualizerPlane.transform.position.x, base.transform.position.y, this.ConstructionVisualizerPlane.transform.position.z);
			// Extents are doubled to full widths and divided by the parent's scale. The plane is
			// rotated 90 degrees about X below, so its local Y runs along world Z. Example:
			// extents x 2 and z 3 on an unscaled building give a scale of (4, 6, 2).
			this.ConstructionVisualizerPlane.transform.localScale = new Vector3(this.cachedCollider.bounds.extents.x / base.transform.localScale.x, this.cachedCollider.bounds.extents.z / base.transform.localScale.y, 1f) * 2f;
			this.ConstructionVisualizerPlane.transform.eulerAngles = new Vector3(90f, 0f, 0f);
			// Resets the global placement tint to fully transparent. _AttachAnchors sets it to red
			// or blue while a building is being positioned.
			Shader.SetGlobalColor("_ColorTarget", new Color(0f, 0f, 0f, 0f));
		}
	}

	/// <summary>
	/// Scales the sphere to a diameter of twice the range; for example, range 7 gives scale 14 on
	/// every axis.
	/// </summary>
	public void ExpandRangeIndicator()
	{
		if (this.baseRange)
		{
			this.baseRange.transform.localScale = Vector3.one * this.GetRange() * 2f;
		}
	}

	public void ContractRangeIndicator()
	{
		if (this.baseRange)
		{
			this.baseRange.transform.localScale = Vector3.zero;
		}
	}

	/// <summary>
	/// Level is clamped to at least 1, so an unbuilt level-0 building shows its level-1 range. A
	/// missing data row yields 1.
	/// </summary>
	public virtual float GetRange()
	{
		int num = Mathf.Max(this.Level, 1);
		BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.buildingType, num);
		if (buildingLevelDataFor == null)
		{
			return 1f;
		}
		return buildingLevelDataFor.range;
	}

	/// <summary>
	/// Started once in Start and stopped by Unity when the object is disabled or destroyed. Every
	/// 10 to 30 seconds it plays Random_Event01 and queues the idle clip after it. Models with
	/// neither Idle nor Take 001 never get the event, and clearing bPlayRandomAnimations suppresses
	/// it.
	/// </summary>
	protected IEnumerator RandomAnimationEvent()
	{
		while (true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(10f, 30f));
			if (this.anim != null)
			{
				if (this.anim.GetClip("Idle") || this.anim.GetClip("Take 001"))
				{
					if (this.bPlayRandomAnimations)
					{
						this.PlayAnimation("Random_Event01", false);
						if (this.anim.GetClip("Idle") != null)
						{
							this.anim.CrossFadeQueued("Idle", 0.1f);
						}
						else if (this.anim.GetClip("Take 001") != null)
						{
							this.anim.CrossFadeQueued("Take 001", 0.1f);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs the base cleanup first, then resets the global placement colours in case the building
	/// dies mid-placement. It refreshes storage totals, tears down every bar and indicator it owns,
	/// and finally unregisters. RemoveInstance still needs Placed, buildingStarted and Data intact,
	/// which is why it comes after the visual cleanup and before the handlers are dropped.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();
		Shader.SetGlobalColor("_ColorTarget", new Color(0f, 0f, 0f, 0f));
		Shader.SetGlobalColor("_ColorValid", new Color(0.75f, 0f, 0f, 0f));
		if (BuildingManager.Instance)
		{
			BuildingManager.Instance.InvalidateStorages();
		}
		RootScript componentInChildren = base.GetComponentInChildren<RootScript>();
		if (componentInChildren != null && componentInChildren.gameObject)
		{
			// Moves the RootScript child far outside the level rather than destroying it. Takehit
			// uses the same step.
			componentInChildren.gameObject.transform.position = Vector3.one * -10000f;
		}
		if (this.meshMerger != null)
		{
			this.meshMerger.RemoveMesh(this.cachedGameObject);
		}
		if (this.healthBar != null)
		{
			UnityEngine.Object.Destroy(this.healthBar.gameObject);
			this.healthBar = null;
		}
		if (this.constructionBarParent != null && this.constructionBarParent.cachedGameObject != null)
		{
			UnityEngine.Object.Destroy(this.constructionBarParent.cachedGameObject);
		}
		if (this.trainingBar != null)
		{
			this.trainingBar.Destroy();
		}
		this.trainingBar = null;
		if (this.questActionBar != null)
		{
			this.questActionBar.Destroy();
		}
		this.questActionBar = null;
		if (this.leaderHealingBar != null)
		{
			this.leaderHealingBar.Destroy();
		}
		this.leaderHealingBar = null;
		if (this.consumableActionBar != null)
		{
			this.consumableActionBar.Destroy();
		}
		this.consumableActionBar = null;
		if (this.baseRange != null)
		{
			UnityEngine.Object.Destroy(this.baseRange);
		}
		if (this.FreeUpgradeIndicator != null)
		{
			UnityEngine.Object.Destroy(this.FreeUpgradeIndicator);
		}
		Building.RemoveInstance(this);
		this.UnregisterEvents();
	}

	/// <summary>
	/// Awake calls this only for non-enemy buildings. A second call would subscribe each handler
	/// twice.
	/// </summary>
	protected void RegisterEvents()
	{
		this.onPress += new Action<TouchableObject>(this.Press);
		this.onRelease += new Action<TouchableObject>(this.Release);
		this.onHeld += new Action<TouchableObject>(this.Held);
		this.onUpgradeFinished += new Action<Building>(this.OnBuildingFinishUpgrading);
	}

	/// <summary>
	/// Removing a handler that is not subscribed is a no-op for C# delegates. A fresh delegate
	/// instance works for removal because delegates compare by target and method.
	/// </summary>
	protected void UnregisterEvents()
	{
		this.onPress -= new Action<TouchableObject>(this.Press);
		this.onRelease -= new Action<TouchableObject>(this.Release);
		this.onHeld -= new Action<TouchableObject>(this.Held);
		this.onUpgradeFinished -= new Action<Building>(this.OnBuildingFinishUpgrading);
		GameManager.onChangedFromVisitToAttack -= new Action(this.OnGoToAttack);
	}

	/// <summary>
	/// SetEnemy, SetEvil and SetFriend only set flags; SetEvil also sets the enemy flag. The flags
	/// take effect in Update, Press, Release, Held and UpdateData.
	/// </summary>
	public void SetEnemy()
	{
		this.enemyBuilding = true;
	}

	public void SetEvil()
	{
		this.SetEnemy();
		this.evilCampBuilding = true;
	}

	public void SetFriend()
	{
		this.friendBuilding = true;
	}

	public HealthBar GetHealthBar()
	{
		return this.healthBar;
	}

	/// <summary>
	/// Order matters here. The evil flag is set before SetLevelModel(true) so that the _Evil prefab
	/// variants are the ones loaded. In a colony level, a building without data gets colony data
	/// for the current difficulty, or is destroyed when none exists. Initialized becomes true only
	/// when Start reaches its end.
	/// </summary>
	public override void Start()
	{
		this.position = this.cachedTransform.position;
		base.Start();
		base.StartCoroutine(this.RandomAnimationEvent());
		this.renderers = this.cachedGameObject.GetComponentsInChildren<Renderer>();
		if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.EVIL_PIRATE_CAMP)
		{
			this.SetEvil();
		}
		this.SetLevelModel(true);
		if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.COLONY)
		{
			// Without colony data, Start returns here. The dirt-base lookup, the particles, the
			// nav link and the Initialized flag are all skipped.
			if (RaidManager.Instance == null || RaidManager.Instance.currentColonyData == null)
			{
				return;
			}
			if (this.data == null)
			{
				this.data = BuildingManager.Instance.GetColonyBuildingData(this.buildingType, RaidManager.Instance.currentColonyData.Difficulty);
				if (this.data != null)
				{
					this.enemyBuilding = true;
					this.raidBuilding = true;
					this.maxHitpoints = this.data.HitPoints;
					this.Hitpoints = this.maxHitpoints;
				}
				else
				{
					Debug.LogWarning("ColonyBuilding was not in data, deleting: " + this.buildingType);
					UnityEngine.Object.Destroy(this.cachedGameObject);
					return;
				}
			}
		}
		// Enumerates direct children only. GetComponentInChildren also checks the child itself,
		// and the loop stops at the first child with a BuildingBase beneath it. When none is
		// found, DirtBase holds the last child's null result.
		foreach (Transform transform in this.cachedTransform)
		{
			this.DirtBase = transform.GetComponentInChildren<BuildingBase>();
			if (this.DirtBase != null)
			{
				Collider component = this.DirtBase.GetComponent<Collider>();
				if (component != null)
				{
					UnityEngine.Object.Destroy(component);
				}
				break;
			}
		}
		if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_STRONGHOLD && this.data != null)
		{
			// Level 0 is compared against the level-1 maximum. A stronghold building below its
			// level's maximum hitpoints gets rubble and hidden renderers.
			int num = BuildingManager.Instance.GetBuildingHitPointsMax(this.buildingType, Mathf.Max(1, this.data.Level));
			if (this.Destruction == null && this.hitpoints < num && this.EnableRubble)
			{
				this.SpawnDestruction();
				this.HideMainBuilding();
				Debug.Log(base.name + " hitpoints: " + this.hitpoints + ", maxHitpoints: " + this.maxHitpoints);
			}
		}
		if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType != LevelType.FRIEND_STRONGHOLD)
		{
			// The explosion prefab is loaded once into a static field, and every building without
			// its own DestructionParticle uses it. Stronghold levels skip this step.
			if (Building.DefaultTakeHitParticle == null)
			{
				Building.DefaultTakeHitParticle = (Resources.Load("Particles/M48_Explosion") as GameObject);
			}
			if (this.DestructionParticle == null)
			{
				this.DestructionParticle = Building.DefaultTakeHitParticle;
			}
		}
		// Takehit only spawns a hit particle when Time.time is past this value. Starting from the
		// current time lets the first hit on any later frame show one.
		this.lastParticleTime = Time.time;
		BuildingManager.Instance.InvalidateStorages();
		BuildingManager.Instance.InvalidateUsedDefensivePoints();
		this.FindNavMeshLink();
		this.Initialized = true;
	}

	/// <summary>
	/// Feeds the pathfinding cost of the building's OffMeshLink. During a retreat, the cost is
	/// 99999, which steers paths away. Otherwise the cost falls with health, to a minimum of 1.5:
	/// 2000 hitpoints give 4, and 500 give 1.0, raised to 1.5. Takehit refreshes it on every hit.
	/// </summary>
	public void UpdateCostOverride()
	{
		if (this.link)
		{
			if (SquadManager.Instance.RetreatOrderGiven)
			{
				this.link.costOverride = 99999f;
			}
			else
			{
				this.link.costOverride = Mathf.Max(1.5f, this.Hitpoints * 0.002f);
			}
		}
	}

	/// <summary>
	/// Called from Start and from every MoveTo. Both link ends are dropped to the ground within 10
	/// units and snapped to the TownwallNavMesh area within 0.5. If either end fails, the link is
	/// deactivated; otherwise it keeps following its transforms.
	/// </summary>
	private void FindNavMeshLink()
	{
		this.link = base.GetComponent<OffMeshLink>();
		if (this.link)
		{
			this.UpdateCostOverride();
			int mask = 1 << NavMesh.GetAreaFromName("TownwallNavMesh");
			bool flag = false;
			bool flag2 = false;
			if (this.link.startTransform)
			{
				Vector3 position = this.link.startTransform.position;
				if (ToolKit.DropToGround(ref position, 10f))
				{
					NavMeshHit navMeshHit;
					if (NavMesh.SamplePosition(position, out navMeshHit, 0.5f, mask))
					{
						this.link.startTransform.position = navMeshHit.position;
						flag = true;
					}
				}
			}
			if (this.link.endTransform)
			{
				Vector3 position2 = this.link.endTransform.position;
				if (ToolKit.DropToGround(ref position2, 10f))
				{
					NavMeshHit navMeshHit2;
					if (NavMesh.SamplePosition(position2, out navMeshHit2, 0.5f, mask))
					{
						this.link.endTransform.position = navMeshHit2.position;
						flag2 = true;
					}
				}
			}
			if (!flag || !flag2)
			{
				Debug.Log("This door/link is somewhat invalid: ", this);
				this.link.activated = false;
				this.link.UpdatePositions();
			}
			else
			{
				this.link.autoUpdatePositions = true;
				this.link.UpdatePositions();
			}
		}
	}

	/// <summary>
	/// Waits frame by frame until some GUI panel is active, then creates the bar once. Takehit
	/// starts this coroutine on every hit, and once the bar exists each run simply ends.
	/// </summary>
	private IEnumerator FadeInHealthbar()
	{
		while (GUIManager.Instance.GetCurrentActivePanel() == null)
		{
			yield return null;
		}
		if (this.healthBar == null)
		{
			this.healthBar = GUIManager.Instance.AddHealthBar(Color.red, 0f, this.maxHitpoints, this.hitpoints);
			this.healthBar.cachedGameObject.name = base.name + "_HealthBar";
		}
	}

	public virtual void BeingRemoved()
	{
	}

	/// <summary>
	/// The handler is on this building's own delegate but still checks the argument. The effect
	/// appears at the building's pivot plus the center anchor's local offset, and is removed after
	/// 3 seconds.
	/// </summary>
	private void OnBuildingFinishUpgrading(Building building)
	{
		if (building != this)
		{
			return;
		}
		if (this.ConstructionFinishedEffect != null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.ConstructionFinishedEffect);
			if (gameObject)
			{
				if (this.centerAnchor)
				{
					gameObject.transform.position = this.cachedTransform.position + this.centerAnchor.transform.localPosition;
				}
				else
				{
					gameObject.transform.position = this.cachedTransform.position;
				}
				gameObject.transform.localScale = Vector3.one;
				UnityEngine.Object.Destroy(gameObject, 3f);
			}
		}
	}

	/// <summary>
	/// Only works while moving. Each call turns the building 90 degrees, and rotationOffset wraps
	/// from 360 back to 0. buildingRotated stops Held from dragging in the same frame; Update
	/// resets it. MoveTo re-snaps the building because the collider's center offset from the pivot
	/// changes with rotation.
	/// </summary>
	public virtual void Rotate()
	{
		if (this.Moving && this.cachedGameObject != null)
		{
			this.requestOpenBuildingWindow = false;
			this.buildingRotated = true;
			this.rotationOffset += 90f;
			if (this.rotationOffset >= 360f)
			{
				this.rotationOffset = 0f;
			}
			this.cachedTransform.Rotate(new Vector3(0f, 90f, 0f));
			this.MoveTo(this.cachedTransform.position, false, true);
		}
	}

	/// <summary>
	/// Keeps the health bar 1.5 units above the anchor in screen space. In friend-visit levels, the
	/// construction bar is updated while upgrading, plus one type-specific bar: the alchemist,
	/// lounge, raid camp and training types each have their own.
	/// </summary>
	protected virtual void LateUpdate()
	{
		if (this.healthBar && this.healthBar.enabled)
		{
			Vector3 b = (!this.centerAnchor) ? this.cachedTransform.position : this.centerAnchor.position;
			Vector3 positionOnScreen = ToolKit.GetPositionOnScreen(b + Vector3.up * 1.5f);
			this.healthBar.cachedTransform.localPosition = new Vector3(positionOnScreen.x, positionOnScreen.y, 0f);
		}
		if (GameManager.Instance && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_VISIT)
		{
			if (this.Upgrading)
			{
				this.UpdateUpgradeBar();
			}
			if (this.buildingType == eBuildingType.MAD_ALCHEMIST)
			{
				this.UpdateConsumableActionBar();
			}
			else if (this.buildingType == eBuildingType.LEADERS_LOUNGE)
			{
				this.UpdateLeaderHealingBar();
			}
			else if (this.buildingType == eBuildingType.RAID_CAMP)
			{
				this.UpdateQuestActionBar();
			}
			else if (this.buildingType == eBuildingType.BASIC_BARRACKS || this.buildingType == eBuildingType.SHOOTING_RANGE || this.buildingType == eBuildingType.BLACKSMITH || this.buildingType == eBuildingType.OUTPOST)
			{
				this.UpdateTrainingBar();
			}
		}
	}

	/// <summary>
	/// Restores the bars that OpenRadialMenu hid, once the radial menu is no longer the current
	/// panel. closedRadialMenu makes this run once per menu opening.
	/// </summary>
	public void ShowBars()
	{
		if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.RADIAL_MENU && this.closedRadialMenu)
		{
			this.SetConstructionBarVisible(true);
			this.SetTrainingBarVisible(true);
			this.SetRaidMissionBarVisible(true);
			this.SetConsumableActionBarVisible(true);
			this.closedRadialMenu = false;
		}
	}

	/// <summary>
	/// Completes an own building's upgrade once server time reaches ConstructionReady. The level is
	/// compared before and after LevelUp because LevelUp leaves it unchanged when the next level's
	/// data row is missing, and in that case no completion events are sent.
	/// </summary>
	public void UpdateConstruction()
	{
		if (!this.enemyBuilding && !this.Moving && this.Upgrading && NetworkManager.GetServerTime() >= this.ConstructionReady)
		{
			if (GameManager.Instance != null && !GameManager.ApplicationIsRestarting)
			{
				int level = this.Level;
				this.LevelUp();
				if (level != this.Level)
				{
					this.SpawnParticleConstructionFinished(level);
				}
			}
			else
			{
				Debug.LogWarning("Skip updating building");
			}
		}
	}

	/// <summary>
	/// While moving, the dirt base is hidden and placement is re-checked every frame. A drag that
	/// ends drops MOVE_ACTIVE back to MOVE. In MOVE, a quick tap (held at most 0.3 seconds) on the
	/// ground moves the building there, provided the tap is not over UI. Wall corners may also land
	/// on FillerFloor.
	/// </summary>
	public void UpdateMoving()
	{
		if (!this.enemyBuilding && this.Moving && this.canMove)
		{
			if (this.DirtBase != null)
			{
				this.DirtBase.gameObject.SetActive(false);
			}
			this._AttachAnchors(false);
			if (this.MoveMode == eBuildingMoveMode.MOVE_ACTIVE)
			{
				if (!TouchManager.Instance || !TouchManager.Instance.IsHeld)
				{
					this.MoveMode = eBuildingMoveMode.MOVE;
				}
			}
			else if (this.MoveMode == eBuildingMoveMode.MOVE && TouchManager.Instance.MousePosOnRelease != Vector3.zero && this.releaseTimer <= 0.3f && GUIManager.Instance != null && GUIManager.Instance.uiCamera != null)
			{
				// First raycasts the UI layer with the touch-enter position; any UI hit cancels
				// the tap. Only then does it raycast the world.
				int mask = 1 << LayerMask.NameToLayer("NGUI");
				Ray ray = GUIManager.Instance.uiCamera.ScreenPointToRay(TouchManager.Instance.MousePosOnEnter);
				RaycastHit raycastHit;
				if (!Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, mask))
				{
					ray = Camera.main.ScreenPointToRay(TouchManager.Instance.MousePosOnEnter);
					if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, this.BuildCollisionLayer))
					{
						this.MoveTo(raycastHit.point, false, true);
					}
					else if (this.buildingType == eBuildingType.WALL_CORNER)
					{
						int mask2 = 1 << LayerMask.NameToLayer("FillerFloor");
						if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, mask2))
						{
							this.MoveTo(raycastHit.point, false, true);
						}
					}
				}
			}
			// Stores this frame's held time, and the next frame compares it with 0.3 seconds. The
			// field starts at 1, so the very first frame cannot count as a tap.
			this.releaseTimer = TouchManager.Instance.HeldTimer;
		}
		else if (!this.enemyBuilding && this.DirtBase && !this.DirtBase.gameObject.activeSelf)
		{
			this.DirtBase.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// When data is missing, the object is deactivated and an error logged, but the rest of this
	/// frame's update still runs. Enemy and friend buildings return before MiscUpdate.
	/// </summary>
	protected virtual void Update()
	{
		this.buildingRotated = false;
		if (!this.HasData)
		{
			base.gameObject.SetActive(false);
			Debug.LogError("Error: Trying to access a Null Building Data.");
		}
		this.ShowBars();
		if (this.Upgrading)
		{
			this.UpdateConstruction();
		}
		if (this.Moving)
		{
			this.UpdateMoving();
		}
		if (this.enemyBuilding || this.friendBuilding)
		{
			return;
		}
		if (this.HasData)
		{
			this.MiscUpdate();
		}
	}

	/// <summary>
	/// Own buildings are healed to maxHitpoints every frame this runs. Hiring buildings with a
	/// training queue release finished units and play their training clip, and an active raid
	/// mission is checked for completion.
	/// </summary>
	public void MiscUpdate()
	{
		if (this.HasData)
		{
			int num = this.data.Level;
			if (num < 1)
			{
				num = 1;
			}
			if (this.hitpoints < this.maxHitpoints)
			{
				this.hitpoints = this.maxHitpoints;
			}
			if (this.CanHireUnits() && this.data.IsTraining())
			{
				this.CheckUnitQueuePool();
				this.PlayAnimation("Training", false);
			}
			if (this.data.ActiveRaidMission != null)
			{
				this.CheckQuestFinish();
			}
		}
	}

	/// <summary>
	/// Queues analytics events for a finished level; no particle is created here. The price is read
	/// for prevLevel, the level before LevelUp. Skull-priced buildings other than the well report
	/// only as decorations or as the carpenter; any other skull building sends nothing. Every other
	/// building sends an upgrade event. The mansion also reports its new level.
	/// </summary>
	private void SpawnParticleConstructionFinished(int prevLevel)
	{
		int priceForLevel = BuildingManager.Instance.GetPriceForLevel(this.buildingType, prevLevel);
		InGameCurrency inGameCurrency = BuildingManager.Instance.TypeToCurrency(this.buildingType);
		eBuildingCategory buildingCategoryFor = BuildingManager.Instance.GetBuildingCategoryFor(this.buildingType);
		if (inGameCurrency == InGameCurrency.SKULLS && this.buildingType != eBuildingType.WELL)
		{
			if (buildingCategoryFor == eBuildingCategory.DECORATION)
			{
				EventManager.Instance.AddEvent(PirateEventCreator.DecorativeItems(this.buildingType.ToString(), priceForLevel));
			}
			else if (this.buildingType == eBuildingType.CARPENTER)
			{
				EventManager.Instance.AddEvent(PirateEventCreator.SkullSpecific(PirateEventCreator.SkullUseTarget.Carpenter, priceForLevel, false, "Carpenter_Level_" + this.Level));
			}
		}
		else
		{
			// The gold field is the price only for gold buildings. The skull field is nonzero only
			// for the well when it is priced in skulls, because that is the only skull case that
			// reaches this branch.
			EventManager.Instance.AddAPIEvent(PirateEventCreator.UpgradeBuilding(buildingCategoryFor, this.buildingType, this.Level, (inGameCurrency != InGameCurrency.GOLD) ? 0 : priceForLevel, false, (inGameCurrency != InGameCurrency.SKULLS) ? 0 : priceForLevel, GameManager.Instance.Experience));
		}
		if (this.buildingType == eBuildingType.MANSION)
		{
			EventManager.Instance.AddAPIEvent(PirateEventCreator.ReachedLevel(PirateEventCreator.LevelUpType.MansionLevel, this.Level, 0, 0, 0));
		}
	}

	/// <summary>
	/// Creates the construction bar lazily in friend-visit levels, hidden while the radial menu is
	/// open. Progress is 1 minus remaining over BuildingTime, capped at 1; for example, 150 seconds
	/// left of 600 gives 0.75. The text is rebuilt only when the shown unit ticks over, or on the
	/// bar's first frame.
	/// </summary>
	private void UpdateUpgradeBar()
	{
		if (!this.Upgrading)
		{
			return;
		}
		bool flag = false;
		if (!this.constructionBarParent && !this.constructionBar && GUIManager.Instance != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_VISIT && !this.constructionBarParent)
		{
			this.constructionBarParent = GUIManager.Instance.AddConstructionBar();
			if (this.constructionBarParent != null && this.constructionBarParent.cachedGameObject != null)
			{
				this.constructionBar = this.constructionBarParent.cachedGameObject.GetComponent<ConstructionBar>();
				if (this.constructionBar != null)
				{
					this.constructionBar.Reset();
				}
				else
				{
					UnityEngine.Object.Destroy(this.constructionBarParent.cachedGameObject);
				}
				ConstructionBarFinish componentInChildren = this.constructionBarParent.cachedGameObject.GetComponentInChildren<ConstructionBarFinish>();
				if (componentInChildren)
				{
					componentInChildren.Building = this;
				}
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU)
				{
					this.SetConstructionBarVisible(false);
				}
				flag = true;
			}
		}
		if (this.constructionBarParent != null && this.constructionBar != null)
		{
			Vector3 b = (!this.centerAnchor) ? this.cachedTransform.position : this.centerAnchor.position;
			Vector3 positionOnScreen = ToolKit.GetPositionOnScreen(b);
			this.constructionBarParent.cachedTransform.localPosition = new Vector3(positionOnScreen.x, positionOnScreen.y, 0f);
			TimeSpan constructionTimeLeft = this.GetConstructionTimeLeft();
			float num = (float)constructionTimeLeft.TotalSeconds;
			num = Mathf.Max(num, 0f);
			float num2 = 1f - num / this.buildingTime;
			if (num2 > 1f)
			{
				num2 = 1f;
			}
			double num3 = 0.0;
			// The unit depends on the time left: hours when a day or more remains, minutes when 10
			// minutes or more remain, otherwise seconds. Example: text last set at 25 h 30 m and
			// now 25 h 10 m gives floor 25 minus 25, so 0 and no refresh; at 24 h 59 m the
			// difference is 1 and the text refreshes.
			if (constructionTimeLeft.TotalDays >= 1.0)
			{
				num3 = Math.Floor(this.lastUpgradeTimerTextUpdate.TotalHours) - Math.Floor(constructionTimeLeft.TotalHours);
			}
			else if (constructionTimeLeft.TotalMinutes >= 10.0)
			{
				num3 = Math.Floor(this.lastUpgradeTimerTextUpdate.TotalMinutes) - Math.Floor(constructionTimeLeft.TotalMinutes);
			}
			else
			{
				num3 = Math.Floor(this.lastUpgradeTimerTextUpdate.TotalSeconds) - Math.Floor(constructionTimeLeft.TotalSeconds);
			}
			if (flag || num3 >= 1.0)
			{
				string timerText = ToolKit.GetTimeAsString(constructionTimeLeft);
				this.constructionBar.UpdateBar(num2, ref timerText);
				this.lastUpgradeTimerTextUpdate = constructionTimeLeft;
			}
			else
			{
				this.constructionBar.UpdateBar(num2);
			}
		}
	}

	/// <summary>
	/// Event buildings never show the icon. Otherwise it shows only when the next level is allowed
	/// and affordable: gold buildings check total gold, and any other currency checks skulls. A
	/// free carpenter must also be available, except for the carpenter itself. The building must
	/// not be upgrading, must not be at level 0, and no main tutorial may be pending. It is never
	/// shown for walls or while the radial menu is open.
	/// </summary>
	public virtual void ShowUpgradeIndicator()
	{
		if (this.buildingClass == eBuildingClass.EVENT)
		{
			return;
		}
		bool flag = false;
		if (BuildingManager.Instance.CanBuild(this.buildingType, this.Level + 1))
		{
			int priceForLevel = BuildingManager.Instance.GetPriceForLevel(this.buildingType, this.Level + 1);
			if (BuildingManager.Instance.TypeToCurrency(this.buildingType) == InGameCurrency.GOLD)
			{
				if (GameManager.Instance.GetTotalGold() >= priceForLevel)
				{
					flag = true;
				}
			}
			else if (GameManager.Instance.Skulls >= priceForLevel)
			{
				flag = true;
			}
		}
		if (this.buildingType != eBuildingType.CARPENTER && BuildingManager.Instance.GetAvailableCarpenters() <= 0)
		{
			flag = false;
		}
		if (this.Upgrading || this.Level == 0)
		{
			flag = false;
		}
		if (TutorialsManager.Instance != null && TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
		{
			flag = false;
		}
		if (flag && GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.RADIAL_MENU && this.buildingType != eBuildingType.WALL)
		{
			// A single particle handler, kept in a static field, serves every building. It is
			// created at the first building that needs it, and each building only adds or removes
			// its own anchor transform.
			if (!Building.UpgradeIconHandler)
			{
				UnityEngine.Object @object = Resources.Load("Particles/P_UpgradeIcon_01");
				if (@object)
				{
					GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(@object, this.position, Quaternion.identity);
					Building.UpgradeIconHandler = gameObject.AddComponent<UpgradeIconHandler>();
					Building.UpgradeIconHandler.m_UpgradeIconParticle = gameObject.GetComponent<ParticleSystem>();
				}
			}
			if (this.m_UpgradeIconPositionTR == null)
			{
				GameObject gameObject2 = new GameObject("Upgrade Icon Pos");
				this.m_UpgradeIconPositionTR = gameObject2.transform;
				this.m_UpgradeIconPositionTR.parent = this.cachedTransform;
				this.m_UpgradeIconPositionTR = gameObject2.transform;
				if (this.cachedCollider)
				{
					this.m_UpgradeIconPositionTR.position = this.cachedCollider.bounds.center;
				}
				// Raises the anchor above the collider center by 0.5, plus the collider height,
				// plus m_UpgradeIconOffset. Example: center y 1, height 3 and offset 0.2 put it at
				// y 4.7.
				this.m_UpgradeIconPositionTR.position = this.m_UpgradeIconPositionTR.position + Vector3.up * (0.5f + this.cachedCollider.bounds.size.y) + Vector3.up * this.m_UpgradeIconOffset;
			}
			Building.UpgradeIconHandler.AddPosition(this.m_UpgradeIconPositionTR);
		}
		else if (Building.UpgradeIconHandler)
		{
			Building.UpgradeIconHandler.RemovePosition(this.m_UpgradeIconPositionTR);
		}
	}

	/// <summary>
	/// Works only in friend-visit levels. While a raid mission is active, the bar shows 1 minus
	/// left over total, clamped to the range 0 to 1; 900 seconds left of 3600 gives 0.75. The text
	/// refresh follows the same hours, minutes or seconds rule as the construction bar. The bar is
	/// destroyed when the mission ends.
	/// </summary>
	private void UpdateQuestActionBar()
	{
		if (GUIManager.Instance == null)
		{
			return;
		}
		if (GUIManager.Instance.GetCurrentLevelType() != LevelType.FRIEND_VISIT)
		{
			return;
		}
		if (this.data != null && this.data.ActiveRaidMission != null)
		{
			bool flag = false;
			if (this.questActionBar == null)
			{
				this.questActionBar = new RaidMissionBar(this);
				flag = true;
			}
			if (this.questActionBar != null)
			{
				TimeSpan raidTimeLeft = this.data.GetRaidTimeLeft();
				float num = (float)raidTimeLeft.TotalSeconds;
				TimeSpan raidTimeTotal = this.data.GetRaidTimeTotal(this.data.ActiveRaidMission.data.Duration);
				float num2 = (float)raidTimeTotal.TotalSeconds;
				float value = 1f - Mathf.Max(num, 0f) / num2;
				float value2 = Mathf.Clamp01(value);
				double num3 = 0.0;
				if (raidTimeLeft.TotalDays >= 1.0)
				{
					num3 = Math.Floor(this.lastQuestActionBarTimerTextUpdate.TotalHours) - Math.Floor(raidTimeLeft.TotalHours);
				}
				else if (raidTimeLeft.TotalMinutes >= 10.0)
				{
					num3 = Math.Floor(this.lastQuestActionBarTimerTextUpdate.TotalMinutes) - Math.Floor(raidTimeLeft.TotalMinutes);
				}
				else
				{
					num3 = Math.Floor(this.lastQuestActionBarTimerTextUpdate.TotalSeconds) - Math.Floor(raidTimeLeft.TotalSeconds);
				}
				if (flag || num3 >= 1.0)
				{
					string timerText = ToolKit.GetTimeAsString(raidTimeLeft);
					this.questActionBar.UpdateBar(value2, ref timerText);
					this.lastQuestActionBarTimerTextUpdate = raidTimeLeft;
				}
				else
				{
					this.questActionBar.UpdateBar(value2);
				}
			}
		}
		else if (this.questActionBar != null)
		{
			this.questActionBar.Destroy();
			this.questActionBar = null;
		}
	}

	/// <summary>
	/// Shows the alchemist bar while any consumable is brewing or upgrading, hidden while the
	/// radial menu is open. An upgrade takes precedence and is measured in minutes. Brewing is
	/// measured in seconds, and the bar is full when the total brew time is zero. The text is
	/// rebuilt every frame here.
	/// </summary>
	private void UpdateConsumableActionBar()
	{
		if (GUIManager.Instance == null)
		{
			return;
		}
		if (GUIManager.Instance.GetCurrentLevelType() != LevelType.FRIEND_VISIT)
		{
			return;
		}
		if (this.buildingType == eBuildingType.MAD_ALCHEMIST)
		{
			if (UnitManager.Instance.IsAnyConsumableBeingBrewed() || UnitManager.Instance.IsAnyConsumableBeingUpgraded())
			{
				if (this.consumableActionBar == null)
				{
					this.consumableActionBar = new ConsumableActionBar(this);
					if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU)
					{
						this.SetConsumableActionBarVisible(false);
					}
				}
				if (this.consumableActionBar != null)
				{
					if (UnitManager.Instance.IsAnyConsumableBeingUpgraded())
					{
						float upgradeTimeInMinsToNextLevel = UnitManager.Instance.GetUpgradeTimeInMinsToNextLevel(UnitManager.Instance.CurrentConsumableType);
						TimeSpan consumableUpgradeTimeLeft = UnitManager.Instance.GetConsumableUpgradeTimeLeft();
						float num = (float)consumableUpgradeTimeLeft.TotalMinutes;
						float value = 1f - Mathf.Max(num, 0f) / upgradeTimeInMinsToNextLevel;
						float value2 = Mathf.Clamp01(value);
						string timerText = ToolKit.GetTimeAsString(consumableUpgradeTimeLeft);
						this.consumableActionBar.UpdateBar(value2, ref timerText);
					}
					else if (UnitManager.Instance.IsAnyConsumableBeingBrewed())
					{
						TimeSpan brewQueueTimeLeft = UnitManager.Instance.GetBrewQueueTimeLeft();
						float totalBrewInSeconds = UnitManager.Instance.TotalBrewInSeconds;
						float num2 = (float)brewQueueTimeLeft.TotalSeconds;
						float value3 = 1f;
						if (totalBrewInSeconds > 0f)
						{
							value3 = 1f - Mathf.Max(num2, 0f) / totalBrewInSeconds;
						}
						float value4 = Mathf.Clamp01(value3);
						string timerText2 = ToolKit.GetTimeAsString(brewQueueTimeLeft);
						this.consumableActionBar.UpdateBar(value4, ref timerText2);
					}
				}
				// Keeps the bar while work is in progress. Every other case falls through and
				// destroys it.
				return;
			}
		}
		if (this.consumableActionBar != null)
		{
			this.consumableActionBar.Destroy();
			this.consumableActionBar = null;
		}
	}

	/// <summary>
	/// Shown only at the leaders lounge while a leader is set and the visited level's player is not
	/// a friend. Respawn progress is measured against a fixed 600 seconds; for example, 150 seconds
	/// left gives 0.75.
	/// </summary>
	private void UpdateLeaderHealingBar()
	{
		if (GUIManager.Instance == null)
		{
			return;
		}
		if (GUIManager.Instance.GetCurrentLevelType() != LevelType.FRIEND_VISIT)
		{
			return;
		}
		if (this.buildingType == eBuildingType.LEADERS_LOUNGE && LeaderManager.Instance.Leader != UnitTypes.NONE && !GameManager.Instance.IsFriend(GameManager.Instance.CurrentLevel.PlayerId))
		{
			bool flag = false;
			if (this.leaderHealingBar == null)
			{
				this.leaderHealingBar = new LeaderHealingBar(this);
				flag = true;
			}
			if (this.leaderHealingBar != null)
			{
				TimeSpan timeSpan = LeaderManager.Instance.LeaderTimespanToRespawn();
				float num = (float)timeSpan.TotalSeconds;
				num = Mathf.Max(num, 0f);
				float value = 1f - num / 600f;
				float value2 = Mathf.Clamp01(value);
				double num2 = 0.0;
				if (timeSpan.TotalDays >= 1.0)
				{
					num2 = Math.Floor(this.lastLeaderHealingTimerTextUpdate.TotalHours) - Math.Floor(timeSpan.TotalHours);
				}
				else if (timeSpan.TotalMinutes >= 10.0)
				{
					num2 = Math.Floor(this.lastLeaderHealingTimerTextUpdate.TotalMinutes) - Math.Floor(timeSpan.TotalMinutes);
				}
				else
				{
					num2 = Math.Floor(this.lastLeaderHealingTimerTextUpdate.TotalSeconds) - Math.Floor(timeSpan.TotalSeconds);
				}
				if (flag || num2 >= 1.0)
				{
					string timerText = ToolKit.GetTimeAsString(timeSpan);
					this.leaderHealingBar.UpdateBar(value2, ref timerText);
					this.lastLeaderHealingTimerTextUpdate = timeSpan;
				}
				else
				{
					this.leaderHealingBar.UpdateBar(value2);
				}
			}
		}
		else if (this.leaderHealingBar != null)
		{
			this.leaderHealingBar.Destroy();
			this.leaderHealingBar = null;
		}
	}

	/// <summary>
	/// Pays out a raid mission once server time passes its end. Gold is always added. Skulls are
	/// rolled: when Random.value is at or below Skullchance, a count from Skullmin to Skullmax
	/// inclusive is added. The upper bound gets +1 because the integer Random.Range excludes its
	/// maximum. The mission is then cleared and saved.
	/// </summary>
	private void CheckQuestFinish()
	{
		if (this.data.ActiveRaidMission == null)
		{
			return;
		}
		if (NetworkManager.Instance == null)
		{
			return;
		}
		if (NetworkManager.Instance.IsTime1GTTime2(NetworkManager.GetServerTime(), this.data.ActiveRaidMission.missionEndTime))
		{
			MissionManager.RaidCampMission data = this.data.ActiveRaidMission.data;
			if (data != null)
			{
				GameManager.Instance.AddGold(data.Gold, false);
				int num = 0;
				if (UnityEngine.Random.value <= data.Skullchance)
				{
					num = UnityEngine.Random.Range(data.Skullmin, data.Skullmax + 1);
					GameManager instance = GameManager.Instance;
					instance.Skulls += num;
				}
				PirateEventCreator.WorkOrderCompleted(data.Name, data.Price, data.Gold, num);
			}
			this.data.ActiveRaidMission = null;
			this.UpdateData(true, false);
		}
	}

	/// <summary>
	/// Shows the training bar while a hiring building has queued units, or while the blacksmith has
	/// a consumable being upgraded. It starts hidden while the radial menu is open and is destroyed
	/// once neither condition holds.
	/// </summary>
	private void UpdateTrainingBar()
	{
		if (this.data == null)
		{
			return;
		}
		if ((this.CanHireUnits() && this.data.GetUnitQueueCount() > 0) || (this.buildingType == eBuildingType.BLACKSMITH && UnitManager.Instance != null && UnitManager.Instance.IsAConsumableBeingUpgraded))
		{
			if (this.trainingBar == null)
			{
				this.trainingBar = new TrainingBar(this);
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU)
				{
					this.SetTrainingBarVisible(false);
				}
			}
			if (this.trainingBar != null)
			{
				this.trainingBar.Update();
			}
		}
		else if (this.trainingBar != null)
		{
			this.trainingBar.Destroy();
			this.trainingBar = null;
		}
	}

	/// <summary>
	/// True once the building is built or upgrading. Otherwise it compares total gold against the
	/// level-1 price.
	/// </summary>
	public bool CanBuild()
	{
		return this.Level != 0 || this.Upgrading || GameManager.Instance.GetTotalGold() >= BuildingManager.Instance.GetPriceForLevel(this.buildingType, 1);
	}

	/// <summary>
	/// Only handles the building that BuildingManager holds as moved. On a valid spot, the first
	/// placement charges the level-1 price in the building's currency, and a shortfall shows a
	/// dialog and returns with nothing changed. Level-0 buildings then start construction, except
	/// the mansion and the carpenter. An invalid spot only ends the move. The code from the blocker
	/// request onward runs even when this is not the moved building.
	/// </summary>
	public virtual void PlaceBuilding(bool rememberPlacement, bool playConstructionSound)
	{
		if (!this.canMove)
		{
			return;
		}
		if (BuildingManager.Instance == null || BuildingManager.Instance.MovedBuilding == null)
		{
			return;
		}
		bool upgradeStarted = false;
		if (BuildingManager.Instance.MovedBuilding.GetComponent<Building>() == this)
		{
			if (this.CanPlace())
			{
				// buildingStarted stays true afterwards, so moving and placing the building again
				// never charges a second time.
				if (!this.buildingStarted)
				{
					int priceForLevel = BuildingManager.Instance.GetPriceForLevel(this.buildingType, 1);
					InGameCurrency inGameCurrency = BuildingManager.Instance.TypeToCurrency(this.buildingType);
					InGameCurrency inGameCurrency2 = inGameCurrency;
					if (inGameCurrency2 != InGameCurrency.GOLD)
					{
						if (inGameCurrency2 != InGameCurrency.SKULLS)
						{
							if (inGameCurrency2 == InGameCurrency.SPECIAL)
							{
								if (GameManager.Instance.Shamrock < priceForLevel)
								{
									string message = "Missing currency! Please get at least " + (priceForLevel - GameManager.Instance.Shamrock) + " special currency before placing this building.";
									GUIManager.Instance.ShowOkDialog("Notification!", message, "OK", null, null, 4);
									return;
								}
							}
						}
						else if (GameManager.Instance.Skulls < priceForLevel)
						{
							GUIManager.Instance.ShowNotEnoughSkullsDialog(priceForLevel - GameManager.Instance.Skulls);
							return;
						}
					}
					else if (GameManager.Instance.GetTotalGold() < priceForLevel)
					{
						string message2 = Language.Get("MSG_NOT_ENOUGH_GOLD");
						GUIManager.Instance.ShowImportantMessage(ref message2);
						return;
					}
					this.buildingStarted = true;
					// The free-building token is removed after the affordability check and before
					// the charge below.
					if (OffersManager.Instance.HasFreeBuildingToken(this.buildingType))
					{
						OffersManager.Instance.RemoveFreeBuildingToken(this.buildingType);
					}
					inGameCurrency2 = inGameCurrency;
					if (inGameCurrency2 != InGameCurrency.GOLD)
					{
						if (inGameCurrency2 != InGameCurrency.SKULLS)
						{
							if (inGameCurrency2 == InGameCurrency.SPECIAL)
							{
								GameManager instance = GameManager.Instance;
								instance.Shamrock -= priceForLevel;
								GameManager instance2 = GameManager.Instance;
								instance2.TotalBoughtSpecialItems += priceForLevel;
								PirateEventCreator.SendSpecialBuildingEvent(1);
							}
						}
						else
						{
							GameManager instance3 = GameManager.Instance;
							instance3.Skulls -= priceForLevel;
							EventManager.Instance.AddAPIEvent(PirateEventCreator.SkullSpecific((this.buildingType != eBuildingType.CARPENTER) ? PirateEventCreator.SkullUseTarget.Item : PirateEventCreator.SkullUseTarget.Carpenter, priceForLevel, true, this.buildingType.ToString()));
						}
					}
					else
					{
						GameManager.Instance.SpendGold(priceForLevel);
					}
				}
				this.ResetMoving();
				if (this.Level <= 0)
				{
					if (playConstructionSound)
					{
						AudioManager.sharedInstance.PlaySound(this.constructionSound, this.cachedGameObject, AudioRolloffMode.Linear, 15f, 50f);
					}
					if (this.data.Type != eBuildingType.MANSION && this.data.Type != eBuildingType.CARPENTER)
					{
						// True only when this call is the one that starts the upgrade. It then
						// skips the UpdateData call further down, because StartUpgrade already
						// saved the data.
						upgradeStarted = !this.Upgrading;
						this.BeginUpgrading();
					}
				}
				if (this.data.Type == eBuildingType.LEPRECHAUN_STATUE)
				{
					GameManager.Instance.Leprechauns++;
				}
				this.Placed = true;
				if (upgradeStarted)
				{
					eBuildingCategory buildingCategoryFor2 = BuildingManager.Instance.GetBuildingCategoryFor(this.buildingType);
					if (buildingCategoryFor2 == eBuildingCategory.PEARLSHOP)
					{
						this.BuildingPlacedPVECheck(buildingCategoryFor2);
					}
				}
			}
			else
			{
				this.ResetMoving();
			}
		}
		// Releases the area blocker for this building. StartMove requested it with true. An IdHash
		// of -1 is skipped.
		if (this.cachedCollider != null && BlockerManager.Instance != null && this.Data != null && this.Data.IdHash != -1)
		{
			BlockerManager.Instance.RequestAreaAction(this.Data.IdHash, false);
		}
		if (!upgradeStarted)
		{
			this.UpdateData(rememberPlacement, false);
		}
		this.RemoveDefenders();
		this.SpawnDefenders();
		if (this.ConstructionHighlight != null)
		{
			UnityEngine.Object.Destroy(this.ConstructionHighlight);
		}
	}

	/// <summary>
	/// Clears the moved building and stops moving through the Moving setter, which removes the
	/// BuildingMoved helper. It hides the move buttons, plus the gift buttons for gift types, and
	/// restores the same global placement colours as OnDestroy.
	/// </summary>
	public void ResetMoving()
	{
		BuildingManager.Instance.MovedBuilding = null;
		this.Moving = false;
		BuildingManager.Instance.SetMoveButtonsVisible(false);
		if (this.buildingType == eBuildingType.GIFT_BARREL || this.buildingType == eBuildingType.SPECIAL_GIFT)
		{
			BuildingManager.Instance.SetGiftBarrelButtonsVisible(false);
		}
		Shader.SetGlobalColor("_ColorTarget", new Color(0f, 0f, 0f, 0f));
		Shader.SetGlobalColor("_ColorValid", new Color(0.75f, 0f, 0f, 0f));
	}

	/// <summary>
	/// The PEARLSHOP miniature ships map to a tier, 1 or 2. The price found by matching the store
	/// item's name is paid in pearls through AddGold in ship-scalable pearl mode.
	/// </summary>
	private void BuildingPlacedPVECheck(eBuildingCategory buildingType)
	{
		// Ship types other than the two listed get tier 0, and nothing happens for them.
		int num = 0;
		if (this.buildingType == eBuildingType.MINIATURE_SHIP2)
		{
			num = 1;
		}
		else if (this.buildingType == eBuildingType.MINIATURE_SHIP3)
		{
			num = 2;
		}
		if (num > 0)
		{
			List<StoreData> list = GameManager.Instance.StoreDatas[StoreCategory.PEARL];
			if (list != null)
			{
				// Substring match on the store entry's name parameter against the enum name. The
				// first entry in list order that contains it wins.
				Predicate<StoreData> predicate = (StoreData storeData) => storeData.storeParams["name"].Contains(this.buildingType.ToString());
				StoreData storeData2 = list.Find(predicate);
				if (storeData2 != null)
				{
					EventManager.Instance.AddAPIEvent(PirateEventCreator.FlurryPearlShopPurchase(StoreCategory.PEARL, InGameCurrency.DECORATIVE, num));
					EventManager.Instance.AddAPIEvent(PirateEventCreator.PearlShopPurchase(StoreCategory.PEARL, InGameCurrency.DECORATIVE, num));
					GameManager.Instance.AddGold((int)storeData2.price, GameManager.ChangePearlCurrency.ShipScalable);
				}
			}
		}
	}

	/// <summary>
	/// Buys out the rest of the upgrade with skulls and levels up at once. It is free while main
	/// tutorials are pending. Otherwise the cost comes from AmountToSkulls, and when that returns a
	/// negative value, from the fallback curve below. Returns false during a restart or when skulls
	/// are short; a shortage also shows a dialog.
	/// </summary>
	public bool InstantFinishUpgrade()
	{
		if (GameManager.ApplicationIsRestarting)
		{
			Debug.LogWarning("WARNING! Can't buy upgrade while application is restarting");
			return false;
		}
		TimeSpan timeSpan = this.ConstructionReady - NetworkManager.GetServerTime();
		double totalMinutes = timeSpan.TotalMinutes;
		int num;
		if (TutorialsManager.Instance && TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
		{
			num = 0;
		}
		else
		{
			int num2 = QuabefenAppParameters.AmountToSkulls(totalMinutes, QuabefenAppParameters.ResourceToSkullsType.TIME, true);
			if (num2 >= 0)
			{
				num = num2;
			}
			else
			{
				// Fallback curve on remaining seconds: up to 180 seconds is free, then three
				// linear bands. Examples: 1800 seconds gives round(0.00960452 × 1740 + 1) = 18;
				// 7200 seconds gives round(0.006884058 × 3600 + 30) = 55. A ready time already
				// passed gives negative seconds, which cost 0.
				float num3 = (float)totalMinutes * 60f;
				if (num3 <= 180f)
				{
					num = 0;
				}
				else if (num3 <= 3600f)
				{
					num = (int)Mathf.Round(0.00960452f * (num3 - 60f) + 1f);
				}
				else if (num3 <= 86400f)
				{
					num = (int)Mathf.Round(0.006884058f * (num3 - 3600f) + 30f);
				}
				else
				{
					num = (int)Mathf.Round(0.006095679f * (num3 - 86400f) + 640f);
				}
			}
		}
		int num4 = num;
		if (GameManager.Instance.Skulls >= num4)
		{
			GameManager instance = GameManager.Instance;
			instance.Skulls -= num4;
			EventManager.Instance.AddAPIEvent(PirateEventCreator.SkullSpecific((this.Level <= 0) ? ((this.buildingType != eBuildingType.CARPENTER) ? PirateEventCreator.SkullUseTarget.Building_Constuction : PirateEventCreator.SkullUseTarget.Carpenter) : PirateEventCreator.SkullUseTarget.Building_Upgrade, num4, true, string.Concat(new object[]
			{
				this.buildingType.ToString(),
				"_Level_",
				this.Level,
				1
			})));
			// Sends tutorial-specific events when a skull finish happens during one of three main
			// tutorials.
			if (TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
			{
				TutorialsManager.Tutorial currentRunningTutorial = TutorialsManager.Instance.GetCurrentRunningTutorial();
				TutorialsManager.Tutorial tutorial = currentRunningTutorial;
				if (tutorial != TutorialsManager.Tutorial.UpgradingDistillery)
				{
					if (tutorial != TutorialsManager.Tutorial.ConstructingGoldStorage)
					{
						if (tutorial == TutorialsManager.Tutorial.ConstructingTavern)
						{
							EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(804, "Constructing 2nd level Rum Storage", "TownHall"));
						}
					}
					else
					{
						EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(504, "Constuctiong 2nd level Gold Storage", "Chests"));
					}
				}
				else
				{
					EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(403, "Upgrading Level 1 Distillery", "TownHall"));
				}
			}
			EventManager.Instance.AddEvent(PirateEventCreator.CurrencyUse(InGameCurrency.SKULLS, num4, ((this.Level <= 0) ? "Constructing_" : "Upgrading_") + this.buildingType.ToString() + "_Level" + (this.Level + 1).ToString()));
			int level = this.Level;
			// As in UpdateConstruction, completion events are sent only when LevelUp actually
			// changed the level.
			this.LevelUp();
			if (level != this.Level)
			{
				this.SpawnParticleConstructionFinished(level);
			}
			return true;
		}
		GUIManager.Instance.ShowNotEnoughSkullsDialog(num4 - GameManager.Instance.Skulls);
		return false;
	}

	/// <summary>
	/// Reapplies the current level's data row, whereas LevelUp reads the next level's row. Gold and
	/// rum indicators refresh only when capacity grows. Hitpoints and maximum are both reset to the
	/// row's value, and the queue size is copied only for hiring buildings.
	/// </summary>
	public void ReloadLevelData()
	{
		BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.buildingType, this.currentLevel);
		if (buildingLevelDataFor != null)
		{
			Debug.Log("Reloading data");
			int goldStorageSpace = this.data.GetGoldStorageSpace(true);
			int rumStorageSpace = this.data.RumStorageSpace;
			this.data.GoldStorageSpace = buildingLevelDataFor.storage1;
			this.data.RumStorageSpace = buildingLevelDataFor.storage2;
			if (this.data.GetGoldStorageSpace(true) > goldStorageSpace)
			{
				GameManager.Instance.UpdateGoldIndicators();
			}
			if (this.data.RumStorageSpace > rumStorageSpace)
			{
				GameManager.Instance.UpdateRumIndicators();
			}
			int hitpoints = buildingLevelDataFor.hitpoints;
			Debug.Log(base.name + " hitpoints: " + hitpoints + ", maxHitpoints: " + this.maxHitpoints);
			this.hitpoints = hitpoints;
			this.maxHitpoints = hitpoints;
			this.data.HitPoints = hitpoints;
			this.data.ItemStorageSpace = buildingLevelDataFor.itemStorageAmount;
			if (this.CanHireUnits())
			{
				this.data.UnitQueueMax = buildingLevelDataFor.queuesize;
			}
			this.data.Range = buildingLevelDataFor.range;
			this.data.Damage = buildingLevelDataFor.damage;
			this.data.FireRate = buildingLevelDataFor.attackspeed;
			this.UpdateData(true, false);
		}
		else
		{
			Debug.Log("BuildingLevel was null!");
		}
	}

	/// <summary>
	/// Needs data and a BuildingManager. Finishing is local-player work only in a friend-visit
	/// level whose player id is the local player; only then are XP and mission checks applied. With
	/// a next-level row, EndUpgrading fires at the old level before Level++ rebuilds the model.
	/// Without one, only EndUpgrading runs and the level stays the same. Either way, defenders, the
	/// range indicator and the construction plane are rebuilt.
	/// </summary>
	protected void LevelUp()
	{
		if (this.data == null)
		{
			return;
		}
		if (BuildingManager.Instance == null)
		{
			return;
		}
		if (this.constructionBarParent != null && this.constructionBarParent.cachedGameObject != null)
		{
			UnityEngine.Object.Destroy(this.constructionBarParent.cachedGameObject);
			this.constructionBarParent = null;
		}
		bool flag = false;
		if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_VISIT && GameManager.Instance.CurrentLevel.PlayerId == GameManager.Instance.GetPlayerId())
		{
			flag = true;
		}
		if (this.constructionFinished == null)
		{
			this.constructionFinished = (Resources.Load("Particles/P_ConstructionFinished_01") as GameObject);
		}
		AudioManager.sharedInstance.PlaySound("LevelUpSound", SoundInterruptType.DontInterrupt, false);
		if (this.constructionFinished != null)
		{
			// The finish particle waits until the loading screen is gone. The prefab is loaded
			// once per building and reused.
			base.StartCoroutine(this.SpawnParticleConstructionFinishedDelayed());
		}
		BuildingLevel nextLevelData = BuildingManager.Instance.GetBuildingLevelDataFor(this.buildingType, this.currentLevel + 1);
		if (nextLevelData != null)
		{
			this.EndUpgrading();
			this.Level++;
			// XP is derived from this upgrade's BuildingTime, so it must be read before anything
			// resets that value.
			int xPGained = BuildingManager.Instance.GetXPGained(this.BuildingTime);
			if (xPGained > 0)
			{
				if (flag)
				{
					GameManager instance = GameManager.Instance;
					instance.Experience += xPGained;
					GUIManager.Instance.ShowCollectMessage3D(xPGained, "XP", this.cachedTransform.position, new Color(0.29411766f, 0.85882354f, 0.4745098f), string.Empty, true);
				}
			}
			Debug.Log("Loading next level data");
			int goldStorageSpace = this.data.GetGoldStorageSpace(true);
			int rumStorageSpace = this.data.RumStorageSpace;
			this.data.GoldStorageSpace = nextLevelData.storage1;
			this.data.RumStorageSpace = nextLevelData.storage2;
			if (this.data.GetGoldStorageSpace(true) > goldStorageSpace)
			{
				GameManager.Instance.UpdateGoldIndicators();
			}
			if (this.data.RumStorageSpace > rumStorageSpace)
			{
				GameManager.Instance.UpdateRumIndicators();
			}
			int hitpoints = nextLevelData.hitpoints;
			this.hitpoints = hitpoints;
			this.maxHitpoints = hitpoints;
			this.data.ItemStorageSpace = nextLevelData.itemStorageAmount;
			if (this.CanHireUnits())
			{
				this.data.UnitQueueMax = nextLevelData.queuesize;
			}
			this.data.Range = nextLevelData.range;
			this.data.Damage = nextLevelData.damage;
			this.data.FireRate = nextLevelData.attackspeed;
			this.UpdateData(true, false);
			if (BuildingManager.onBuildingUpgraded != null)
			{
				BuildingManager.onBuildingUpgraded(this);
			}
			this.data.HitPoints = hitpoints;
			if (flag)
			{
				MissionManager.Instance.CheckMissions();
			}
			if (this.buildingType == eBuildingType.LIGHTHOUSE)
			{
				GameManager.Instance.LoadColonies();
			}
			this.SetRangeIndicatorActive(false);
		}
		else
		{
			Debug.LogWarning("BuildingLevel was null for " + this.buildingType + " Level: " + (this.currentLevel + 1));
			this.EndUpgrading();
		}
		this.RemoveDefenders();
		this.SpawnDefenders();
		if (this.baseRange != null)
		{
			UnityEngine.Object.Destroy(this.baseRange);
		}
		// SetupRangeIndicator and CreateConstructionVisualizerPlane return early while their field
		// is set. Both fields are cleared first so that new objects sized for the new level are
		// built.
		this.baseRange = null;
		this.SetupRangeIndicator();
		if (this.ConstructionVisualizerPlane != null)
		{
			UnityEngine.Object.Destroy(this.ConstructionVisualizerPlane);
		}
		this.ConstructionVisualizerPlane = null;
		this.CreateConstructionVisualizerPlane();
		BuildingManager.Instance.InvalidateStorages();
	}

	private IEnumerator SpawnParticleConstructionFinishedDelayed()
	{
		while (TouchManager.Instance.loadingSreenIsOn)
		{
			yield return new WaitForSeconds(1f);
		}
		ObjectPoolManager.CreatePooledParticle(this.constructionFinished, this.cachedTransform.position, Quaternion.identity, 1f);
	}

	/// <summary>
	/// Copies scene state into BuildingData and pushes it to BuildingManager. Raid, evil-camp and
	/// data-less buildings are skipped, as are the special shop and replay playback. Position,
	/// rotation and rotationOffset are written only when not moving, unless forceMove is set, so a
	/// drag in progress is never saved. Because updateFromScene defaults to true, most calls push
	/// even without a change.
	/// </summary>
	public virtual void UpdateData(bool updateFromScene = true, bool forceMove = false)
	{
		if (this.data == null || this.raidBuilding || this.evilCampBuilding || ReplayManager.Instance.IsPlayingPlayback())
		{
			return;
		}
		if (this.buildingType == eBuildingType.SPECIAL_SHOP)
		{
			return;
		}
		bool flag = false;
		// A level change invalidates the manager's cached values: the mansion level, the carpenter
		// level and, for defence buildings, used defensive points.
		if (this.data.Level != this.Level)
		{
			this.data.Level = this.Level;
			flag = true;
			if (BuildingManager.Instance)
			{
				if (this.data.Type == eBuildingType.MANSION)
				{
					BuildingManager.Instance.InvalidateMansionLevel();
				}
				else if (this.data.Type == eBuildingType.CARPENTER)
				{
					BuildingManager.Instance.InvalidateCarpenterLevel();
				}
				if (this.buildingClass == eBuildingClass.DEFENCE)
				{
					BuildingManager.Instance.InvalidateUsedDefensivePoints();
				}
			}
		}
		if (!this.Moving || forceMove)
		{
			if (this.data.Position != this.cachedTransform.position)
			{
				this.data.Position = this.cachedTransform.position;
				flag = true;
			}
			if (this.data.Rotation != this.cachedTransform.rotation)
			{
				this.data.Rotation = this.cachedTransform.rotation;
				flag = true;
			}
			if (this.data.RotationOffset != this.rotationOffset)
			{
				this.data.RotationOffset = this.rotationOffset;
				flag = true;
			}
		}
		if (this.data.HitPoints != this.hitpoints)
		{
			this.data.HitPoints = this.hitpoints;
			flag = true;
		}
		// An upgrade flag change also invalidates the construction count and reschedules the
		// global upgrade-finished notification across all buildings.
		if (this.data.Upgrading != this.Upgrading)
		{
			if (BuildingManager.Instance)
			{
				BuildingManager.Instance.InvalidateConstructionCount();
				if (this.data.Type == eBuildingType.MANSION)
				{
					BuildingManager.Instance.InvalidateMansionLevel();
				}
				else if (this.data.Type == eBuildingType.CARPENTER)
				{
					BuildingManager.Instance.InvalidateCarpenterLevel();
				}
				if (this.buildingClass == eBuildingClass.DEFENCE)
				{
					BuildingManager.Instance.InvalidateUsedDefensivePoints();
				}
			}
			this.data.Upgrading = this.Upgrading;
			flag = true;
			this.UpdateUpgradeNotification();
		}
		// Must run before the next block copies the value, because it detects the change by
		// comparing against the data's old start time.
		if (this.data.ConstructionStarted != this.ConstructionStarted && this.Upgrading)
		{
			this.UpdateBuildingNotification();
		}
		if (this.data.ConstructionStarted != this.ConstructionStarted)
		{
			this.data.ConstructionStarted = this.ConstructionStarted;
			flag = true;
		}
		if (flag || updateFromScene)
		{
			BuildingManager.Instance.SetBuildingData(this.data, updateFromScene);
		}
	}

	/// <summary>
	/// Handles a long press. Enemy buildings and friend buildings other than the gift sign are
	/// ignored, as are multi-touch, open windows, immovable or non-buildable buildings, and a
	/// locked manager. A stationary building starts moving after more than 0.3 seconds held, if no
	/// other building is being moved and no construct or remove helper is attached. A moving
	/// building follows the finger at the grab offset recorded in Press.
	/// </summary>
	public virtual void Held(TouchableObject a)
	{
		if (this.enemyBuilding || (this.friendBuilding && this.buildingType != eBuildingType.GIFT_SIGN))
		{
			return;
		}
		if (!this.buildable)
		{
			return;
		}
		if (Input.touchCount > 1 || GUIManager.Instance.AnyInGameWindowVisible())
		{
			return;
		}
		if (!this.canMove)
		{
			return;
		}
		if (!BuildingManager.Instance)
		{
			return;
		}
		if (!BuildingManager.Instance.canTouchBuilding)
		{
			return;
		}
		if (!this.Moving)
		{
			if (base.GetComponentInChildren<BuildingConstructed>() != null || base.GetComponentInChildren<BuildingRemoved>() != null)
			{
				return;
			}
			if (BuildingManager.Instance.MovedBuilding == null && TouchManager.Instance.HeldTimer > 0.3f)
			{
				this.StartMove();
			}
		}
		else
		{
			BuildingManager.Instance.isBuildingHeld = true;
			this.MoveMode = eBuildingMoveMode.MOVE_ACTIVE;
			if (!this.buildingRotated && BuildingManager.Instance.MovedBuilding == this.cachedGameObject)
			{
				// Moves only after the pointer has travelled more than 2 units, in TouchManager's
				// position units, since the last move. This avoids re-snapping on every tiny
				// jitter.
				float num = Vector3.Distance(BuildingManager.Instance.movePosition, TouchManager.Instance.MousePosOnHeld);
				if (num > 2f)
				{
					Ray ray = Camera.main.ScreenPointToRay(TouchManager.Instance.MousePosOnHeld);
					RaycastHit raycastHit;
					if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, this.BuildCollisionLayer))
					{
						if (raycastHit.collider != null && raycastHit.collider.gameObject != null)
						{
							this.MoveTo(raycastHit.point + this.buildingOffset, false, true);
						}
					}
					else if (this.buildingType == eBuildingType.WALL_CORNER)
					{
						int mask = 1 << LayerMask.NameToLayer("FillerFloor");
						if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, mask))
						{
							// Wall corners over FillerFloor move with forceMove, which bypasses
							// MoveTo's moved-building check and its placement update.
							this.MoveTo(raycastHit.point + this.buildingOffset, true, true);
						}
					}
					else if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, this.BuildCollisionLayer))
					{
						this.MoveTo(raycastHit.point + this.buildingOffset, false, true);
					}
					BuildingManager.Instance.movePosition = TouchManager.Instance.MousePosOnHeld;
				}
			}
		}
	}

	/// <summary>
	/// Own buildings always request a window, and friend buildings only when Attackable. For both,
	/// the offset from the grabbed ground point to the pivot is stored so Held keeps that point
	/// under the finger; a miss stores zero. Enemy buildings ignore presses.
	/// </summary>
	public virtual void Press(TouchableObject a)
	{
		if (!this.enemyBuilding)
		{
			if (this.friendBuilding)
			{
				if (this.Attackable())
				{
					this.RequestBuildingWindow(a);
				}
			}
			else
			{
				this.RequestBuildingWindow(a);
			}
			Ray ray = Camera.main.ScreenPointToRay(TouchManager.Instance.MousePosOnEnter);
			RaycastHit raycastHit;
			if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, this.BuildCollisionLayer))
			{
				this.buildingOffset = this.cachedTransform.position - raycastHit.point;
			}
			else
			{
				this.buildingOffset = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// A release over a hovered UI object does nothing. Own and friend buildings try to open the
	/// radial menu, which also requires requestOpenBuildingWindow from Press.
	/// </summary>
	public virtual void Release(TouchableObject a)
	{
		if (UICamera.hoveredObject != null)
		{
			return;
		}
		if (!this.enemyBuilding && !this.friendBuilding)
		{
			this.OpenRadialMenu(a);
		}
		else if (this.friendBuilding)
		{
			this.OpenRadialMenu(a);
		}
	}

	/// <summary>
	/// While moving, the request is cleared, so releasing after a drag opens no menu. Otherwise the
	/// request is set and Shoot plays with the idle clip queued after it.
	/// </summary>
	public void RequestBuildingWindow(TouchableObject a)
	{
		this.requestOpenBuildingWindow = false;
		if (this.Moving)
		{
			return;
		}
		this.requestOpenBuildingWindow = true;
		if (this.anim)
		{
			if (this.anim.GetClip("Idle") || this.anim.GetClip("Take 001"))
			{
				this.PlayAnimation("Shoot", false);
				if (this.anim.GetClip("Idle") != null)
				{
					this.anim.CrossFadeQueued("Idle", 0.1f);
				}
				else if (this.anim.GetClip("Take 001") != null)
				{
					this.anim.CrossFadeQueued("Take 001", 0.1f);
				}
			}
		}
	}

	public void CloseRadialMenu()
	{
		this.ContractRangeIndicator();
	}

	/// <summary>
	/// Requires a pending request and data; the brawl mermaid is the one type allowed without data.
	/// It is refused while any building is being moved, and during the lighthouse repair tutorial
	/// for every building except the lighthouse. The camera jumps to the building, the radial menu
	/// panel opens, the bars are hidden until ShowBars, and the range indicator expands.
	/// </summary>
	public void OpenRadialMenu(TouchableObject a)
	{
		if (!this.requestOpenBuildingWindow || (this.Data == null && this.buildingType != eBuildingType.BRAWL_MERMAID))
		{
			return;
		}
		if (BuildingManager.Instance.MovedBuilding != null)
		{
			return;
		}
		if (TutorialsManager.Instance.GetCurrentRunningTutorial() == TutorialsManager.Tutorial.RepairingLighthouse && this.buildingType != eBuildingType.LIGHTHOUSE)
		{
			string message = Language.Get("T_MSG_LIGHTHOUSE_CANT_MOVE", "UI");
			GUIManager.Instance.ShowImportantMessage(ref message);
			return;
		}
		if (this.m_radialMenuGlow)
		{
			UnityEngine.Object.Destroy(this.m_radialMenuGlow);
		}
		if (this.activationSound != null)
		{
			AudioManager.sharedInstance.playSfx(this.activationSound, SoundInterruptType.DontInterrupt);
		}
		else
		{
			AudioManager.sharedInstance.PlaySound("SFX_GUI_Menu_OpenClose", false);
		}
		RtsCamera component = UnityEngine.Camera.main.GetComponent<RtsCamera>();
		if (component)
		{
			if (this.centerAnchor)
			{
				component.JumpTo(this.centerAnchor.position, true);
			}
			else
			{
				component.JumpTo(this.cachedTransform, true);
			}
			component.ForcedUpdate();
		}
		UIPanel uipanel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.RADIAL_MENU, true);
		if (uipanel != null)
		{
			RadialMenu component2 = uipanel.GetComponent<RadialMenu>();
			component2.Building = this;
			this.SetConstructionBarVisible(false);
			this.SetTrainingBarVisible(false);
			this.SetRaidMissionBarVisible(false);
			this.SetConsumableActionBarVisible(false);
			this.closedRadialMenu = true;
			this.ExpandRangeIndicator();
		}
	}

	/// <summary>
	/// Opens only when no in-game panel is showing. The pointer comes from the mouse in the editor
	/// or web player and from a single touch on devices; otherwise it is the origin. A ray from the
	/// UI camera that hits BuildCollisionLayer cancels the opening.
	/// </summary>
	public void OpenBuildingWindow(TouchableObject a)
	{
		if (!this.requestOpenBuildingWindow || this.Data == null || GUIManager.Instance == null)
		{
			return;
		}
		if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
		{
			return;
		}
		Vector2 a2 = Vector2.zero;
		if (Application.isEditor || Application.isWebPlayer)
		{
			a2 = Input.mousePosition;
		}
		else if (Input.touchCount == 1)
		{
			a2 = Input.GetTouch(0).position;
		}
		Ray ray = GUIManager.Instance.uiCamera.ScreenPointToRay(a2);
		RaycastHit raycastHit;
		if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, this.BuildCollisionLayer))
		{
			return;
		}
		this.OpenBuildingWindow();
	}

	public virtual Vector3 GetClosestSplinePos(Vector3[] path, Vector3 pos, ref int lastSegment)
	{
		return Spline.Interp(ref lastSegment, path, pos, EasingType.Linear, true, true);
	}

	/// <summary>
	/// Snapping rounds x and z to grid multiples; with gridSize 2, x 4.9 becomes 4. The result is
	/// then shifted so the collider's center, plus the center anchor's local offset when there is
	/// one, lands on the snapped point instead of the pivot. Without forceMove, only
	/// BuildingManager's moved building may move; any other logs an error and stays put.
	/// </summary>
	public virtual void MoveTo(Vector3 pos, bool forceMove = false, bool snap = true)
	{
		Vector3 vector = (!snap) ? pos : new Vector3(BuildingManager.gridSize * Mathf.RoundToInt(pos.x / BuildingManager.gridSize), pos.y, BuildingManager.gridSize * Mathf.RoundToInt(pos.z / BuildingManager.gridSize));
		if (this.cachedCollider)
		{
			if (this.centerAnchor)
			{
				vector -= new Vector3(this.cachedCollider.bounds.center.x - this.cachedTransform.position.x - this.centerAnchor.transform.localPosition.x, 0f, this.cachedCollider.bounds.center.z - this.cachedTransform.position.z - this.centerAnchor.transform.localPosition.z);
			}
			else
			{
				vector -= new Vector3(this.cachedCollider.bounds.center.x - this.cachedTransform.position.x, 0f, this.cachedCollider.bounds.center.z - this.cachedTransform.position.z);
			}
		}
		if (forceMove)
		{
			this.cachedTransform.position = vector;
			this.position = vector;
			this.FindNavMeshLink();
			return;
		}
		if (BuildingManager.Instance != null && BuildingManager.Instance.MovedBuilding != null && BuildingManager.Instance.MovedBuilding.GetComponent<Building>() == this)
		{
			this.cachedTransform.position = vector;
			this._AttachAnchors(false);
			this.position = this.cachedTransform.position;
			this.FindNavMeshLink();
		}
		else
		{
			Debug.LogError("this is not the moved building", this);
		}
	}

	public void UpdateHealthBar()
	{
		if (this.healthBar != null)
		{
			this.healthBar.UpdateBar(this.hitpoints);
		}
	}

	public virtual bool Attackable()
	{
		return true;
	}

	/// <summary>
	/// Ignored once destroyed and, during replay playback, unless forced. Loot is computed from the
	/// hitpoints before the damage, then hitpoints are clamped to the range 0 to maxHitpoints. A
	/// killing hit is recorded for replay with amount 99999, and any other hit with the real
	/// amount. The death branch counts the building, plays effects, hides it, saves and removes
	/// defenders. Surviving hits show at most one particle per second.
	/// </summary>
	public virtual void Takehit(int amount, GameObject damageGO, eWeaponTypes weaponType, bool forceBuildingUpdate = false)
	{
		if (this.Destroyed)
		{
			return;
		}
		if (this.hitpoints == 0)
		{
			return;
		}
		bool flag = ReplayManager.Instance.IsPlayingPlayback();
		if (flag && !forceBuildingUpdate)
		{
			return;
		}
		if (GUIManager.Instance != null)
		{
			base.StartCoroutine(this.FadeInHealthbar());
		}
		if (!flag)
		{
			this.CalculateDropAmount(amount);
		}
		this.hitpoints = Mathf.Clamp(this.hitpoints - amount, 0, this.maxHitpoints);
		this.UpdateHealthBar();
		this.UpdateCostOverride();
		if (ReplayManager.Instance.IsRecording())
		{
			ReplayManager.Instance.AddEvent(new TakeHitBuildingEvent(this.cachedGameObject, (this.hitpoints <= 0) ? 99999 : amount, weaponType));
		}
		if (this.hitpoints <= 0)
		{
			// The private destroyed flag keeps the raid count and the BuildingDestroyed call to
			// once per building. Walls and defensive traps are not added to the destroyed count.
			if (!this.destroyed && !flag && RaidManager.Instance != null)
			{
				if (this.buildingClass != eBuildingClass.WALL && !this.IsDefensiveTrap())
				{
					RaidManager instance = RaidManager.Instance;
					instance.DestroyedBuildingCount++;
				}
				RaidManager.Instance.BuildingDestroyed(this);
			}
			if (this.DestructionParticle != null)
			{
				Vector3 position = Vector3.zero;
				if (this.centerAnchor)
				{
					position = this.cachedTransform.position + this.centerAnchor.transform.localPosition;
				}
				else
				{
					position = this.cachedTransform.position;
				}
				ObjectPoolManager.CreatePooledParticle(this.DestructionParticle, position, Quaternion.identity, 1f);
			}
			if (AudioManager.sharedInstance != null)
			{
				if (string.IsNullOrEmpty(this.destructionSound))
				{
					this.destructionSound = "SFX_WAR_Explosion_3";
				}
				AudioManager.sharedInstance.PlaySound(this.destructionSound, true);
			}
			if (ExplosionRipple.sharedInstance != null)
			{
				ExplosionRipple.sharedInstance.AddForce(this.position, this.explosionForce, this.explosionDuration);
			}
			if (this.healthBar != null && this.healthBar)
			{
				UnityEngine.Object.Destroy(this.healthBar.cachedGameObject);
			}
			this.destroyed = true;
			RootScript componentInChildren = base.GetComponentInChildren<RootScript>();
			if (componentInChildren != null)
			{
				componentInChildren.transform.position = Vector3.one * -10000f;
			}
			if (this.EnableRubble)
			{
				this.SpawnDestruction();
			}
			if (!flag)
			{
				this.SpawnParticleBuildingLost();
			}
			if (BuildingManager.onBuildingDestroyed != null)
			{
				BuildingManager.onBuildingDestroyed(this);
			}
			this.cachedGameObject.SetActive(false);
			this.UpdateData(true, false);
			this.RemoveDefenders();
		}
		else if (this.TakeHitParticle != null && Time.time > this.lastParticleTime)
		{
			ObjectPoolManager.CreatePooledParticle(this.TakeHitParticle, this.cachedTransform.position, Quaternion.identity, 1f);
			// Pushes the next allowed hit particle one second into the future.
			this.lastParticleTime = Time.time + 1f;
		}
	}

	/// <summary>
	/// True only for DEFENCE-class buildings of the listed types. Takehit uses it to leave traps
	/// out of the destroyed-building count.
	/// </summary>
	public bool IsDefensiveTrap()
	{
		if (this.buildingClass != eBuildingClass.DEFENCE)
		{
			return false;
		}
		switch (this.buildingType)
		{
		case eBuildingType.MINE:
		case eBuildingType.PIRATE_TRAP:
		case eBuildingType.DEFENSIVE_UNIT_SCALLYWAG:
		case eBuildingType.DEFENSIVE_UNIT_SCOUNDREL:
		case eBuildingType.DEFENSIVE_UNIT_CLUBBER:
		case eBuildingType.DEFENSIVE_UNIT_SEADOG:
		case eBuildingType.BOMB_O_CLOCK:
		case eBuildingType.GIFT_SIGN:
		case eBuildingType.GIFT_BARREL:
		case eBuildingType.SPECIAL_GIFT:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Only enemy buildings drop loot. The share is damage over current hitpoints, capped at 1; a
	/// killing hit therefore takes everything left, so the whole pool is paid out by the time the
	/// building falls. Gold is scaled by the WATER_IT_DOWN value and rum by the CLEVER_ACCOUNTING
	/// value, both 1 without a BuffManager. Example: pool 1000, 400 hitpoints, hit 100 gives a
	/// share of 0.25, so 250 is looted and 750 remains.
	/// </summary>
	private void CalculateDropAmount(int amount)
	{
		if (this.data == null)
		{
			return;
		}
		if (this.hitpoints <= 0)
		{
			return;
		}
		if (ReplayManager.Instance.IsPlayingPlayback())
		{
			return;
		}
		float value = Mathf.Clamp01((float)amount / (float)this.hitpoints);
		if (this.enemyBuilding)
		{
			float addX = 1f;
			float addX2 = 1f;
			if (BuffManager.Instance)
			{
				addX = BuffManager.Instance.GetBuffPercentage(true, BuffID.CLEVER_ACCOUNTING);
				addX2 = BuffManager.Instance.GetBuffPercentage(true, BuffID.WATER_IT_DOWN);
			}
			if (this.RaidableGold > 0)
			{
				int num = Mathf.Clamp(Mathf.CeilToInt((float)this.RaidableGold * value * addX2), 0, this.RaidableGold);
				if (num > 0)
				{
					if (RaidManager.Instance)
					{
						RaidManager.Instance.AddLootedGold(num);
					}
					this.RaidableGold -= num;
				}
				ParticleManager.sharedInstance.SpawnParticle("CoinParticle", this.cachedCollider.bounds.extents.y * Vector3.one + this.cachedTransform.position, this.cachedTransform.up, 1f);
			}
			if (this.RaidableRum > 0)
			{
				int num2 = Mathf.Clamp(Mathf.CeilToInt((float)this.RaidableRum * value * addX), 0, this.RaidableRum);
				if (num2 > 0)
				{
					if (RaidManager.Instance)
					{
						RaidManager.Instance.AddLootedRum(num2);
					}
					this.RaidableRum -= num2;
				}
				ParticleManager.sharedInstance.SpawnParticle("RumParticle", this.cachedCollider.bounds.extents.y * Vector3.one + this.cachedTransform.position, this.cachedTransform.up, 1f);
			}
		}
	}

	private void UpdateBuildingNotification()
	{
		this.CancelUpgradeNotification();
		float num = 0f;
		BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.buildingType, this.Level + 1);
		if (buildingLevelDataFor != null)
		{
			num = buildingLevelDataFor.buildingtime;
		}
		DateTime dateTime = this.ConstructionStarted.AddSeconds((double)num);
		int num2 = 0;
		if (dateTime > NetworkManager.GetServerTime())
		{
			num2 = (int)(dateTime - NetworkManager.GetServerTime()).TotalSeconds;
		}
		if (num2 > 1)
		{
			NotificationManager.Instance.Schedule(num2, Language.Get("NOTIFICATION_BUILDING_UPGRADED", "System").Replace("@building@", Language.Get(this.buildingType.ToString(), "Building")).Replace("@level@", (this.Level + 1).ToString()), NotificationManager.GroupUpgradeBuildingPrefix + this.data.Id, 1);
		}
	}

	private void CancelUpgradeNotification()
	{
		NotificationManager.Instance.CancelScheduledNotificationsByGroup(NotificationManager.GroupUpgradeBuildingPrefix + this.data.Id);
	}

	/// <summary>
	/// Keeps a single notification for the moment the last running upgrade among all registered
	/// buildings finishes. The longest remaining time wins, and any previous notification in that
	/// group is cancelled first.
	/// </summary>
	private void UpdateUpgradeNotification()
	{
		NotificationManager.Instance.CancelScheduledNotificationsByGroup(NotificationManager.GroupUpgradePriority1);
		TimeSpan timeSpan = TimeSpan.Zero;
		TimeSpan constructionTimeLeft = TimeSpan.Zero;
		for (int i = 0; i < Building.AllInstances.Count; i++)
		{
			Building building = Building.AllInstances[i];
			if (!(building == null))
			{
				if (building.Upgrading)
				{
					constructionTimeLeft = building.GetConstructionTimeLeft();
					if (timeSpan < constructionTimeLeft)
					{
						timeSpan = constructionTimeLeft;
					}
				}
			}
		}
		int num = (int)timeSpan.TotalSeconds;
		if ((float)num > 1f)
		{
			NotificationManager.Instance.Schedule(num, Language.Get("NOTIFICATION_UPGRADE_COMPLETED", "System"), NotificationManager.GroupUpgradePriority1, 1);
		}
	}

	/// <summary>
	/// Does nothing for non-buildable buildings. Level-0 buildings are also marked as constructing.
	/// Times come from the next level's buildingtime; a missing row gives 0 seconds, so the upgrade
	/// is ready at once. Data is saved before the indicator particle is made, and the particle is
	/// destroyed after BuildingTime seconds.
	/// </summary>
	protected virtual void StartUpgrade(bool spawnPrefab)
	{
		if (!this.buildable)
		{
			return;
		}
		this.m_bUpgrading = true;
		if (this.currentLevel <= 0)
		{
			this.m_bConstructing = true;
		}
		if (spawnPrefab && this.buildingClass != eBuildingClass.WALL && this.levelPrefabsString.Length > 0 && this.levelPrefabsString[0] != null)
		{
			GameObject original = null;
			// Evil-camp buildings try the _Evil variant first and fall back to the plain prefab.
			if (this.evilCampBuilding)
			{
				original = (GameObject)Resources.Load(this.levelPrefabsString[0] + "_Evil", typeof(GameObject));
			}
			if (!original)
			{
				original = (GameObject)Resources.Load(this.levelPrefabsString[0], typeof(GameObject));
			}
			original = UnityEngine.Object.Instantiate<GameObject>(original);
			if (original != null)
			{
				original.transform.parent = this.cachedTransform;
				original.transform.rotation = this.cachedTransform.rotation;
			}
		}
		this.ConstructionStarted = NetworkManager.GetServerTime();
		float num = 0f;
		BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.buildingType, this.Level + 1);
		if (buildingLevelDataFor != null)
		{
			num = buildingLevelDataFor.buildingtime;
		}
		this.BuildingTime = num;
		this.ConstructionReady = this.ConstructionStarted.AddSeconds((double)num);
		this.UpdateData(true, false);
		if (this.cachedGameObject != null)
		{
			UnityEngine.Object @object = null;
			Bounds bounds = this.cachedCollider.bounds;
			Vector3 size = bounds.size;
			// The small indicator is chosen by the footprint sum; a 2 by 2 building gives 4, which
			// is under 5.
			if (size.x + this.cachedCollider.bounds.size.z < 5f)
			{
				@object = Resources.Load("Particles/P_BuildingUpgradeMiniIndicator_01");
			}
			else
			{
				@object = Resources.Load("Particles/P_buildingUpgradeIndicator_01");
			}
			if (@object)
			{
				this.constructionParticle = (UnityEngine.Object.Instantiate(@object, this.cachedTransform.position, Quaternion.identity) as GameObject);
				if (this.constructionParticle != null)
				{
					this.constructionParticle.transform.parent = this.cachedTransform;
					UnityEngine.Object.Destroy(this.constructionParticle, this.BuildingTime);
				}
			}
		}
	}

	/// <summary>
	/// Skips non-buildable buildings. Unless editorLoad is set, it first destroys every direct
	/// child except the one with the named exception and those with the two excepted tags. Level 0
	/// loads entries 0 and 1, so the array needs at least two entries; the second becomes the
	/// animated model and triggers a placement check. A higher level loads its entry or, past the
	/// end, the last one: length 4 at level 6 loads index 3.
	/// </summary>
	public void SetLevelModel(bool editorLoad)
	{
		if (!this.buildable)
		{
			return;
		}
		foreach (object obj in this.cachedTransform)
		{
			Transform transform = (Transform)obj;
			if (transform.gameObject != null && !editorLoad && transform.name.ToLower() != "constructionvisualizerplane" && transform.tag.ToLower() != "client_prefab_notutorial" && transform.tag.ToLower() != "noinstaniate")
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		if (this.levelPrefabsString.Length > 0)
		{
			if (this.Level == 0)
			{
				GameObject original = null;
				if (this.evilCampBuilding)
				{
					original = (GameObject)Resources.Load(this.levelPrefabsString[0] + "_Evil", typeof(GameObject));
				}
				if (!original)
				{
					original = (GameObject)Resources.Load(this.levelPrefabsString[0], typeof(GameObject));
				}
				if (original != null)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
					if (gameObject != null)
					{
						gameObject.transform.parent = this.cachedTransform;
						gameObject.transform.rotation = this.cachedTransform.rotation;
						Vector3 a = Vector3.zero;
						if (this.centerAnchor)
						{
							a = this.centerAnchor.localPosition;
						}
						gameObject.transform.position = this.cachedTransform.position + a;
						this.SetMeshNormals(gameObject);
					}
				}
				original = null;
				if (this.evilCampBuilding)
				{
					original = (GameObject)Resources.Load(this.levelPrefabsString[1] + "_Evil", typeof(GameObject));
				}
				if (original == null)
				{
					original = (GameObject)Resources.Load(this.levelPrefabsString[1], typeof(GameObject));
				}
				if (original != null)
				{
					GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(original);
					if (gameObject2 != null)
					{
						gameObject2.transform.parent = this.cachedTransform;
						gameObject2.transform.rotation = this.cachedTransform.rotation;
						Vector3 a2 = Vector3.zero;
						if (this.centerAnchor)
						{
							a2 = this.centerAnchor.localPosition;
						}
						gameObject2.transform.position = this.cachedTransform.position + a2;
						this.SetMeshNormals(gameObject2);
						if (this.anim != null)
						{
							if (this.AllowAnimationCulling)
							{
								AnimationCulling.sharedInstance.Remove(this.anim);
							}
							UnityEngine.Object.Destroy(this.anim);
						}
						this.anim = gameObject2.GetComponent<Animation>();
						if (this.anim == null)
						{
							this.anim = gameObject2.GetComponentInChildren<Animation>();
						}
						if (this.anim != null)
						{
							if (this.anim.GetClip("Idle"))
							{
								// Starts the idle clip at a random point, so several copies of the
								// same model do not animate in step.
								this.anim.GetComponent<Animation>()["Idle"].time = UnityEngine.Random.Range(0f, this.anim.GetComponent<Animation>()["Idle"].length);
							}
							if (this.anim.GetClip("Take 001"))
							{
								this.anim.GetComponent<Animation>()["Take 001"].time = UnityEngine.Random.Range(0f, this.anim.GetComponent<Animation>()["Take 001"].length);
							}
						}
						if (this.anim)
						{
							this.EnableAnimation();
						}
						this.CheckPlacement();
					}
				}
				return;
			}
			UnityEngine.Object @object = null;
			if (this.evilCampBuilding)
			{
				@object = ((this.levelPrefabsString.Length > this.Level) ? Resources.Load(this.levelPrefabsString[this.Level] + "_Evil") : Resources.Load(this.levelPrefabsString[this.levelPrefabsString.Length - 1] + "_Evil"));
			}
			if (@object == null)
			{
				@object = ((this.levelPrefabsString.Length > this.Level) ? Resources.Load(this.levelPrefabsString[this.Level]) : Resources.Load(this.levelPrefabsString[this.levelPrefabsString.Length - 1]));
			}
			if (@object != null)
			{
				GameObject gameObject3 = (GameObject)UnityEngine.Object.Instantiate(@object);
				if (gameObject3 != null)
				{
					gameObject3.transform.parent = this.cachedTransform;
					gameObject3.transform.rotation = this.cachedTransform.rotation;
					Vector3 a3 = Vector3.zero;
					if (this.centerAnchor)
					{
						a3 = this.centerAnchor.localPosition;
					}
					gameObject3.transform.position = this.cachedTransform.position + a3;
					this.SetMeshNormals(gameObject3);
					if (this.anim != null)
					{
						if (this.AllowAnimationCulling)
						{
							AnimationCulling.sharedInstance.Remove(this.anim);
						}
						UnityEngine.Object.Destroy(this.anim);
					}
					this.anim = gameObject3.GetComponent<Animation>();
					if (this.anim == null)
					{
						this.anim = gameObject3.GetComponentInChildren<Animation>();
					}
					if (this.anim != null)
					{
						if (this.anim.GetClip("Idle"))
						{
							this.anim.GetComponent<Animation>()["Idle"].time = UnityEngine.Random.Range(0f, this.anim.GetComponent<Animation>()["Idle"].length);
						}
						if (this.anim.GetClip("Take 001"))
						{
							this.anim.GetComponent<Animation>()["Take 001"].time = UnityEngine.Random.Range(0f, this.anim.GetComponent<Animation>()["Take 001"].length);
						}
					}
					if (this.anim)
					{
						this.EnableAnimation();
					}
				}
			}
			// Enemy buildings get a chance to adjust the freshly loaded model.
			if (this.enemyBuilding)
			{
				this.OnEnemyModelLoaded();
			}
		}
		// From level 2, the lighthouse becomes movable.
		if (this.Level >= 2 && this.buildingType == eBuildingType.LIGHTHOUSE)
		{
			this.canMove = true;
		}
		this.SetupRangeIndicator();
		this.CreateConstructionVisualizerPlane();
	}

	/// <summary>
	/// Accessing MeshFilter.mesh makes a per-object copy before normals are recalculated.
	/// SkinnedMeshRenderer.sharedMesh changes the mesh asset itself, for every user of that mesh.
	/// </summary>
	private void SetMeshNormals(GameObject go)
	{
		if (!go)
		{
			return;
		}
		MeshFilter[] componentsInChildren = go.GetComponentsInChildren<MeshFilter>();
		foreach (MeshFilter meshFilter in componentsInChildren)
		{
			if (meshFilter.mesh != null)
			{
				meshFilter.mesh.RecalculateNormals();
			}
		}
		SkinnedMeshRenderer[] componentsInChildren2 = go.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer skinnedMeshRenderer in componentsInChildren2)
		{
			if (skinnedMeshRenderer.sharedMesh != null)
			{
				skinnedMeshRenderer.sharedMesh.RecalculateNormals();
			}
		}
	}

	/// <summary>
	/// Registers the clip with AnimationCulling when allowed. Shoot, Random_Event01 and
	/// Training_Complete play once on layer 1, so they overlay the idle loop on layer 0 and then
	/// reveal it again. Idle is preferred, and Take 001 is used when no Idle clip exists.
	/// </summary>
	private void EnableAnimation()
	{
		if (!this.anim)
		{
			return;
		}
		if (this.AllowAnimationCulling)
		{
			AnimationCulling.sharedInstance.Add(this.anim);
		}
		if (this.anim["Shoot"])
		{
			this.anim["Shoot"].layer = 1;
			this.anim["Shoot"].wrapMode = WrapMode.Once;
		}
		if (this.anim["Random_Event01"])
		{
			this.anim["Random_Event01"].layer = 1;
			this.anim["Random_Event01"].wrapMode = WrapMode.Once;
		}
		if (this.anim["Training_Complete"])
		{
			this.anim["Training_Complete"].layer = 1;
			this.anim["Training_Complete"].wrapMode = WrapMode.Once;
		}
		if (this.anim.GetClip("Idle") != null)
		{
			this.anim.Play("Idle");
		}
		else if (this.anim.GetClip("Take 001") != null)
		{
			this.anim.Play("Take 001");
		}
	}

	public void CheckPlacement()
	{
		this._AttachAnchors(true);
	}

	/// <summary>
	/// Only runs while moving. A pivot at or below height 0.25 is invalid, except for the shipyard
	/// and docks. Next comes the overlap test against all registered buildings. Then each of the
	/// four top corners of the collider box must hit BuildCollisionLayer within 20 units straight
	/// down; a single miss marks the spot both unplaceable and off the buildable area.
	/// </summary>
	protected virtual void _AttachAnchors(bool forceAttach = false)
	{
		if (!this.Moving)
		{
			return;
		}
		this.canPlace = true;
		this.onBuildableArea = true;
		Vector3 position = this.cachedTransform.position;
		if (position.y <= 0.25f)
		{
			this.canPlace = false;
		}
		if (this.buildingType == eBuildingType.SHIPYARD || this.buildingType == eBuildingType.DOCKS)
		{
			this.canPlace = true;
		}
		if (this.canPlace)
		{
			this.canPlace = Building.BuildingColliderTest(this.cachedCollider);
		}
		// onBuildableArea was just set to true, so the corner test runs on every call.
		if (this.canPlace || this.onBuildableArea)
		{
			Vector3[] array = new Vector3[4];
			array[0] = this.cachedCollider.bounds.max;
			array[1] = array[0];
			array[1].x = this.cachedCollider.bounds.min.x;
			array[2] = this.cachedCollider.bounds.min;
			array[2].y = this.cachedCollider.bounds.max.y;
			array[3] = array[2];
			array[3].x = this.cachedCollider.bounds.max.x;
			for (int i = 0; i < 4; i++)
			{
				Ray ray = new Ray(array[i], Vector3.down);
				RaycastHit raycastHit;
				if (!Physics.Raycast(ray, out raycastHit, 20f, this.BuildCollisionLayer))
				{
					this.canPlace = false;
					this.onBuildableArea = false;
					break;
				}
			}
		}
		this.isAttaching = false;
		if (GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_VISIT)
		{
			// In friend-visit levels, the global shader colours turn red for an invalid spot and
			// blue for a valid one.
			Shader.SetGlobalColor("_ColorTarget", (!this.canPlace) ? new Color(1f, 0f, 0f, 0.5f) : new Color(0.27450982f, 0.21568628f, 0.78431374f, 0.8f));
			Shader.SetGlobalColor("_ColorValid", new Color(0.75f, 0f, 0f, (!this.canPlace) ? 0.5f : 0f));
		}
		if (this.prevCanPlace == this.canPlace)
		{
			return;
		}
		this.prevCanPlace = this.canPlace;
	}

	private void HideMainBuilding()
	{
		Renderer[] componentsInChildren = this.cachedGameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in componentsInChildren)
		{
			renderer.enabled = false;
		}
	}

	private void ShowMainBuilding()
	{
		Renderer[] componentsInChildren = this.cachedGameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in componentsInChildren)
		{
			if (renderer != null)
			{
				renderer.enabled = true;
			}
		}
	}

	private void SpawnDestruction()
	{
	}

	/// <summary>
	/// Catches up on training: it releases every unit whose time has passed, so a long absence can
	/// produce several units in one frame. Each release creates the unit, saves, notifies
	/// onUnitHired and plays the finish clip. A failed dequeue removes the queue head and stops the
	/// loop. XP is granted once for the total count.
	/// </summary>
	public void CheckUnitQueuePool()
	{
		if (NetworkManager.Instance == null)
		{
			return;
		}
		int num = 0;
		while (this.data.IsTraining() && NetworkManager.Instance.IsTime1GTTime2(NetworkManager.GetServerTime(), this.data.UnitQueueNextTime))
		{
			UnitTypes unitTypes;
			bool flag = this.data.DeQueueUnit(out unitTypes);
			if (flag)
			{
				num++;
				this.CreatedUnit(unitTypes);
				this.UpdateData(true, false);
				if (this.onUnitHired != null)
				{
					this.onUnitHired(this);
				}
				this.PlayAnimation("Training_Complete", false);
				this.PlayAnimation("Idle", false);
			}
			else
			{
				this.data.RemoveFromQueue(0);
				break;
			}
		}
		if (num > 0)
		{
			UnitManager.Instance.AddExpFromUnit(num, this);
		}
	}

	public virtual void CreatedUnit(UnitTypes unitType)
	{
	}

	public virtual void PlayInstaFinishParticles()
	{
	}

	public virtual void CreatedUnit(Dictionary<UnitTypes, int> unitTypes)
	{
	}

	/// <summary>
	/// A no-op when there is no Animation, when the clip is already playing or when the clip is
	/// missing. Otherwise it crossfades over 0.2 seconds, optionally from a random start time.
	/// </summary>
	public void PlayAnimation(string animationName, bool randomizedTime = false)
	{
		if (this.anim)
		{
			if (this.anim.IsPlaying(animationName))
			{
				return;
			}
			if (this.anim.GetClip(animationName))
			{
				if (randomizedTime)
				{
					this.anim.GetComponent<Animation>()[animationName].time = UnityEngine.Random.Range(0f, this.anim.GetComponent<Animation>()[animationName].length);
				}
				this.anim.CrossFade(animationName, 0.2f);
			}
		}
	}

	/// <summary>
	/// Needs the move HUD element to be unlocked. It blocks this building's area, registers the
	/// building as moved, and enters move mode. Gift barrels and special gifts show their own
	/// buttons instead of the move buttons.
	/// </summary>
	public virtual void StartMove()
	{
		if (!HUDElement.IsUnlocked(eHUDElement.BUILDING_MOVE))
		{
			return;
		}
		if (BlockerManager.Instance != null && this.Data != null)
		{
			BlockerManager.Instance.RequestAreaAction(this.Data.IdHash, true);
		}
		BuildingManager.Instance.MovedBuilding = this.cachedGameObject;
		this.Moving = true;
		// The Moving setter above set MOVE; this line overrides it because the finger is still
		// down.
		this.MoveMode = eBuildingMoveMode.MOVE_ACTIVE;
		this.requestOpenBuildingWindow = false;
		if (this.buildingType == eBuildingType.GIFT_BARREL || this.buildingType == eBuildingType.SPECIAL_GIFT)
		{
			BuildingManager.Instance.SetGiftBarrelButtonsVisible(true);
		}
		else
		{
			BuildingManager.Instance.SetMoveButtonsVisible(true);
		}
	}

	/// <summary>
	/// Marks this as the active building before anything else. An unrepaired lighthouse shows a
	/// message and returns null. Otherwise it returns the initialized BuildingPanel, or null when
	/// the panel or its component is missing.
	/// </summary>
	public BuildingPanel OpenBuildingWindow()
	{
		UIPanel uipanel = null;
		if (this.cachedGameObject)
		{
			BuildingManager.Instance.activeBuilding = this.cachedGameObject;
		}
		if (this.buildingType == eBuildingType.LIGHTHOUSE && !NetworkManager.LighthouseIsRepaired)
		{
			string message = Language.Get("MSG_LIGHTHOUSE_IS_BROKEN", "UI");
			GUIManager.Instance.ShowImportantMessage(ref message);
			return null;
		}
		uipanel = GUIManager.Instance.ShowNewInGamePanel(PanelContainer.ContainerID.BUILDING_INFO_WINDOW);
		if (uipanel != null)
		{
			BuildingPanel component = uipanel.GetComponent<BuildingPanel>();
			if (component)
			{
				component.ParentBuilding = this;
				component.Init();
				component.SetTitle(Language.Get(this.buildingType.ToString(), "Building"));
			}
			return component;
		}
		return null;
	}

	/// <summary>
	/// Never negative: once server time reaches ConstructionReady, the result is zero.
	/// </summary>
	public TimeSpan GetConstructionTimeLeft()
	{
		TimeSpan result = new TimeSpan(0L);
		if (this.ConstructionReady > NetworkManager.GetServerTime())
		{
			result = this.ConstructionReady - NetworkManager.GetServerTime();
		}
		return result;
	}

	public void SetConstructionBarVisible(bool visible)
	{
		if (this.constructionBarParent && this.constructionBarParent.cachedGameObject && this.constructionBarParent.cachedGameObject.activeSelf != visible)
		{
			NGUITools.SetActive(this.constructionBarParent.cachedGameObject, visible);
		}
	}

	public void SetTrainingBarVisible(bool visible)
	{
		if (this.trainingBar != null)
		{
			this.trainingBar.ShowHide(visible);
		}
	}

	public void SetRaidMissionBarVisible(bool visible)
	{
		if (this.questActionBar != null)
		{
			this.questActionBar.ShowHide(visible);
		}
	}

	public void SetConsumableActionBarVisible(bool visible)
	{
		if (this.consumableActionBar != null)
		{
			this.consumableActionBar.SetVisible(visible);
		}
	}

	/// <summary>
	/// Drops a pickup rather than a particle. Walls, replay playback and pending main tutorials are
	/// skipped. When the current level has no data row, the colony row is used by difficulty: EASY
	/// 1, MEDIUM 2 and HARD 3. A drop happens when Random.value is at most pickupprobability, so
	/// 0.3 gives about 30 percent. During the Easter event, before the gift is picked up, an event
	/// pickup appears one unit lower instead of treasure.
	/// </summary>
	private void SpawnParticleBuildingLost()
	{
		if (this.buildingClass == eBuildingClass.WALL)
		{
			return;
		}
		if (BuildingManager.Instance == null)
		{
			return;
		}
		if (ReplayManager.Instance.IsPlayingPlayback())
		{
			return;
		}
		if (TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
		{
			return;
		}
		BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.buildingType, this.currentLevel);
		if (buildingLevelDataFor == null)
		{
			if (RaidManager.Instance == null)
			{
				return;
			}
			int num = -1;
			eColonyDifficulty m_Difficulty = RaidManager.Instance.m_Difficulty;
			if (m_Difficulty != eColonyDifficulty.EASY)
			{
				if (m_Difficulty != eColonyDifficulty.MEDIUM)
				{
					if (m_Difficulty == eColonyDifficulty.HARD)
					{
						num = 3;
					}
				}
				else
				{
					num = 2;
				}
			}
			else
			{
				num = 1;
			}
			if (num >= 1)
			{
				buildingLevelDataFor = BuildingManager.Instance.GetColonyBuildingLevelDataFor(this.buildingType, num);
			}
		}
		if (buildingLevelDataFor != null)
		{
			if (UnityEngine.Random.value > buildingLevelDataFor.pickupprobability)
			{
				return;
			}
			GameObject gameObject = null;
			if (!TutorialsManager.Instance.AnyMainTutorialsLeftToDo() && GameManager.Instance.IsEvent && GameManager.Instance.CurrentEvent == eEventType.EASTER && !NetworkManager.IsGiftPickedUp)
			{
				gameObject = (UnityEngine.Object.Instantiate(Resources.Load("EventPickup/PIK_EventPickup01"), this.cachedTransform.position - Vector3.up, Quaternion.identity) as GameObject);
				if (gameObject)
				{
					EventPickup component = gameObject.GetComponent<EventPickup>();
					if (component)
					{
						component.ConfigureFromBuildingLevel(buildingLevelDataFor);
						component.transform.localScale = Vector3.one;
						if (ReplayManager.Instance.IsRecording())
						{
							ReplayManager.Instance.AddEvent(new SpawnPickupEvent(gameObject, component.m_ItemLevel));
						}
					}
				}
			}
			else
			{
				gameObject = (UnityEngine.Object.Instantiate(Resources.Load("Pickup/PIK_Pickup_Treasure"), this.cachedTransform.position, Quaternion.identity) as GameObject);
				if (gameObject)
				{
					TreasurePickup component2 = gameObject.GetComponent<TreasurePickup>();
					if (component2)
					{
						component2.ConfigureFromBuildingLevel(buildingLevelDataFor);
						if (ReplayManager.Instance.IsRecording())
						{
							ReplayManager.Instance.AddEvent(new SpawnPickupEvent(gameObject, component2.m_ItemLevel));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Has the training bar recompute its total time.
	/// </summary>
	internal void UpdateFinishInstantlyButton()
	{
		if (this.trainingBar != null)
		{
			this.trainingBar.CalculateTimeTotal();
		}
	}

	public bool IsControlled
	{
		get
		{
			return this.isControlled;
		}
	}

	private void SetControlled(bool val)
	{
		this.isControlled = val;
	}

	/// <summary>
	/// Restarts the control timer, so the latest duration always wins. A visual indicator lasts
	/// exactly that duration.
	/// </summary>
	public void SetControlled(float duration)
	{
		if (this.IsControlled && this.controlledCoroutine != null)
		{
			// The running timer is stopped through its stored handle.
			base.StopCoroutine(this.controlledCoroutine);
		}
		UnityEngine.Object @object = Resources.Load("Particles/P_HypnotizedIndicator_01");
		if (@object)
		{
			GameObject gameObject = (UnityEngine.Object.Instantiate(@object, base.transform.position, Quaternion.identity) as GameObject);
			if (gameObject)
			{
				UnityEngine.Object.Destroy(gameObject, duration);
			}
		}
		this.controlledCoroutine = base.StartCoroutine(this.ControlledCoroutine(duration));
	}

	/// <summary>
	/// Sets the flag for dur seconds. Stopping the coroutine early leaves the flag set until a new
	/// timer clears it.
	/// </summary>
	public IEnumerator ControlledCoroutine(float dur)
	{
		this.SetControlled(true);
		yield return new WaitForSeconds(dur);
		this.SetControlled(false);
		yield break;
	}

	/// <summary>
	/// Ignored on inactive objects. A stun shorter than the time still remaining is dropped; an
	/// equal or longer one restarts the countdown.
	/// </summary>
	public void Stun(float duration)
	{
		if (!this.cachedGameObject.activeSelf)
		{
			return;
		}
		if (this.stunDuration > 0f)
		{
			if (duration < this.stunDuration)
			{
				return;
			}
			// The running Stunned loop is stopped through its stored handle.
			if (this.stunCoroutine != null)
			{
				base.StopCoroutine(this.stunCoroutine);
			}
		}
		this.stunDuration = duration;
		this.stunCoroutine = base.StartCoroutine(this.Stunned(0f));
	}

	/// <summary>
	/// The second argument is a world point. The delay before the stun starts is 0.016 seconds per
	/// unit of distance to it, so 50 units gives 0.8 seconds, and a point at the world origin gives
	/// no delay. stunDuration is set at once, so IsStunned is already true during the delay.
	/// </summary>
	public void Stun(float duration, Vector3 distance)
	{
		if (!this.cachedGameObject.activeSelf)
		{
			return;
		}
		if (this.stunDuration > 0f)
		{
			if (duration < this.stunDuration)
			{
				return;
			}
			if (this.stunCoroutine != null)
			{
				base.StopCoroutine(this.stunCoroutine);
			}
		}
		this.stunDuration = duration;
		float d = Vector3.Distance(distance, this.cachedTransform.position) * 0.016f;
		if (distance.magnitude == 0f)
		{
			d = 0f;
		}
		this.stunCoroutine = base.StartCoroutine(this.Stunned(d));
	}

	/// <summary>
	/// Counts stunDuration down by the frame time, starting right after the optional delay, until
	/// it reaches zero or below.
	/// </summary>
	private IEnumerator Stunned(float preDelay)
	{
		if (preDelay > 0f)
		{
			yield return new WaitForSeconds(preDelay);
		}
		this.AccumulateHappiness(0.6f);
		this.stunDuration -= Time.deltaTime;
		while (this.stunDuration > 0f)
		{
			yield return null;
			this.stunDuration -= Time.deltaTime;
		}
		this.AccumulateHappiness(0f);
		yield break;
	}

	private void AccumulateHappiness(float newValue)
	{
	}

	/// <summary>
	/// Removes the construction bar and ends the upgrade. It then refunds half the next level's
	/// price, using integer division, in gold or skulls; other currencies get nothing, and so does
	/// a missing row, which gives -1. The event reports the kept half: price 1001 refunds 500 and
	/// reports 501.
	/// </summary>
	internal void CancelUpgrading()
	{
		if (this.constructionBarParent != null && this.constructionBarParent.cachedGameObject != null)
		{
			UnityEngine.Object.Destroy(this.constructionBarParent.cachedGameObject);
			this.constructionBarParent = null;
		}
		this.EndUpgrading();
		int upgradePriceToLevel = this.GetUpgradePriceToLevel(this.currentLevel + 1);
		if (upgradePriceToLevel != -1)
		{
			InGameCurrency inGameCurrency = BuildingManager.Instance.TypeToCurrency(this.buildingType);
			if (inGameCurrency == InGameCurrency.GOLD)
			{
				GameManager.Instance.AddGold(upgradePriceToLevel / 2, false);
			}
			else if (inGameCurrency == InGameCurrency.SKULLS)
			{
				GameManager instance = GameManager.Instance;
				instance.Skulls += upgradePriceToLevel / 2;
			}
			EventManager.Instance.AddEvent(PirateEventCreator.UpgradeBuildingCanceled(this.buildingType.ToString(), upgradePriceToLevel - upgradePriceToLevel / 2));
		}
		this.UpdateData(true, false);
	}

	/// <summary>
	/// Returns -1 when no data row exists for that level.
	/// </summary>
	public int GetUpgradePriceToLevel(int level)
	{
		BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.buildingType, level);
		return (buildingLevelDataFor != null) ? buildingLevelDataFor.price : -1;
	}

	public virtual void SpawnDefenders()
	{
	}

	protected virtual void RemoveDefenders()
	{
	}

	internal virtual bool OnEnemyModelLoaded()
	{
		return false;
	}

	/// <summary>
	/// Raises the maximum and heals to the new maximum in one step.
	/// </summary>
	internal void AddMaxHitpoints(int amount)
	{
		this.maxHitpoints += amount;
		this.Hitpoints = this.maxHitpoints;
	}

	public virtual void UnitSpawned(UnitTypes unit)
	{
	}

	public virtual void UnitSpawned(Dictionary<UnitTypes, int> unit)
	{
	}

	/// <summary>
	/// Falls back to the pivot when there is no collider.
	/// </summary>
	public Vector3 ClosestPointOnBounds(Vector3 target)
	{
		if (this.cachedCollider == null)
		{
			return this.cachedTransform.position;
		}
		return this.cachedCollider.ClosestPointOnBounds(target);
	}

	public const string animIdle = "Idle";

	public const string animIdleAlt = "Take 001";

	public const string animClick = "Selected";

	public const string animEvent = "Random_Event01";

	public const string animTraining = "Training";

	public const string animTrainingDone = "Training_Complete";

	public const string animShoot = "Shoot";

	public Animation anim;

	/// <summary>
	/// Shared by every building. Entries are added in Awake and removed in OnDestroy, and the
	/// static queries above read them in that order.
	/// </summary>
	protected static List<Building> allInstances;

	protected static List<GameObject> allInstancesGameObjects;

	public string IconName;

	public string IconAtlasName;

	public GameObject guiPrefab1;

	public GameObject guiPrefab2;

	public GameObject guiPrefab3;

	/// <summary>
	/// Set through Data or, in colony levels, by Start. Update deactivates the building while this
	/// is null.
	/// </summary>
	protected BuildingData data;

	private bool placed;

	public bool enemyBuilding;

	public bool friendBuilding;

	[HideInInspector]
	public bool evilCampBuilding;

	private bool raidBuilding;

	/// <summary>
	/// Shared by all buildings. SetRangeIndicatorActive skips any call that repeats the current
	/// value.
	/// </summary>
	private static bool rangeIndicatorActive;

	/// <summary>
	/// Cached world position, set in Start and by MoveTo. GetClosestBuilding, the upgrade icon and
	/// the explosion ripple read it instead of the transform.
	/// </summary>
	public Vector3 position;

	/// <summary>
	/// Set once the purchase price has been charged in PlaceBuilding. RemoveInstance also reads it.
	/// </summary>
	public bool buildingStarted;

	public bool bFirstWall;

	/// <summary>
	/// Multiple of 90 between 0 and 270, advanced by Rotate and saved by UpdateData.
	/// </summary>
	public float rotationOffset;

	protected bool buildingRotated;

	private GameObject m_radialMenuGlow;

	protected bool onBuildableArea;

	protected bool canPlace;

	public eBuildingType buildingType;

	public eEventType buildingEvent;

	public LayerMask BuildCollisionLayer;

	private bool destroyed;

	private GameObject constructionParticle;

	public GameObject DestructionParticle;

	private static GameObject DefaultTakeHitParticle;

	public GameObject TakeHitParticle;

	private float lastParticleTime;

	private GameObject Destruction;

	private float stunDuration;

	internal BuildingFires BuildingFires;

	public eBuildingClass buildingClass = eBuildingClass.GENERIC;

	public int maxHitpoints = 100;

	/// <summary>
	/// Starts at 100, like maxHitpoints, until level data, colony data or ReloadLevelData overwrite
	/// both.
	/// </summary>
	private int hitpoints = 100;

	public bool bPlayRandomAnimations = true;

	/// <summary>
	/// Raw level number. Level's setter also rebuilds the model, while InitLevel writes here
	/// directly.
	/// </summary>
	private int currentLevel;

	public bool m_bUpgrading;

	public bool m_bConstructing;

	private GameObject constructionFinished;

	protected bool canRotate = true;

	public bool canMove = true;

	private DateTime constructionReady;

	private DateTime constructionStarted;

	/// <summary>
	/// Starts at 10 seconds until StartUpgrade sets it from the level data.
	/// </summary>
	private float buildingTime = 10f;

	public Action<Building> onUpgradeBegin;

	public Action<Building> onUpgradeFinished;

	public Action<Building> onUnitHired;

	/// <summary>
	/// Time left when the construction text was last rebuilt, used to refresh the text only when
	/// its shown unit ticks. The two fields below do the same for the raid and leader bars.
	/// </summary>
	private TimeSpan lastUpgradeTimerTextUpdate;

	private TimeSpan lastQuestActionBarTimerTextUpdate;

	private TimeSpan lastLeaderHealingTimerTextUpdate;

	private bool m_bMerged;

	private MeshMerger meshMerger;

	public bool Initialized;

	public string destructionSound = "SFX_WAR_Explosion_3";

	private Transform m_UpgradeIconPositionTR;

	public float m_UpgradeIconOffset;

	/// <summary>
	/// One particle handler is shared by every building's upgrade icon.
	/// </summary>
	private static UpgradeIconHandler UpgradeIconHandler;

	private eBuildingMoveMode moveMode;

	protected bool m_bMoving;

	protected bool requestOpenBuildingWindow;

	/// <summary>
	/// Starts at 1 so the first frame in move mode cannot pass the 0.3 second tap check in
	/// UpdateMoving.
	/// </summary>
	private float releaseTimer = 1f;

	/// <summary>
	/// Offset from the grabbed ground point to the pivot, set in Press and added in Held.
	/// </summary>
	private Vector3 buildingOffset = Vector3.zero;

	public AudioClip constructionSound;

	public AudioClip activationSound;

	/// <summary>
	/// Resource paths per level. Entries 0 and 1 make up the level-0 model, and higher levels fall
	/// back to the last entry.
	/// </summary>
	public string[] levelPrefabsString;

	public Transform centerAnchor;

	public BuildingBase DirtBase;

	/// <summary>
	/// After SetupRangeIndicator this points at the Sphere_01 child, not at the instantiated root.
	/// </summary>
	protected GameObject baseRange;

	/// <summary>
	/// The prefab is loaded once and shared by every building's construction plane.
	/// </summary>
	private static UnityEngine.Object tiledPlane;

	protected GameObject ConstructionVisualizerPlane;

	public static Material SharedConstructionVisualizerMat;

	public GameObject FreeUpgradeIndicator;

	private int raidableGold;

	private int raidableRum;

	/// <summary>
	/// Gates upgrading, model loading, holding and StartUpgrade. It is false unless set on the
	/// component.
	/// </summary>
	public bool buildable;

	public float minSpawnDistance = 3f;

	private HealthBar healthBar;

	private UIPanel constructionBarParent;

	private ConstructionBar constructionBar;

	private TrainingBar trainingBar;

	private RaidMissionBar questActionBar;

	private LeaderHealingBar leaderHealingBar;

	private ConsumableActionBar consumableActionBar;

	public GameObject ConstructionHighlight;

	public GameObject ConstructionFinishedEffect;

	private OffMeshLink link;

	private Renderer[] renderers;

	/// <summary>
	/// Set when the radial menu hides this building's bars, and cleared by ShowBars after they are
	/// restored.
	/// </summary>
	private bool closedRadialMenu;

	public int evilLevel = 1;

	public AudioClip AttackSound;

	protected bool isAttaching;

	public bool EnableRubble = true;

	/// <summary>
	/// Result of the previous placement check. _AttachAnchors updates it only when the value
	/// changes.
	/// </summary>
	protected bool prevCanPlace = true;

	private bool isControlled;

	private Coroutine controlledCoroutine;

	/// <summary>
	/// Handle of the running Stunned countdown, used to stop it when a longer stun arrives.
	/// </summary>
	private Coroutine stunCoroutine;

	private WaitForEndOfFrame _waitForEndOfFrame = new WaitForEndOfFrame();

	public float explosionForce = 1f;

	public float explosionDuration = 1f;

	protected bool AllowAnimationCulling = true;
}
