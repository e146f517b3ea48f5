/*
 * Gold-producing dock that can only sit on a spline path found in the scene. Awake samples that
 * path, and MoveTo snaps the building to the path's closest point while it is being moved. Update
 * adds gold to BuildingData.ItemAmount once per server second and shows a collect icon once enough
 * has built up. RequestCollect pays out whole units and lets the icon appear again.
 */
using UnityEngine;

public class BuildingDocks : Building
{
	private bool displayingResources;

	private Vector3[] path;

	private Quaternion[] rotations;

	private GameObject resourceDock;

	public override void Start()
	{
		base.Start();
		displayingResources = false;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if ((bool)resourceDock)
		{
			Object.Destroy(resourceDock);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Each child of the SplineCreator object is a control point. Positions and rotations are
		// expanded in parallel, so an index into path also indexes rotations.
		GameObject gameObject = Object.FindObjectOfType<SplineCreator>().gameObject;
		Vector3[] array = new Vector3[gameObject.transform.childCount];
		Quaternion[] array2 = new Quaternion[gameObject.transform.childCount];
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			array[i] = gameObject.transform.GetChild(i).transform.position;
			array2[i] = gameObject.transform.GetChild(i).transform.rotation;
		}
		path = Spline.ExpandPath(array, 80, EasingType.InOutCubic, nonLinearLength: true, autoCalcTangent: true);
		rotations = Spline.ExpandPathRotation(array2, 80, EasingType.InOutCubic, nonLinearLength: true, autoCalcTangent: true);
		// Snaps to the path at once, though MoveTo only acts when this building is the one being
		// moved.
		MoveTo(Vector3.zero, false, true);
	}

	protected override void _AttachAnchors(bool isFirstBuild = false)
	{
		if (!Moving)
		{
			return;
		}
		canPlace = true;
		// Placement fails at or below height 0.25, before the collider test runs.
		if (cachedTransform.position.y <= 0.25f)
		{
			canPlace = false;
		}
		if (canPlace)
		{
			canPlace = BuildingColliderTest(cachedCollider);
		}
		isAttaching = false;
	}

	protected override void Update()
	{
		base.Update();
		// Production runs only when data is present and LevelType is 0.
		if (Data == null || GameManager.Instance.CurrentLevel.LevelType != 0)
		{
			return;
		}
		if (!Moving && !Upgrading && NetworkManager.GetServerTime() >= Data.ItemGenNextTime)
		{
			// Seconds overdue plus one, so frames that skip ticks catch up: 4s overdue adds 5
			// seconds of output.
			float num = (float)(NetworkManager.GetServerTime() - Data.ItemGenNextTime).TotalSeconds + 1f;
			Data.ItemGenNextTime = NetworkManager.GetServerTime().AddSeconds(1.0);
			UpdateData(false);
			if (Data.ItemAmount <= (float)Data.ItemStorageSpace)
			{
				// Converts GoldBonus per hour to per second; 3600 gives 1 gold per second.
				float num2 = (float)GameManager.Instance.GoldBonus / 60f / 60f;
				Data.ItemAmount += num * num2;
				if (Data.ItemAmount >= (float)Data.ItemStorageSpace)
				{
					Data.ItemAmount = Data.ItemStorageSpace;
				}
				// The icon appears at 6.5% of storage (6.5 of 100), and displayingResources keeps
				// it to one icon until collection.
				if (Data.ItemAmount >= (float)Data.ItemStorageSpace * 0.065f && !displayingResources)
				{
					Vector3 worldPosition = (!centerAnchor) ? cachedTransform.position : centerAnchor.position;
					Vector3 positionOnScreen = ToolKit.GetPositionOnScreen(worldPosition + Vector3.up * 3.5f);
					resourceDock = GUIManager.Instance.AddCollectable(positionOnScreen);
					if (resourceDock != null)
					{
						CollectResource collectResource = resourceDock.GetComponent<CollectResource>();
						if (collectResource != null && collectResource.gameObject != null)
						{
							collectResource.OwnerBuilding = this;
							collectResource.SetClickType(CollectibleType.Gold);
							displayingResources = true;
						}
						else
						{
							Object.Destroy(resourceDock);
						}
					}
				}
			}
		}
	}

	public override int RequestCollect()
	{
		// Whole units only; the fraction stays stored, and clearing displayingResources lets the
		// icon appear again.
		int num = (int)Mathf.Floor(base.Data.ItemAmount);
		if (num > 0)
		{
			base.Data.ItemAmount -= num;
			UpdateData(true);
			displayingResources = false;
			return num;
		}
		return 0;
	}

	protected override void StartUpgrade(bool isFree)
	{
		if (buildable)
		{
			base.StartUpgrade(isFree);
			// Stored gold is collected once the upgrade has started.
			RequestCollect();
		}
	}

	public override string GetValueString()
	{
		return Language.Get("BLCK_BUILDING_DOCK_TOOLTIP").Replace("{AMOUNT}", GameManager.Instance.GoldBonus.ToString());
	}

	public override bool HasGoldProduction()
	{
		return true;
	}

	public override bool HasInternalGoldStorageSpace()
	{
		return true;
	}

	public override int GetGoldStorageMaxSpace()
	{
		return base.Data.ItemStorageSpace;
	}

	public override int GetGoldAmountInStorage()
	{
		return (int)base.Data.ItemAmount;
	}

	public override float GetValueMin()
	{
		return 0f;
	}

	public override float GetValueMax()
	{
		return base.Data.ItemStorageSpace;
	}

	public override float GetValueCurrent()
	{
		return base.Data.ItemAmount;
	}

	public override bool CanRotate()
	{
		return false;
	}

	public override void MoveTo(Vector3 toPos, bool smooth = false, bool stopAttachMode = true)
	{
		rotationOffset = 270f;
		// Only the building being moved snaps, and only once path is ready. GetClosestSplinePos
		// reports the index used to pick the matching rotation.
		if ((Object)BuildingManager.Instance != (Object)null && path != null && (Object)BuildingManager.Instance.MovedBuilding != (Object)null && (Object)BuildingManager.Instance.MovedBuilding.GetComponent<Building>() == (Object)this)
		{
			int num = 0;
			toPos = GetClosestSplinePos(path, toPos, ref num);
			base.gameObject.transform.rotation = rotations[num];
			base.transform.position = toPos;
			base.position = base.transform.position;
		}
	}
}
