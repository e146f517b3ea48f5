/*
 * Two-tap button that finishes all consumable upgrades at once through UnitManager. The first tap
 * only changes the label to accept; the second resets the button and finishes the upgrades. Losing
 * selection resets the confirmation, so a later single tap never finishes anything.
 */
using UnityEngine;

public class UpgradePowerupInstaFinishButton : UIButton
{
	private BuyPowerupPanel buyPowerupPanel;

	private bool upgradeToggled;

	private UILabel buttonLabel;

	private void Awake()
	{
		Transform transform = base.transform;
		if (transform.parent != null && transform.parent.parent != null)
		{
			buyPowerupPanel = transform.parent.parent.gameObject.GetComponent<BuyPowerupPanel>();
		}
		buttonLabel = GetComponentInChildren<UILabel>();
		if ((bool)buttonLabel)
		{
			buttonLabel.text = Language.Get("BUTTON_LABEL_INSTAFINISH", StringTable.LookupString(-1075472992));
		}
		UIPlaySound component = GetComponent<UIPlaySound>();
		if ((bool)component)
		{
			component.audioClip = Object.Instantiate(Resources.Load("SFX/Click_Button")) as AudioClip;
		}
	}

	/// <summary>
	/// Only deselection matters here: it disarms the button and restores the instant-finish label.
	/// </summary>
	protected override void OnSelect(bool selected)
	{
		if (selected)
		{
			selected = true;
			return;
		}
		selected = false;
		ResetConfirmation();
	}

	protected override void OnClick()
	{
		// A second tap while armed goes straight to InstantFinishConsumableUpgrades.
		if (!upgradeToggled)
		{
			SetConfirmationState();
			upgradeToggled = true;
			UIPlaySound component = GetComponent<UIPlaySound>();
			if ((bool)component)
			{
				component.audioClip = Resources.Load("SFX/Click") as AudioClip;
			}
			return;
		}
		ResetConfirmation();
		UnitManager.Instance.InstantFinishConsumableUpgrades();
		UIPlaySound component2 = GetComponent<UIPlaySound>();
		if ((bool)component2)
		{
			component2.audioClip = Resources.Load("SFX/Click_Button") as AudioClip;
		}
	}

	public void ResetConfirmation()
	{
		upgradeToggled = false;
		if ((bool)buttonLabel)
		{
			buttonLabel.text = Language.Get("BUTTON_LABEL_INSTAFINISH", StringTable.LookupString(-1075472992));
		}
	}

	private void SetConfirmationState()
	{
		if ((bool)buttonLabel)
		{
			buttonLabel.text = Language.Get("BUTTON_LABEL_ACCEPT", StringTable.LookupString(-1075472992));
		}
	}
}
