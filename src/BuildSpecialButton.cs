using System.Collections;
using UnityEngine;

/// <summary>
/// Build button of a special (decorative) building offered in a store. A click checks that the
/// building may be built and paid for and that a carpenter is free, plays the click particle and
/// puts a new building of that type into placing mode, as the build menu does.
/// </summary>
public class BuildSpecialButton : MonoBehaviour
{
	public eBuildingType buildingType;
	public PearlShopItem parent;
	public GameObject ClickParticleResource;

	private bool _isProcessing;

	private void OnClick()
	{
		if (!_isProcessing)
		{
			StartCoroutine(Build());
		}
	}

	private IEnumerator Build()
	{
		_isProcessing = true;
		if (BuildingManager.Instance == null || BuildingManager.Instance.MovedBuilding != null)
		{
			_isProcessing = false;
			yield break;
		}
		string message = string.Empty;
		bool canBuild = BuildingManager.Instance.CanBuild(buildingType, 0, ref message, true);
		int price = BuildingManager.Instance.GetPriceForLevel(buildingType, 1);
		if (canBuild && BuildingManager.Instance.TypeToCurrency(buildingType) == InGameCurrency.PEARLS)
		{
			// A pearl-shop building is paid in pearls once placed; pearls are bought in the store only.
			if (price > GameManager.Instance.GetGems())
			{
				message = Language.Get("PURCHASE_FAILED");
				canBuild = false;
			}
		}
		else if (canBuild)
		{
			bool gold = BuildingManager.Instance.TypeToCurrency(buildingType) == InGameCurrency.GOLD;
			int owned = gold ? GameManager.Instance.GetTotalGold() : GameManager.Instance.GetSkulls();
			if (price > owned)
			{
				// Waits for the top-up dialog, then reads the balance again.
				UIPanel dialog = gold ? GUIManager.Instance.ShowNotEnoughGoldDialog(price - owned) : GUIManager.Instance.ShowNotEnoughSkullsDialog(price - owned);
				while (GUIManager.Instance.NotEnoughDialogOpen)
				{
					yield return null;
				}
				if (dialog)
				{
					Destroy(dialog.gameObject);
				}
				owned = gold ? GameManager.Instance.GetTotalGold() : GameManager.Instance.GetSkulls();
				if (price > owned)
				{
					message = Language.Get(gold ? "NOT_ENOUGH_GOLD_WHILE_BUY_INFO" : "NOT_ENOUGH_SKULLS_WHILE_BUY_INFO");
					canBuild = false;
				}
			}
		}
		if (canBuild && !BuildingManager.Instance.IsCarpenterAvailable(buildingType))
		{
			GUIManager.Instance.ShowNotEnoughCarpentersDialog();
			while (GUIManager.Instance.NotEnoughCarpentersDialogOpen)
			{
				yield return null;
			}
			canBuild = BuildingManager.Instance.IsCarpenterAvailable(buildingType);
		}
		if (message.Length > 0)
		{
			GUIManager.Instance.ShowImportantMessage(ref message);
		}
		if (!canBuild || message.Length > 0)
		{
			_isProcessing = false;
			yield break;
		}
		if (ClickParticleResource)
		{
			Vector2 touchPosition = GUIManager.Instance.CalcLastTouchPosition();
			GameObject particle = Instantiate(ClickParticleResource, Vector3.zero, Quaternion.identity) as GameObject;
			if (particle)
			{
				particle.transform.parent = GUIManager.Instance.UIRoot.transform;
				particle.transform.localScale = Vector3.one;
				particle.transform.localPosition = touchPosition;
				Destroy(particle, 2f);
			}
		}
		GUIManager.Instance.HideCurrentInGamePanel();
		Vector3 position = ToolKit.TraceGroundCenterOfScreen();
		Quaternion rotation = Quaternion.identity;
		Vector3 scale = Vector3.one;
		GameObject buildingObject = BuildingManager.Instance.RequestBuilding(buildingType, ref position, ref rotation, ref scale);
		Building building = buildingObject != null ? buildingObject.GetComponent<Building>() : null;
		if (building != null)
		{
			ToolKit.DropToGround(ref position, 10f);
			int hitPoints = BuildingManager.Instance.GetBuildingHitPointsMax(buildingType, 1);
			building.maxHitpoints = hitPoints;
			building.Hitpoints = hitPoints;
			// Placing mode: the building follows the player's moves until it is placed.
			BuildingManager.Instance.MovedBuilding = buildingObject;
			building.Moving = true;
			building.MoveTo(position, false, true);
			building.Data.Position = building.gameObject.transform.position;
			building.Data.Rotation = building.gameObject.transform.rotation;
			building.UpdateData(false, false);
			BuildingManager.Instance.SetBuildMode(true);
		}
		else if (buildingObject != null)
		{
			Destroy(buildingObject);
		}
		_isProcessing = false;
	}
}
