/*
 * Starts placement of a new building when clicked. A coroutine checks in turn whether the type can
 * be built, defensive points, the price in gold or skulls and a free carpenter, opening dialogs
 * that may let the player make up a shortfall and re-checking once they close. If all pass, it
 * requests the building, shifts it to a free ground spot, sets its hit points and hands it to
 * build mode as the moved building. _isProcessing blocks further clicks while the coroutine runs.
 */
using System.Collections;
using UnityEngine;

public class BuildBuildingButton
	: MonoBehaviour
{
	public eBuildingType	 buildingType;
	private bool _isProcessing;

	public void Start()
	{
		if (base.gameObject != null)
		{
			TutorialElement component = base.gameObject.GetComponent<TutorialElement>();
			if (component != null)
			{
				// Passes this button's building type on to the tutorial element's descriptor.
				component.descriptor.buildingType = buildingType;
			}
		}
	}

	public void CheckEnabled()
	{
		if (base.gameObject != null && base.gameObject.GetComponent<Collider>() != null)
		{
			UIButton component = base.gameObject.GetComponent<UIButton>();
			if (component != null)
			{
				// The button is enabled only when a BuildingManager exists, the type can be built
				// and the level-1 price does not exceed total gold; each branch calls UpdateColor
				// so the look follows the new state.
				if (BuildingManager.Instance == null)
				{
					component.enabled = false;
					component.UpdateColor(true);
				}
				else if (BuildingManager.Instance.CanBuild(buildingType, 0))
				{
					if (BuildingManager.Instance.GetPriceForLevel(buildingType, 1) > GameManager.Instance.GetTotalGold())
					{
						component.enabled = false;
						component.UpdateColor(true);
					}
					else
					{
						component.enabled = true;
						component.UpdateColor(true);
					}
				}
				else
				{
					component.enabled = false;
					component.UpdateColor(true);
				}
			}
		}
	}

	private void OnClick()
	{
		if (!_isProcessing)
		{
			StartCoroutine(buildBuilding());
		}
	}

	private IEnumerator buildBuilding()
	{
		_isProcessing = true;
		// A successful placement below sets MovedBuilding, so further clicks return here until it
		// is cleared.
		if (BuildingManager.Instance.MovedBuilding != null)
		{
			_isProcessing = false;
			yield break;
		}

		string message = string.Empty;
		bool canBuild = true;
		if (canBuild)
		{
			canBuild = BuildingManager.Instance.CanBuild(buildingType, 0, ref message, true);
		}
		if (canBuild)
		{
			canBuild = BuildingManager.Instance.HasDefensivePoints(buildingType, 1, ref message, true);
		}
		int price = BuildingManager.Instance.GetPriceForLevel(buildingType, 1);

		if (BuildingManager.Instance.TypeToCurrency(buildingType) == InGameCurrency.GOLD)
		{
			int gold = GameManager.Instance.GetTotalGold();
			if (canBuild && price > gold)
			{
				// For example a price of 500 with 300 gold opens the dialog for the missing 200;
				// the coroutine waits each frame until it closes, then reads gold again, since it
				// may have changed.
				UIPanel goldDialog = GUIManager.Instance.ShowNotEnoughGoldDialog(price - gold);
				while (GUIManager.Instance.NotEnoughDialogOpen)
				{
					yield return null;
				}
				if (goldDialog)
				{
					Destroy(goldDialog.gameObject);
				}
				gold = GameManager.Instance.GetTotalGold();
				if (price > gold)
				{
					message = Language.Get("NOT_ENOUGH_GOLD_WHILE_BUY_INFO");
					canBuild = false;
				}
			}
		}
		else
		{
			// Types not priced in gold are paid in skulls, with the same dialog, wait and
			// re-check.
			int skulls = GameManager.Instance.GetSkulls();
			if (canBuild && price > skulls)
			{
				UIPanel skullsDialog = GUIManager.Instance.ShowNotEnoughSkullsDialog(price - skulls);
				while (GUIManager.Instance.NotEnoughDialogOpen)
				{
					yield return null;
				}
				if (skullsDialog)
				{
					Destroy(skullsDialog.gameObject);
				}
				skulls = GameManager.Instance.GetSkulls();
				if (price > skulls)
				{
					message = Language.Get("NOT_ENOUGH_SKULLS_WHILE_BUY_INFO");
					canBuild = false;
				}
			}
		}

		if (canBuild)
		{
			// The carpenter check runs only after the price passes; if none is free after the
			// dialog closes, canBuild stays false and the attempt ends with no further message.
			canBuild = BuildingManager.Instance.IsCarpenterAvailable(buildingType);
			if (!canBuild)
			{
				GUIManager.Instance.ShowMessage(Language.Get("NO_CARPENTER_AVAILABLE") + "\n\n");
				GUIManager.Instance.ShowNotEnoughCarpentersDialog();
				while (GUIManager.Instance.NotEnoughCarpentersDialogOpen)
				{
					yield return null;
				}
				canBuild = BuildingManager.Instance.IsCarpenterAvailable(buildingType);
			}
		}

		if (message.Length > 0)
		{
			GUIManager.Instance.ShowImportantMessage(ref message);
			_isProcessing = false;
		}
		else if (!canBuild)
		{
			_isProcessing = false;
		}
		else
		{
			// Without a main camera nothing is placed, but _isProcessing is still cleared at the
			// end.
			if (Camera.main != null)
			{
				GUIManager.Instance.HideCurrentInGamePanel();
				Vector3 position = ToolKit.TraceGroundCenterOfScreen();
				Quaternion rotation = Quaternion.identity;
				Vector3 scale = Vector3.one;
				if (buildingType == eBuildingType.WALL)
				{
					// The field itself is changed, so this button requests WALL_CORNER on every
					// later click too.
					buildingType = eBuildingType.WALL_CORNER;
				}
				GameObject buildingObject = BuildingManager.Instance.RequestBuilding(buildingType, ref position, ref rotation, ref scale);
				if (buildingObject)
				{
					Building building = buildingObject.GetComponent<Building>();
					if (building != null)
					{
						Collider buildingCollider = building.cachedCollider;
						if (buildingCollider != null && BlockerManager.Instance != null)
						{
							// The footprint is the collider's full width and depth, and offset is
							// the collider centre relative to the building's pivot, corrected by
							// centerAnchor; GetFreePositionFor may move position through its ref
							// parameter.
							float width = buildingCollider.bounds.extents.x * 2f;
							float depth = buildingCollider.bounds.extents.z * 2f;
							Vector3 offset = buildingCollider.bounds.center - building.cachedTransform.position;
							if (building.centerAnchor)
							{
								offset -= building.centerAnchor.localPosition;
							}
							BlockerManager.Instance.GetFreePositionFor(width, depth, offset, ref position, building);
						}
						ToolKit.DropToGround(ref position, 10f);
						int hitPoints = 0;
						// Walls take hit points for the player's current wall level, every other
						// class for level 1, and the building starts at full health.
						if (building.buildingClass == eBuildingClass.WALL)
						{
							hitPoints = BuildingManager.Instance.GetBuildingHitPointsMax(buildingType, GameManager.Instance.GetWallLevel());
						}
						else
						{
							hitPoints = BuildingManager.Instance.GetBuildingHitPointsMax(buildingType, 1);
						}
						building.maxHitpoints = hitPoints;
						building.Hitpoints = hitPoints;
						if (GameManager.Instance.GetTotalGold() >= 0)
						{
							building.gameObject.transform.Rotate(new Vector3(0f, building.rotationOffset, 0f));
							// Registering the building as MovedBuilding and setting Moving hands
							// it to placement; its data then records the placed position and
							// rotation.
							BuildingManager.Instance.MovedBuilding = buildingObject;
							building.Moving = true;
							building.MoveTo(position, false, true);
							building.Data.Position = building.gameObject.transform.position;
							building.Data.Rotation = building.gameObject.transform.rotation;
							building.UpdateData(false, false);
							GameObject highlight = Instantiate(Resources.Load("Effects/Construction_Highlight_Building")) as GameObject;
							highlight.transform.parent = building.transform;
							highlight.transform.localPosition = Vector3.zero;
							BuildingManager.Instance.SetBuildMode(true);
							building.ConstructionHighlight = highlight;
							if (Camera.main != null)
							{
								RtsCamera rtsCamera = Camera.main.GetComponent<RtsCamera>();
								if (rtsCamera)
								{
									rtsCamera.JumpTo(position, false);
								}
							}
						}
						else
						{
							// A negative gold total removes the freshly requested building instead
							// of placing it.
							BuildingManager.Instance.DestroyBuilding(building);
						}
					}
					else
					{
						Destroy(buildingObject);
					}
				}
				else
				{
					Debug.Log("Newly created building is null but shouldn't be.");
				}
			}
			_isProcessing = false;
		}
	}
}
