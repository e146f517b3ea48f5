/*
 * Drives a two-tap upgrade button for the building held in BuildingManager.activeBuilding. The
 * first tap arms the button, makes its icon squash and swap sprite, and tells InfoPanel; the
 * second tap disarms it and starts the Wait coroutine. Wait checks CanBuild, a free carpenter and
 * the gold or skull balance, then starts the upgrade and charges the price. Any dialog these
 * checks open is awaited frame by frame, and a completed attempt closes the panel and clears
 * activeBuilding.
 */
using System.Collections;
using UnityEngine;
public class UpgradeButton : MonoBehaviour
{
	/// <summary>
	/// Set by the first tap and cleared by the second tap, by ResetConfirmation or by
	/// EnableUpgradeButton, so only an armed button starts an upgrade.
	/// </summary>
	private bool upgradeToggled = false;
	private GameObject iconObject;
	public BuildingInfoPanel InfoPanel;
	public float DelayedAnimation = 0f;
	private Vector3 originalScale = Vector3.zero;
	/// <summary>
	/// When false, taps only show a message and never arm the button.
	/// </summary>
	private bool upgradeEnabled = true;
	/// <summary>
	/// Also disarms the button and restores the normal icon sprite, so a change of state never
	/// leaves it armed or showing the confirm sprite.
	/// </summary>
	public void EnableUpgradeButton(bool isEnabled)
	{
		this.upgradeEnabled = isEnabled;
		ResetConfirmation();
		ResetIcon();
	}

	/// <summary>
	/// iconObject is assigned only here, and only when an active building with a Building component
	/// exists; ResetIcon and ShowConfirmation read it, so they rely on Awake having reached that
	/// point.
	/// </summary>
	private void Awake()
	{
		UIPlaySound playSound = this.GetComponent<UIPlaySound>();
		if(playSound)
			playSound.audioClip = Instantiate(Resources.Load(StringTable.LookupString(-1075326976))) as AudioClip;
		if(BuildingManager.Instance == null)
			return;
		if(!BuildingManager.Instance.activeBuilding)
			return;
		GameObject buildingObject = BuildingManager.Instance.activeBuilding;
		Building building = buildingObject.GetComponent<Building>();
		if(!building)
			return;
		if(this.gameObject != null)
		{
			UIButton button = this.gameObject.GetComponent<UIButton>();
			iconObject = this.gameObject.GetComponentInChildren<UISprite>().gameObject;
			if(button != null)
			{
				if(BuildingManager.Instance == null)
				{
					button.enabled = false;
					button.UpdateColor(true);
					return;
				}
				if(!building.Upgrading && BuildingManager.Instance.CanBuild(building.buildingType,building.Level + 1))
				{
					button.enabled = true;
					button.UpdateColor(true);
				}
				else
				{
					button.enabled = true;
					button.UpdateColor(true);
				}
			}
		}
	}

	private void OnClick()
	{
		if(!upgradeEnabled)
		{
			string message = Language.Get(StringTable.LookupString(-1075561174),StringTable.LookupString(-1075472992));
			GUIManager.Instance.ShowImportantMessage(ref message);
		}
		else if(!this.upgradeToggled)
		{
			ShowConfirmation();
			UIPlaySound playSound = this.GetComponent<UIPlaySound>();
			if(playSound && playSound.audioClip == null)
				playSound.audioClip = Instantiate(Resources.Load(StringTable.LookupString(-1075326976))) as AudioClip;
		}
		else
		{
			ResetConfirmation();
			StartCoroutine(Wait());
		}
	}

	/// <summary>
	/// Runs after the second tap. The price and checks always target one level above the current
	/// one: a level 3 building is priced for level 4.
	/// </summary>
	private IEnumerator Wait()
	{
		if(!BuildingManager.Instance.activeBuilding)
		{
			GUIManager.Instance.HideCurrentInGamePanel();
			yield break;
		}
		GameObject buildingObject = BuildingManager.Instance.activeBuilding;
		Building building = buildingObject.GetComponent<Building>();
		if(!building)
		{
			GUIManager.Instance.HideCurrentInGamePanel();
			BuildingManager.Instance.activeBuilding = null;
		}
		else
		{
			string message = string.Empty;
			int price = BuildingManager.Instance.GetPriceForLevel(building.buildingType,building.Level + 1);
			if(BuildingManager.Instance.CanBuild(building.buildingType,building.Level + 1,ref message,true))
			{
				// Lighthouse upgrades skip this carpenter check. If no carpenter is free, the
				// coroutine yields each frame while the carpenters dialog is open, then quits with
				// the panel still open unless one became free meanwhile.
				if(building.buildingType != eBuildingType.LIGHTHOUSE && BuildingManager.Instance.IsCarpenterAvailable(building.buildingType) == false)
				{
					GUIManager.Instance.OpenErrorWindow("ERROR_WINDOW_CARPENTER_NECCESARY");
					UIPanel carpenterDialog = GUIManager.Instance.ShowNotEnoughCarpentersDialog();
					while(GUIManager.Instance.NotEnoughCarpentersDialogOpen)
						yield return null;
					if(BuildingManager.Instance.IsCarpenterAvailable(building.buildingType) == false)
						yield break;
				}
				// NORMAL-cost buildings are paid from RumPocket; any other cost type is paid from
				// PocketSkull.
				if(BuildingManager.Instance.GetBuildingGoldCostType(building.buildingType) == BuildingManager.GoldCostType.NORMAL)
				{
					int goldOwned = GameManager.Instance.GetTotalRum();
					if(goldOwned < price)
					{
						// The dialog gets the shortfall: a price of 500 with 320 owned asks for
						// 180.
						UIPanel goldDialog = GUIManager.Instance.ShowNotEnoughGoldDialog(price - goldOwned);
						// The do-while waits at least one frame even if the dialog closes at once,
						// then destroys the dialog if it still exists.
						do
							yield return null;
						while(GUIManager.Instance.NotEnoughDialogOpen);
						if(goldDialog)
							Destroy(goldDialog.gameObject);
					}
					// Read again after the dialog; if it is still short, the upgrade does not
					// start and the not-enough text is shown below.
					goldOwned = GameManager.Instance.GetTotalRum();
					if(price > goldOwned)
						message = Language.Get(StringTable.LookupString(-1075464863));
					else
					{
						building.BeginUpgrading();
						GameManager.Instance.SpendRum(price);
					}
				}
				else if(GameManager.Instance.GetSkulls() < price)
				{
					// Unlike the gold path, a skull shortfall opens its dialog and falls through
					// without waiting.
					GUIManager.Instance.ShowNotEnoughSkullsDialog(price - GameManager.Instance.GetSkulls());
				}
				else
				{
					// This carpenter check has no lighthouse exemption, so a skull-paid lighthouse
					// also needs a free carpenter.
					if(!BuildingManager.Instance.IsCarpenterAvailable(building.buildingType))
					{
						GUIManager.Instance.OpenErrorWindow("ERROR_WINDOW_CARPENTER_NECCESARY");
						UIPanel skullPathCarpenterDialog = GUIManager.Instance.ShowNotEnoughCarpentersDialog();
						while(GUIManager.Instance.NotEnoughCarpentersDialogOpen)
							yield return null;
						if(BuildingManager.Instance.IsCarpenterAvailable(building.buildingType) == false)
							yield break;
					}
					// The skull path sets the Upgrading flag itself rather than calling
					// BeginUpgrading, then deducts the price and records a skull-use event with
					// the amount.
					building.Upgrading = true;
					GameManager.Instance.SetSkulls(GameManager.Instance.GetSkulls() - price);
					EventManager.Instance.AddAPIEvent(PirateEventCreator.SkullSpecific(PirateEventCreator.SkullUseTarget.BuildingUpgradeFinish,price,true,string.Empty));
				}
			}
			// Holds CanBuild's reason when it refuses, or the not-enough-gold text; when it is
			// empty there is nothing to report.
			if(message.Length > 0)
				GUIManager.Instance.ShowImportantMessage(ref message);
			GUIManager.Instance.HideCurrentInGamePanel();
			BuildingManager.Instance.activeBuilding = null;
		}
	}

	public void ResetConfirmation()
	{
		upgradeToggled = false;
		if(InfoPanel)
			InfoPanel.FinishButtonPressed(false);
	}

	public void ResetIcon()
	{
		UISprite iconSprite = iconObject.GetComponent<UISprite>();
		if(iconSprite)
			iconSprite.spriteName = StringTable.LookupString(-1075466644);
	}

	/// <summary>
	/// Saves the icon's scale before any tween changes it, so BlinkIcon can return the icon to that
	/// size.
	/// </summary>
	public void ShowConfirmation()
	{
		upgradeToggled = true;
		originalScale = iconObject.transform.localScale;
		StartCoroutine(BlinkIcon());
		if(InfoPanel)
			InfoPanel.FinishButtonPressed(true);
	}

	private IEnumerator BlinkIcon()
	{
		if(DelayedAnimation > 0f)
			yield return new WaitForSeconds(DelayedAnimation);
		// Over 0.1 s the icon is squashed horizontally to 0.1, swapped to the confirm sprite while
		// thin, then tweened back to originalScale.
		TweenScale.Begin(iconObject,0.1f,new Vector3(0.1f,originalScale.y,1f));
		yield return new WaitForSeconds(0.1f);
		UISprite iconSprite = iconObject.GetComponent<UISprite>();
		if(iconSprite)
			iconSprite.spriteName = StringTable.LookupString(-1075447225);
		TweenScale.Begin(iconObject,0.1f,originalScale);
	}
}
