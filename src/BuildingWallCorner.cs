/*
 * Places chained wall corners. While a corner is dragged, it previews a connector back to the
 * corner it was spawned from, prices that wall run and checks the spot. Once paid for, in gold or
 * through a skulls dialog that Update polls, it fills the gap with evenly spaced wall pieces, one
 * every 0.1 seconds, and then spawns the next moving corner linked back to itself. Dropping a
 * corner onto an existing corner destroys the moving one and makes the existing corner build the
 * run instead. Each corner has a GUID connection id, and each wall stores "startId+endId", so
 * isWallConnectedToThis can tell which corners a wall belongs to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingWallCorner : Building
{
	/// <summary>
	/// Corner this one was spawned from; both the connector preview and the wall run stretch from
	/// it to this corner. It is null for an unlinked first corner.
	/// </summary>
	public BuildingWallCorner ConnectToCorner;

	/// <summary>
	/// Existing corner that this moving corner overlaps, as found by _AttachAnchors. When set,
	/// PlaceBuilding hands the wall run to that corner instead of buying this one.
	/// </summary>
	private BuildingWallCorner NextWallCorner;

	/// <summary>
	/// Dialog opened by useSkulls; Update polls it each frame while the Unity object still exists.
	/// </summary>
	private UseSkullsDialog _useSkullsDialog;

	private WaitForSeconds _spawnWait;

	private GameObject _wallConnector;

	/// <summary>
	/// Set by IsEnougnSpaceForNewWall when current gold can't cover _nTotalWallCost, which makes
	/// PlaceBuilding price the corner in skulls.
	/// </summary>
	private bool _bAreSkullsRequired;

	/// <summary>
	/// Wall positions queued by SetupNewWalls and consumed front-first by SpawnWalls.
	/// </summary>
	private List<Vector3> _spawnPoses;

	private int _nCornerCost;

	private int _nWallCost;

	/// <summary>
	/// Cost of the run being previewed, recomputed in CheckMoving from the distance to
	/// ConnectToCorner.
	/// </summary>
	private int _nTotalWallCost;

	/// <summary>
	/// Cost handed over when a moving corner is dropped onto this existing corner;
	/// ConnectCorner(Vector3, Vector3) checks it against gold.
	/// </summary>
	private int _nConnectWallCost;

	private int _nDefensivePointsCost;

	private int _nTotalDefensivePointsCost;

	/// <summary>
	/// True while a skulls purchase is pending, so ConnectCorner(Vector3, Vector3) does not open a
	/// second dialog.
	/// </summary>
	private bool _bBuyingWithSkulls;

	/// <summary>
	/// Copied from playSfx in PlaceBuilding. When false, buyed skips the construction sound and
	/// neither assigns an id nor continues the chain.
	/// </summary>
	private bool _bBuilyByMySelf = true;

	/// <summary>
	/// Guards the one-time placement steps at the top of buyed; it is set just before buyed is
	/// called after payment.
	/// </summary>
	private bool _bCheckResult;

	/// <summary>
	/// Cleared when only the defensive-point limit blocks placement, which lets MoveTo keep the new
	/// position instead of reverting.
	/// </summary>
	private bool _bCanBuyWall = true;

	/// <summary>
	/// Position of ConnectToCorner when the run was last measured; the start of the wall run.
	/// </summary>
	private Vector3 _sNewPos = Vector3.zero;

	/// <summary>
	/// Position of this corner when the run was last measured; the end of the wall run.
	/// </summary>
	private Vector3 _oldPos = Vector3.zero;

	/// <summary>
	/// Unit direction of the last run; CreateNewCorner uses it to place the next corner beyond this
	/// one.
	/// </summary>
	private Vector3 _prevFront = Vector3.zero;

	private string _sWallConnectionId = string.Empty;

	/// <summary>
	/// Length of one wall piece; a run is split into ceil(distance / 2.2) segments.
	/// </summary>
	private float _wallLength = 2.2f;

	private bool _bAreSkullsConnected;

	/// <summary>
	/// True while subscribed to onNewBuildingDataAdded, waiting for this corner's data to be
	/// registered.
	/// </summary>
	private bool _bIsNewWall;

	protected override void Awake()
	{
		base.Awake();
		// Corners start at the shared wall level, while the costs below use level 1 prices.
		InitLevel = GameManager.Instance.GetWallLevel();
		_nCornerCost = BuildingManager.Instance.GetPriceForLevel(eBuildingType.WALL_CORNER, 1);
		_nWallCost = BuildingManager.Instance.GetPriceForLevel(eBuildingType.WALL, 1);
		_nDefensivePointsCost = BuildingManager.Instance.GetDefensivePointsFromWall(eBuildingType.WALL);
	}

	/// <summary>
	/// Handles two cases. If _AttachAnchors found an existing corner under this one, this corner is
	/// discarded and the existing corner builds the walls. Otherwise this corner must be the moved
	/// building, placeable and not yet started, and it is bought.
	/// </summary>
	public override void PlaceBuilding(bool _bCanBuy, bool playSfx)
	{
		_bBuilyByMySelf = playSfx;
		if (NextWallCorner == null)
		{
			if (BuildingManager.Instance == null || BuildingManager.Instance.MovedBuilding == null)
			{
				return;
			}
			if ((bool)BuildingManager.Instance.MovedBuilding.GetComponent<Building>() && this == BuildingManager.Instance.MovedBuilding.GetComponent<Building>() && CanPlace() && !buildingStarted)
			{
				int priceForLevel = BuildingManager.Instance.GetPriceForLevel(buildingType, 1);
				InGameCurrency priceCurrency = BuildingManager.Instance.TypeToCurrency(buildingType);
				bool flag = GameManager.Instance.GetTotalGold() >= priceForLevel;
				// When the whole run is unaffordable in gold, the corner price is checked against
				// skulls instead. A skulls shortfall opens the not-enough-skulls dialog with the
				// missing amount, and nothing is placed.
				if (_bAreSkullsRequired)
				{
					priceCurrency = InGameCurrency.SKULLS;
					flag = GameManager.Instance.GetSkulls() >= priceForLevel;
				}
				if (!flag)
				{
					if (priceCurrency == InGameCurrency.SKULLS)
					{
						GUIManager.Instance.ShowNotEnoughSkullsDialog(priceForLevel - GameManager.Instance.GetSkulls());
					}
					else
					{
						string test6 = Language.Get("NOT_ENOUGH_GOLD");
						GUIManager.Instance.ShowImportantMessage(ref test6);
					}
					return;
				}
				// Gold is spent at once. Any other currency goes through the skulls dialog, and
				// CheckSkullsDialog finishes the purchase later.
				if (priceCurrency == InGameCurrency.GOLD)
				{
					GameManager.Instance.SpendGold(priceForLevel);
					_bCheckResult = true;
					buildingStarted = true;
					buyed();
				}
				else
				{
					_bBuyingWithSkulls = true;
					useSkulls();
				}
			}
		}
		else
		{
			// The moving corner is removed, and the existing corner takes over its start corner
			// and cost, then measures the run from that start to itself.
			BuildingManager.Instance.DestroyBuilding(this);
			if (ConnectToCorner != null)
			{
				NextWallCorner.ConnectToCorner = ConnectToCorner;
				// A zero cost leaves the existing corner's previous _nConnectWallCost in place.
				if (_nTotalWallCost > 0)
				{
					NextWallCorner._nConnectWallCost = _nTotalWallCost;
				}
				NextWallCorner.ConnectCorner(_sNewPos, NextWallCorner.transform.position);
			}
			else
			{
				// Without a start corner there is no run to build, so the existing corner only
				// spawns a new moving corner from itself.
				NextWallCorner.CreateNewCorner();
			}
		}
		if (ConstructionHighlight != null)
		{
			UnityEngine.Object.Destroy(ConstructionHighlight);
		}
	}

	/// <summary>
	/// Opens the gold dialog for the gold shortfall: the connect cost when finishing a handed-over
	/// run, otherwise the previewed run cost. For example, a run cost of 150 with 100 gold gives
	/// 50.
	/// </summary>
	public void useSkulls()
	{
		int num = 0;
		num = ((!_bAreSkullsConnected) ? (_nTotalWallCost - GameManager.Instance.GetTotalGold()) : (_nConnectWallCost - GameManager.Instance.GetTotalGold()));
		UIPanel panel = GUIManager.Instance.ShowNotEnoughGoldDialog(num);
		_useSkullsDialog = panel.GetComponent<UseSkullsDialog>();
	}

	/// <summary>
	/// Finalises a paid corner. The guarded block runs once per purchase: it stops moving, starts
	/// construction while the level is still 0 and releases the blocker area. The rest runs on
	/// every call.
	/// </summary>
	public void buyed()
	{
		if (_bCheckResult)
		{
			BuildingManager.Instance.MovedBuilding = null;
			Moving = false;
			if (Level <= 0)
			{
				if (_bBuilyByMySelf)
				{
					AudioManager.sharedInstance.PlaySound(constructionSound, base.gameObject, AudioRolloffMode.Linear, 15f, 50f);
				}
				BeginUpgrading();
			}
			Placed = true;
			BuildingManager.Instance.SetMoving(false);
			if (cachedCollider != null && BlockerManager.Instance != null && Data != null && Data.IdHash != -1)
			{
				BlockerManager.Instance.RequestAreaAction(Data.IdHash, false);
			}
			_bCheckResult = false;
		}
		canMove = false;
		if (_wallConnector != null)
		{
			UnityEngine.Object.Destroy(_wallConnector);
		}
		if (_bBuilyByMySelf)
		{
			// The id is assigned once and then kept, so walls built later on either side of this
			// corner still match it.
			if (Data != null && Data.wallConnectionID == string.Empty)
			{
				Data.wallConnectionID = Guid.NewGuid().ToString();
			}
			// A linked corner gets its wall run now; an unlinked first corner goes straight to
			// spawning the next corner.
			if (ConnectToCorner != null)
			{
				ConnectCorner();
			}
			else
			{
				CreateNewCorner();
			}
		}
		// Called after the chain step; for data the manager doesn't know yet, UpdateData defers
		// the push until it is registered.
		UpdateData();
	}

	/// <summary>
	/// Entry point used when a moving corner is dropped onto this one: v is the start corner's
	/// position and p is this corner's. If the handed-over cost exceeds gold and no skulls purchase
	/// is pending, the dialog opens, and CheckSkullsDialog calls ConnectCorner() after Apply.
	/// </summary>
	public void ConnectCorner(Vector3 v, Vector3 p)
	{
		_sNewPos = v;
		_oldPos = p;
		if (!_bBuyingWithSkulls && _nConnectWallCost > GameManager.Instance.GetTotalGold())
		{
			_bAreSkullsConnected = true;
			useSkulls();
		}
		else
		{
			ConnectCorner();
		}
	}

	public void ConnectCorner()
	{
		// Clearing the pending-skulls mode makes a later drop check gold again.
		_bAreSkullsConnected = false;
		if (ConnectToCorner != null && Data != null && ConnectToCorner.Data != null)
		{
			// The wall id joins the start corner's id and this corner's id with '+', which
			// isWallConnectedToThis splits again.
			_sWallConnectionId = ConnectToCorner.Data.wallConnectionID + "+" + Data.wallConnectionID;
			SetupNewWalls();
		}
	}

	/// <summary>
	/// Removes the subscription made by UpdateData if the data never arrived, and destroys the
	/// connector preview, which is a separate object.
	/// </summary>
	public override void OnDestroy()
	{
		if (_bIsNewWall)
		{
			BuildingManager.onNewBuildingDataAdded -= OnDataAdded;
		}
		base.OnDestroy();
		if (_wallConnector != null)
		{
			UnityEngine.Object.Destroy(_wallConnector);
		}
	}

	/// <summary>
	/// Spawns the next moving corner linked back to this one, unless the run's defensive points
	/// would push the total over the maximum.
	/// </summary>
	public void CreateNewCorner()
	{
		if (_nDefensivePointsCost > 0 && BuildingManager.Instance.GetUsedDefensivePoints() + _nTotalDefensivePointsCost > BuildingManager.Instance.GetMaxDefensivePoints())
		{
			return;
		}
		BuildingWallCorner buildingWallCorner = null;
		Vector3 scale = Vector3.one;
		Quaternion rotation = default(Quaternion);
		Vector3 zero = Vector3.zero;
		// The offset is three half-depths of the collider along the last run direction, or along
		// negative x for a corner with no run yet. For example, extents.z 0.5 and direction
		// (1,0,0) put the new corner 1.5 units further along x.
		if (cachedCollider != null)
		{
			zero = base.gameObject.transform.position;
			if (_prevFront != Vector3.zero)
			{
				zero = zero + _prevFront * cachedCollider.bounds.extents.z * 3f;
			}
			else
			{
				zero.x -= cachedCollider.bounds.extents.z * 3f;
			}
		}
		GameObject gameObject = BuildingManager.Instance.RequestBuilding(eBuildingType.WALL_CORNER, ref zero, ref rotation, ref scale);
		if ((bool)gameObject)
		{
			buildingWallCorner = gameObject.GetComponent<BuildingWallCorner>();
			if (buildingWallCorner != null)
			{
				buildingWallCorner.ConnectToCorner = this;
				// Hit points use this corner's type at the global wall level.
				int hitPoints = BuildingManager.Instance.GetBuildingHitPointsMax(buildingType, GameManager.Instance.GetWallLevel());
				buildingWallCorner.maxHitpoints = hitPoints;
				buildingWallCorner.Hitpoints = hitPoints;
				// Making it the moved building hands it to the player for placement.
				BuildingManager.Instance.MovedBuilding = gameObject;
				buildingWallCorner.Moving = true;
				// Passing checkAnchors false makes MoveTo snap through TransformM_WC.
				buildingWallCorner.MoveTo(zero, false);
				BuildingManager.Instance.SetMoving(true);
			}
			else
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		else
		{
			Debug.Log("Build Returned Null - No New Corner");
		}
	}

	private void IsEnougnSpaceForNewWall()
	{
		_bCanBuyWall = true;
		if (canPlace)
		{
			// For example, a run cost of 120 with 100 gold sets skulls-required; a cost of 0 never
			// does.
			_bAreSkullsRequired = _nTotalWallCost > 0 && GameManager.Instance.GetTotalGold() < _nTotalWallCost;
			// Over the defensive-point limit the spot is refused, but _bCanBuyWall is cleared, so
			// MoveTo keeps the corner where the player dragged it.
			if (_nTotalDefensivePointsCost > 0 && BuildingManager.Instance.GetUsedDefensivePoints() + _nTotalDefensivePointsCost > BuildingManager.Instance.GetMaxDefensivePoints())
			{
				canPlace = false;
				_bCanBuyWall = false;
			}
		}
	}

	/// <summary>
	/// Checks the current spot of a moving corner and finds any existing corner it overlaps; the
	/// results go to canPlace and NextWallCorner.
	/// </summary>
	protected override void _AttachAnchors(bool moving = false)
	{
		if (!Moving)
		{
			return;
		}
		canPlace = true;
		bFirstWall = false;
		Vector3 position = base.gameObject.transform.position;
		// Positions at or below 0.25 height are never placeable.
		if (position.y <= 0.25f)
		{
			canPlace = false;
		}
		NextWallCorner = null;
		if (cachedCollider != null)
		{
			// First pass: when a start corner exists, any overlapping corner other than that start
			// becomes the snap target, and the last match wins.
			for (int i = 0; i < Building.AllInstances.Count; i++)
			{
				Building building = Building.allInstances[i];
				if ((bool)building && !(building == this) && building.buildingType == eBuildingType.WALL_CORNER && cachedCollider.bounds.Intersects(building.cachedCollider.bounds) && !building.cachedTransform.IsChildOf(cachedTransform) && ConnectToCorner != null && ConnectToCorner.cachedCollider != null && building.cachedCollider != ConnectToCorner.cachedCollider)
				{
					NextWallCorner = building as BuildingWallCorner;
					bFirstWall = true;
				}
			}
			// Second pass over every overlapping building. The start corner refuses the spot, and
			// another corner becomes the target if none was found. Walls are allowed only when
			// they belong to the target corner, and anything else refuses the spot.
			for (int j = 0; j < Building.AllInstances.Count; j++)
			{
				Building building2 = Building.allInstances[j];
				if (!building2 || building2 == this || building2.cachedTransform.IsChildOf(cachedTransform) || !cachedCollider.bounds.Intersects(building2.cachedCollider.bounds))
				{
					continue;
				}
				if (building2.buildingType == eBuildingType.WALL_CORNER)
				{
					if (ConnectToCorner != null && ConnectToCorner.cachedCollider != null && building2.cachedCollider == ConnectToCorner.cachedCollider)
					{
						canPlace = false;
					}
					else if (NextWallCorner == null)
					{
						bFirstWall = true;
						NextWallCorner = building2 as BuildingWallCorner;
					}
				}
				else if (building2.buildingType == eBuildingType.WALL)
				{
					if (NextWallCorner != null && building2.HasData)
					{
						if (!NextWallCorner.isWallConnectedToThis(building2.Data.wallConnectionID))
						{
							canPlace = false;
						}
					}
					else
					{
						canPlace = false;
					}
				}
				else
				{
					canPlace = false;
				}
			}
		}
		// Third pass over the connector preview's bounds: any building on the run other than the
		// two end corners refuses the spot. Walls tied to the target corner but not to the start
		// corner are the exception. MoveTo sets the preview to null while calling this, so this
		// pass is skipped there.
		if (canPlace && _wallConnector != null && _wallConnector.GetComponent<Collider>() != null && base.gameObject.GetComponent<Collider>() != null && ConnectToCorner != null && ConnectToCorner.GetComponent<Collider>() != null)
		{
			for (int k = 0; k < Building.AllInstances.Count; k++)
			{
				Building building3 = Building.allInstances[k];
				if (!building3 || building3.cachedGameObject == null || building3.cachedCollider == ConnectToCorner.cachedCollider || building3.cachedCollider == cachedCollider || (NextWallCorner != null && NextWallCorner.cachedCollider != null && (building3.cachedCollider == NextWallCorner.cachedCollider || (building3.buildingType == eBuildingType.WALL && building3.HasData && NextWallCorner.isWallConnectedToThis(building3.Data.wallConnectionID) && ConnectToCorner != null && !ConnectToCorner.isWallConnectedToThis(building3.Data.wallConnectionID)))) || !building3.cachedCollider.bounds.Intersects(_wallConnector.GetComponent<Collider>().bounds))
				{
					continue;
				}
				canPlace = false;
				break;
			}
		}
		Vector3 position2 = cachedTransform.position;
		if (position2.y <= 0.25f)
		{
			canPlace = false;
		}
		if (canPlace)
		{
			canPlace = Building.BuildingColliderTest(cachedCollider);
		}
		// All four top corners of the bounds need build surface within 10 units below; one corner
		// hanging over an edge fails the whole spot.
		if (canPlace)
		{
			Vector3[] array3 = new Vector3[4];
			array3[0] = cachedCollider.bounds.max;
			array3[1] = array3[0];
			array3[1].x = cachedCollider.bounds.min.x;
			array3[2] = cachedCollider.bounds.min;
			array3[2].y = cachedCollider.bounds.max.y;
			array3[3] = array3[2];
			array3[3].x = cachedCollider.bounds.max.x;
			for (int m = 0; m < 4; m++)
			{
				Ray ray = new Ray(array3[m], Vector3.down);
				if (!Physics.Raycast(ray, 10f, BuildCollisionLayer))
				{
					canPlace = false;
				}
			}
		}
		// In the tutorial, the global highlight colours show red for blocked and blue for
		// placeable.
		if (GameManager.Instance.CurrentLevel.LevelType == LevelType.Tutorial)
		{
			Shader.SetGlobalColor("_BuildingHighlightColor", (!canPlace) ? new Color(1f, 0f, 0f, 0.5f) : new Color(0.27450982f, 0.21568628f, 0.78431374f, 0.8f));
			Shader.SetGlobalColor("_BuildingNotHighlightColor", new Color(0.75f, 0f, 0f, (!canPlace) ? 0.5f : 0f));
		}
		IsEnougnSpaceForNewWall();
		// The connector is recoloured only when canPlace changes: green when placeable, red when
		// blocked.
		if (prevCanPlace == canPlace)
		{
			return;
		}
		if (_wallConnector != null)
		{
			Renderer componentInChildren = _wallConnector.GetComponentInChildren<Renderer>();
			if (componentInChildren != null && componentInChildren.material != null)
			{
				if (canPlace)
				{
					componentInChildren.material.SetColor("_Color", new Color(0f, 1f, 0f, 1f));
				}
				else
				{
					componentInChildren.material.SetColor("_Color", new Color(1f, 0f, 0f, 1f));
				}
			}
		}
		prevCanPlace = canPlace;
	}

	protected override void Update()
	{
		base.Update();
		if ((bool)_useSkullsDialog)
		{
			CheckSkullsDialog();
		}
		if (Moving)
		{
			CheckMoving();
		}
	}

	/// <summary>
	/// Rebuilds the connector preview and the run price only when either end has moved since the
	/// last check.
	/// </summary>
	private void CheckMoving()
	{
		if (Moving && ConnectToCorner != null && ConnectToCorner.cachedCollider != null && cachedCollider != null)
		{
			if (_sNewPos != ConnectToCorner.cachedTransform.position || _oldPos != cachedTransform.position)
			{
				_sNewPos = ConnectToCorner.cachedTransform.position;
				_oldPos = base.transform.position;
				if (_wallConnector == null)
				{
					// The preview is loaded from Resources once, then reused until the corner is
					// bought or destroyed.
					_wallConnector = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("WallConnector"));
				}
				if (_wallConnector != null)
				{
					float num = Vector3.Distance(_sNewPos, _oldPos);
					_prevFront = _sNewPos - _oldPos;
					_prevFront.Normalize();
					// The connector sits halfway between the two ends, faces along the run and is
					// stretched to the distance minus one wall length.
					Vector3 position = _sNewPos - _prevFront * (num * 0.5f);
					_wallConnector.transform.position = position;
					_wallConnector.transform.forward = _prevFront;
					Vector3 localScale = _wallConnector.transform.localScale;
					localScale.z = num - _wallLength;
					_wallConnector.transform.localScale = localScale;
					// The wall count is the segment count minus one, since corners take the ends.
					// For example, distance 5 gives ceil(5 / 2.2) = 3 segments and 2 walls, so a
					// new corner costs cornerCost + 2 × wallCost and uses 3 shares of defensive
					// points. Ending on an existing corner drops the corner cost and one share.
					int num2 = Mathf.CeilToInt(num / _wallLength) - 1;
					// A zero distance gives -1, which is clamped to no walls.
					if (num2 < 0)
					{
						num2 = 0;
					}
					if (NextWallCorner == null)
					{
						_nTotalWallCost = _nCornerCost + _nWallCost * num2;
						_nTotalDefensivePointsCost = _nDefensivePointsCost * (num2 + 1);
					}
					else
					{
						_nTotalWallCost = _nWallCost * num2;
						_nTotalDefensivePointsCost = _nDefensivePointsCost * num2;
					}
					WallChecker component = _wallConnector.GetComponent<WallChecker>();
					if (component != null)
					{
						component.SetCost(_nTotalWallCost);
						component.SetDefensivePointCost(_nTotalDefensivePointsCost);
					}
				}
			}
		}
	}

	/// <summary>
	/// Apply spends all remaining gold and finishes whichever purchase opened the dialog. Close
	/// destroys the moved building and what is linked to it, or the start corner when nothing is
	/// being moved.
	/// </summary>
	private void CheckSkullsDialog()
	{
		if (!_useSkullsDialog)
		{
			return;
		}
		if (_useSkullsDialog.WasApplyClicked)
		{
			GameManager.Instance.SpendGold(GameManager.Instance.GetTotalGold());
			_bCheckResult = true;
			buildingStarted = true;
			_bBuyingWithSkulls = false;
			if (!_bAreSkullsConnected)
			{
				buyed();
			}
			else
			{
				ConnectCorner();
			}
		}
		else if (_useSkullsDialog.WasCloseClicked)
		{
			if (BuildingManager.Instance.MovedBuilding != null)
			{
				BuildingManager.Instance.DestroyBuildingWithLinked(BuildingManager.Instance.MovedBuilding.GetComponent<Building>());
			}
			else
			{
				BuildingManager.Instance.DestroyBuildingWithLinked(ConnectToCorner);
			}
		}
	}

	/// <summary>
	/// Splits the run into equal segments, queues a wall at each inner point, then starts
	/// SpawnWalls. For example, distance 5 gives 3 segments of about 1.67, so walls go at 1.67 and
	/// 3.33 from the start corner.
	/// </summary>
	private void SetupNewWalls()
	{
		if (Data == null || _sWallConnectionId == string.Empty)
		{
			return;
		}
		float num = Vector3.Distance(_sNewPos, _oldPos);
		int num2 = Mathf.CeilToInt(num / _wallLength);
		float num3 = num / (float)num2;
		// The direction now points from the start corner toward this one and is flattened, so
		// CreateNewCorner continues the chain beyond this corner.
		_prevFront = _oldPos - _sNewPos;
		_prevFront.y = 0f;
		_prevFront.Normalize();
		if (_spawnPoses == null)
		{
			_spawnPoses = new List<Vector3>(num2);
		}
		else
		{
			_spawnPoses.Clear();
			_spawnPoses.Capacity = num2;
		}
		for (int i = 1; i < num2; i++)
		{
			Vector3 vector = _sNewPos + _prevFront * (num3 * (float)i);
			int layerMask = 1 << LayerMask.NameToLayer("Ground");
			// Each point is dropped onto the Ground layer by casting down from 10 units above;
			// without a hit it keeps its original height.
			vector.y += 10f;
			Ray ray = new Ray(vector, Vector3.down);
			RaycastHit hitInfo;
			if (Physics.Raycast(ray, out hitInfo, 20f, layerMask))
			{
				Vector3 point = hitInfo.point;
				vector.y = point.y;
			}
			else
			{
				vector.y -= 10f;
			}
			_spawnPoses.Add(vector);
		}
		if (_spawnWait == null)
		{
			_spawnWait = new WaitForSeconds(0.1f);
		}
		StartCoroutine(SpawnWalls());
	}

	/// <summary>
	/// Data the manager doesn't know yet is not pushed. Instead this subscribes once, and
	/// OnDataAdded pushes when the matching id is registered.
	/// </summary>
	public override void UpdateData(bool doPush = true, bool forceFullPush = false)
	{
		if (BuildingManager.Instance == null)
		{
			return;
		}
		if (BuildingManager.Instance.GetBuildingDataById(Data.Id) != null)
		{
			base.UpdateData(doPush, forceFullPush);
		}
		else if (!_bIsNewWall)
		{
			BuildingManager.onNewBuildingDataAdded += OnDataAdded;
			_bIsNewWall = true;
		}
	}

	public void OnDataAdded(BuildingData _data)
	{
		// Unity's overloaded null check catches a destroyed corner that is still subscribed.
		if (this == null)
		{
			return;
		}
		if (_data != null && Data != null && _data.Id == Data.Id)
		{
			Debug.Log("Rebuild New added data in wallAwake");
			base.UpdateData();
			BuildingManager.onNewBuildingDataAdded -= OnDataAdded;
			_bIsNewWall = false;
		}
	}

	/// <summary>
	/// Upgrading one piece upgrades the whole wall. Every other wall-class building at or below
	/// this level moves to level + 1 with full hit points, and the global wall level is raised. For
	/// example, at level 2, all level 1 and level 2 walls become level 3.
	/// </summary>
	protected override void StartUpgrade(bool _local)
	{
		int level = Level;
		for (int i = 0; i < Building.AllInstances.Count; i++)
		{
			if (Building.AllInstances[i] != null && Building.AllInstances[i] != this && Building.AllInstances[i].buildingClass == eBuildingClass.WALL && Building.AllInstances[i].Level <= level)
			{
				Building.AllInstances[i].Level = level + 1;
				int hitPoints = BuildingManager.Instance.GetBuildingHitPointsMax(Building.AllInstances[i].buildingType, level + 1);
				Building.AllInstances[i].maxHitpoints = hitPoints;
				Building.AllInstances[i].Hitpoints = hitPoints;
				Building.AllInstances[i].UpdateData();
			}
		}
		int num4 = level + 1;
		if (num4 > GameManager.Instance.GetWallLevel())
		{
			GameManager.Instance.SetWallLevel(num4);
		}
	}

	/// <summary>
	/// Snaps a dragged position against buildings within 6 units: onto the centre of the nearest
	/// corner, or pushed away from any other building. For example, extents of 0.5 give a margin of
	/// 0.75 and a reach of 1.5, so a point 1 unit from a wall's surface ends 0.75 from it. Beyond
	/// the reach, the position is returned unchanged.
	/// </summary>
	private Vector3 TransformM_WC(Vector3 newPos)
	{
		if (cachedCollider == null)
		{
			return newPos;
		}
		float num = Mathf.Max(cachedCollider.bounds.extents.x, cachedCollider.bounds.extents.z) * 1.5f;
		float num2 = num * 2f;
		float num3 = float.MaxValue;
		Collider collider = null;
		Vector3 vector = Vector3.zero;
		bool flag = false;
		for (int i = 0; i < Building.AllInstances.Count; i++)
		{
			if (Building.AllInstances[i] == null || Building.AllInstances[i].cachedCollider == null || Building.AllInstances[i] == this || Building.AllInstances[i] == ConnectToCorner)
			{
				continue;
			}
			if (Vector3.Distance(Building.AllInstances[i].cachedTransform.position, newPos) > 6f)
			{
				continue;
			}
			Collider buildingCollider = Building.AllInstances[i].cachedCollider;
			Vector3 vector2 = buildingCollider.ClosestPointOnBounds(newPos);
			float num4 = Vector3.Distance(vector2, newPos);
			// The nearest distance only shrinks, so once a building is within reach, every later
			// match is too.
			if (!(num3 > num4))
			{
				continue;
			}
			num3 = num4;
			vector = vector2;
			if (!(num3 < num2))
			{
				continue;
			}
			collider = buildingCollider;
			if (Building.AllInstances[i].buildingType == eBuildingType.WALL_CORNER)
			{
				flag = true;
			}
			else
			{
				flag = false;
			}
		}
		if (collider != null && vector != Vector3.zero)
		{
			if (flag)
			{
				return collider.transform.position;
			}
			Vector3 vector3 = newPos - vector;
			vector3.Normalize();
			vector += vector3 * num;
			return vector;
		}
		return newPos;
	}

	/// <summary>
	/// Finds the grid blocker with the nearest bounds, then the nearest edge of its triangle mesh.
	/// It returns the projection onto that edge, pushed 1.5 collider half-widths further in the
	/// direction from the position to the edge. Without a blocker or valid triangles, the position
	/// is returned unchanged.
	/// </summary>
	private Vector3 TransformM_FW(Vector3 newPos)
	{
		if (BlockerManager.Instance == null)
		{
			return newPos;
		}
		List<GridBlocker> allGridBlockers = BlockerManager.Instance.GetAllGridBlockers();
		float num = float.MaxValue;
		GridBlocker gridBlocker = null;
		Vector3 zero = Vector3.zero;
		for (int i = 0; i < allGridBlockers.Count; i++)
		{
			if (allGridBlockers[i] == null || allGridBlockers[i].cachedCollider == null)
			{
				continue;
			}
			Vector3 vector = allGridBlockers[i].cachedCollider.ClosestPointOnBounds(newPos);
			float num2 = Vector3.Distance(vector, newPos);
			if (num > num2)
			{
				zero = vector;
				num = num2;
				gridBlocker = allGridBlockers[i];
			}
		}
		if (gridBlocker != null && gridBlocker.gameObject != null)
		{
			num = float.MaxValue;
			zero = Vector3.zero;
			Vector3 vector2 = Vector3.zero;
			Vector3 vector3 = Vector3.zero;
			// Triangle indices come in threes, and all three edges of each triangle are tested.
			if (gridBlocker.vertices != null && gridBlocker.triangles != null && gridBlocker.triangles.Length % 3 == 0)
			{
				for (int j = 0; j < gridBlocker.triangles.Length; j += 3)
				{
					Vector3 vector4 = gridBlocker.vertices[gridBlocker.triangles[j]];
					Vector3 vector5 = gridBlocker.vertices[gridBlocker.triangles[j + 1]];
					Vector3 vector6 = gridBlocker.vertices[gridBlocker.triangles[j + 2]];
					float num3 = ToolKit.DistancePointLine(newPos, vector4, vector5);
					if (num3 < num)
					{
						vector2 = vector4;
						vector3 = vector5;
						num = num3;
					}
					num3 = ToolKit.DistancePointLine(newPos, vector5, vector6);
					if (num3 < num)
					{
						vector2 = vector5;
						vector3 = vector6;
						num = num3;
					}
					num3 = ToolKit.DistancePointLine(newPos, vector6, vector4);
					if (num3 < num)
					{
						vector2 = vector6;
						vector3 = vector4;
						num = num3;
					}
				}
				zero = ToolKit.ProjectPointLine(newPos, vector2, vector3);
				if (cachedCollider != null)
				{
					Vector3 vector7 = zero - newPos;
					vector7.Normalize();
					zero += vector7 * cachedCollider.bounds.extents.x * 1.5f;
				}
				return zero;
			}
		}
		return newPos;
	}

	/// <summary>
	/// Rounds to the grid, then shifts so the collider centre, or the centre anchor, lands on the
	/// point. It snaps with TransformM_FW when checkAnchors is true and TransformM_WC otherwise. A
	/// refused spot reverts to the previous position, unless only the defensive-point limit refused
	/// it.
	/// </summary>
	public override void MoveTo(Vector3 newPos, bool checkAnchors, bool snaptoGrid = true)
	{
		// With gridSize 1, x 3.4 rounds to 3 and z 2.6 rounds to 3; height is kept.
		Vector3 vector = ((!snaptoGrid) ? newPos : new Vector3((float)Mathf.RoundToInt(newPos.x / BuildingManager.gridSize) * BuildingManager.gridSize, newPos.y, (float)Mathf.RoundToInt(newPos.z / BuildingManager.gridSize) * BuildingManager.gridSize));
		if ((bool)cachedCollider)
		{
			vector = ((!centerAnchor) ? (vector - new Vector3(cachedCollider.bounds.center.x - cachedTransform.position.x, 0f, cachedCollider.bounds.center.z - cachedTransform.position.z)) : (vector - new Vector3(cachedCollider.bounds.center.x - cachedTransform.position.x - centerAnchor.transform.localPosition.x, 0f, cachedCollider.bounds.center.z - cachedTransform.position.z - centerAnchor.transform.localPosition.z)));
		}
		if (checkAnchors)
		{
			if (BuildingManager.Instance != null && BuildingManager.Instance.MovedBuilding != null && BuildingManager.Instance.MovedBuilding.GetComponent<Building>() == this)
			{
				Vector3 position = base.gameObject.transform.position;
				base.gameObject.transform.position = TransformM_FW(vector);
				// Setting the preview to null for the check skips the connector pass in
				// _AttachAnchors.
				GameObject gameObject = _wallConnector;
				_wallConnector = null;
				_AttachAnchors();
				_wallConnector = gameObject;
				if (!canPlace && _bCanBuyWall)
				{
					base.gameObject.transform.position = position;
				}
			}
		}
		else if (BuildingManager.Instance != null && BuildingManager.Instance.MovedBuilding != null && BuildingManager.Instance.MovedBuilding.GetComponent<Building>() == this)
		{
			Vector3 position2 = base.gameObject.transform.position;
			base.gameObject.transform.position = TransformM_WC(vector);
			GameObject gameObject2 = _wallConnector;
			_wallConnector = null;
			_AttachAnchors();
			_wallConnector = gameObject2;
			if (!canPlace && _bCanBuyWall)
			{
				base.gameObject.transform.position = position2;
			}
		}
	}

	public override void StartMove()
	{
		base.StartMove();
	}

	/// <summary>
	/// Walls carry "startId+endId"; this returns true when either part equals this corner's id. A
	/// corner without data matches nothing.
	/// </summary>
	public bool isWallConnectedToThis(string wallLinks)
	{
		if (Data != null)
		{
			string[] array = wallLinks.Split('+');
			foreach (string text in array)
			{
				if (text == Data.wallConnectionID)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Builds one queued wall every 0.1 seconds. Each wall faces this corner, turned 90 degrees
	/// with no roll, and is placed without sound, carrying the run id. Once the queue is empty, the
	/// next corner is spawned.
	/// </summary>
	private IEnumerator SpawnWalls()
	{
		while (_spawnPoses.Count > 0)
		{
			Vector3 pos = _spawnPoses[0];
			// A zero position is skipped, but it is still removed from the queue.
			if (pos != Vector3.zero)
			{
				Vector3 scale = Vector3.one;
				Quaternion rot = default(Quaternion);
				GameObject gameObject = BuildingManager.Instance.RequestBuilding(eBuildingType.WALL, ref pos, ref rot, ref scale);
				if (gameObject != null)
				{
					BuildingWall component = gameObject.GetComponent<BuildingWall>();
					if (component != null)
					{
						component.transform.LookAt(_oldPos);
						component.transform.Rotate(0f, 90f, 0f);
						Vector3 eulerAngles = component.transform.eulerAngles;
						eulerAngles.z = 0f;
						component.transform.eulerAngles = eulerAngles;
						int hitPoints = BuildingManager.Instance.GetBuildingHitPointsMax(eBuildingType.WALL, GameManager.Instance.GetWallLevel());
						component.maxHitpoints = hitPoints;
						component.Hitpoints = hitPoints;
						component.Moving = true;
						component.MoveTo(pos, false);
						component.Data.Position = component.gameObject.transform.position;
						component.Data.Rotation = component.gameObject.transform.rotation;
						component.Data.wallConnectionID = _sWallConnectionId;
						component.PlaceBuilding(true, false);
					}
				}
			}
			_spawnPoses.RemoveAt(0);
			yield return _spawnWait;
		}
		CreateNewCorner();
	}
}
