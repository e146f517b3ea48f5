/*
 * Two-tap, skull-paid upgrade button for the Building assigned to it. The first tap swaps the
 * price object for the confirm object; the second restores them and runs Wait. Wait checks
 * CanBuild, the skull balance and a free carpenter, then plays a click particle, centres the
 * camera on the building, starts the upgrade and charges SkullPocket. A finished attempt hides the
 * current panel and clears activeBuilding, but the skull and carpenter refusals leave through
 * yield break before that.
 */
using System.Collections;
using UnityEngine;

public class UpgradeSpecialButton : MonoBehaviour
{
	private bool upgradeToggled;

	public UISprite upgradeButtonImage;

	public GameObject disabledSprite;

	public GameObject priceObj;

	public GameObject confirmObj;

	public Building building;

	public GameObject ClickParticleResource;

	private Vector3 originalScale = Vector3.zero;

	public void Init()
	{
		// Assigns the click sound only when none is set already.
		UIPlaySound component = GetComponent<UIPlaySound>();
		if ((bool)component && component.audioClip == null)
		{
			component.audioClip = Object.Instantiate(Resources.Load(StringTable.LookupString(-1075326821))) as AudioClip;
		}
		if (BuildingManager.Instance == null)
		{
			return;
		}
		if (!BuildingManager.Instance.activeBuilding)
		{
			return;
		}
		if (!building)
		{
			return;
		}
	}

	private void OnClick()
	{
		if (building == null)
		{
			return;
		}
		if (!upgradeToggled)
		{
			ShowConfirmation();
			UIPlaySound component = GetComponent<UIPlaySound>();
			if ((bool)component && component.audioClip == null)
			{
				component.audioClip = Object.Instantiate(Resources.Load(StringTable.LookupString(-1075326821))) as AudioClip;
			}
		}
		else
		{
			ResetConfirmation();
			StartCoroutine(Wait());
		}
	}

	/// <summary>
	/// The price and checks target the next level, Level + 1.
	/// </summary>
	private IEnumerator Wait()
	{
		if (!building)
		{
			GUIManager.Instance.HideCurrentInGamePanel();
			BuildingManager.Instance.activeBuilding = null;
			yield break;
		}
		string message = string.Empty;
		int price = BuildingManager.Instance.GetPriceForLevel(building.buildingType, building.Level + 1);
		if (BuildingManager.Instance.CanBuild(building.buildingType, building.Level + 1, ref message, verbose: true))
		{
			int skulls = GameManager.Instance.GetSkulls();
			// The dialog body shows the shortfall: a price of 40 with 25 skulls replaces $NUMBER$
			// with 15. The attempt ends here with the panel still open.
			if (price > skulls)
			{
				string okTitle = Language.Get("GUI/IN_APP_NAME", "GUI/IN_APP_NAME");
				string okBody = Language.Get("NOTENOUGH_SKULLDIALOGBODY", "GUI/IN_APP_NAME").Replace("$NUMBER$", string.Empty + (price - skulls));
				string okButtonText = Language.Get("NO_THANKS_WINDOW_BUTTON", StringTable.LookupString(-1075467957));
				GUIManager.Instance.ShowOkDialog(okTitle, okBody, okButtonText, null, null, 4);
				yield break;
			}
			// Yields each frame while the carpenters dialog is open, then continues only if a
			// carpenter became free.
			if (BuildingManager.Instance.IsCarpenterAvailable(building.buildingType) == false)
			{
				GUIManager.Instance.OpenErrorWindow("ERROR_WINDOW_CARPENTER_NECCESARY");
				UIPanel carpenterDialog = GUIManager.Instance.ShowNotEnoughCarpentersDialog();
				while (GUIManager.Instance.NotEnoughCarpentersDialogOpen)
				{
					yield return null;
				}
				if (BuildingManager.Instance.IsCarpenterAvailable(building.buildingType) == false)
				{
					yield break;
				}
			}
			// The particle is parented under UIRoot at the last touch position and destroyed after
			// 2 seconds.
			if ((bool)ClickParticleResource)
			{
				Vector2 touchPosition = GUIManager.Instance.CalcLastTouchPosition();
				GameObject particleInstance = Object.Instantiate(ClickParticleResource, Vector3.zero, Quaternion.identity) as GameObject;
				particleInstance.transform.parent = GUIManager.Instance.UIRoot.transform;
				particleInstance.transform.localScale = Vector3.one;
				particleInstance.transform.localPosition = touchPosition;
				Object.Destroy(particleInstance, 2f);
			}
			// The instant jump plus ForcedUpdate moves the camera in this frame, before the
			// upgrade starts.
			RtsCamera camera = Camera.main.GetComponent<RtsCamera>();
			if ((bool)camera)
			{
				camera.JumpTo(building.gameObject, instant: true);
				camera.ForcedUpdate();
			}
			building.BeginUpgrading();
			// TotalSkullSpent adds the price to the running total, while SetSkull lowers the
			// balance by the same amount.
			GameManager.Instance.TotalSkullSpent += price;
			GameManager.Instance.SetSkulls(GameManager.Instance.GetSkulls() - price);
			PirateEventCreator.SendSpecialBuildingEvent(building.Level + 1);
		}
		if (message.Length > 0)
		{
			GUIManager.Instance.ShowImportantMessage(ref message);
		}
		GUIManager.Instance.HideCurrentInGamePanel();
		BuildingManager.Instance.activeBuilding = null;
	}

	/// <summary>
	/// confirmObj and priceObj are always shown opposite each other, following upgradeToggled.
	/// </summary>
	public void ResetConfirmation()
	{
		upgradeToggled = false;
		confirmObj.SetActive(upgradeToggled);
		priceObj.SetActive(!upgradeToggled);
	}

	public void ShowConfirmation()
	{
		upgradeToggled = true;
		originalScale = upgradeButtonImage.transform.localScale;
		confirmObj.SetActive(upgradeToggled);
		priceObj.SetActive(!upgradeToggled);
	}
}
