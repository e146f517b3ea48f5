/*
 * Upgrade button for one powerup in the enclosing BuyPowerupPanel, found two transform levels up.
 * A tap while any consumable is brewing opens the finish-brew dialog. Otherwise taps alternate
 * between asking the panel to try the upgrade and backing out of its confirmation, and the label
 * switches between accept and upgrade. The static UnitManager brew and upgrade events all end in
 * the parameterless OnBrewFinished, which greys out and disables the button whenever an upgrade
 * can't start.
 */
using UnityEngine;

public class UpgradePowerupButton : UIButton
{
	private BuyPowerupPanel buyPowerupPanel;

	private UILabel buttonLabel;

	public UISprite ButtonSlicedSprite;

	private UseSkullsDialog useSkullsDialog;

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
			buttonLabel.text = Language.Get("BUTTON_LABEL_UPGRADE", StringTable.LookupString(-1075472992));
		}
		// These are static events, so OnDestroy must remove each handler or they would keep
		// calling into a destroyed button. An upgrade start reuses OnBrewStarted, since both
		// handlers only refresh the button's state.
		UnitManager.onConsumableBrewStarted += OnBrewStarted;
		UnitManager.onConsumableBrewFinished += OnBrewFinished;
		UnitManager.onConsumableUpgradeStarted += OnBrewStarted;
		UnitManager.onConsumableUpgradeFinished += OnUpgradeFinished;
	}

	/// <summary>
	/// Refreshes the grey and enabled state at once, without waiting for a queue event.
	/// </summary>
	public void Init()
	{
		OnBrewFinished();
	}

	private void OnDestroy()
	{
		UnitManager.onConsumableBrewStarted -= OnBrewStarted;
		UnitManager.onConsumableBrewFinished -= OnBrewFinished;
		UnitManager.onConsumableUpgradeStarted -= OnBrewStarted;
		UnitManager.onConsumableUpgradeFinished -= OnUpgradeFinished;
	}

	private void OnBrewFinished(ConsumableQueueItem queueItem)
	{
		// Closes the finish dialog opened by OnClick once no consumable is brewing.
		if (!UnitManager.Instance.IsAnyConsumableBeingBrewed() && (bool)useSkullsDialog)
		{
			useSkullsDialog.CloseClicked();
		}
		OnBrewFinished();
	}

	private void OnUpgradeFinished(ConsumableQueueItem queueItem)
	{
		if (!UnitManager.Instance.IsAnyConsumableBeingUpgraded() && (bool)useSkullsDialog)
		{
			useSkullsDialog.CloseClicked();
		}
		OnBrewFinished();
	}

	private void OnBrewStarted(ConsumableQueueItem queueItem)
	{
		OnBrewFinished();
	}

	protected override void OnClick()
	{
		if (UnitManager.Instance.IsAnyConsumableBeingBrewed())
		{
			UIPanel uIPanel = GUIManager.Instance.ShowFinishConsumableBrew();
			if ((bool)uIPanel)
			{
				// Kept so that the finish events can close this dialog when the queue empties.
				useSkullsDialog = uIPanel.GetComponent<UseSkullsDialog>();
			}
		}
		else if ((bool)buyPowerupPanel)
		{
			// The mode is read before the call, so the label shows accept after TryUpgrade and
			// upgrade after backing out.
			if (buyPowerupPanel.InConfirmUpgradeMode)
			{
				buyPowerupPanel.BackFromConfirmation();
				if ((bool)buttonLabel)
				{
					buttonLabel.text = Language.Get("BUTTON_LABEL_UPGRADE", StringTable.LookupString(-1075472992));
				}
			}
			else
			{
				buyPowerupPanel.TryUpgrade();
				if ((bool)buttonLabel)
				{
					buttonLabel.text = Language.Get("BUTTON_LABEL_ACCEPT", StringTable.LookupString(-1075472992));
				}
			}
		}
	}

	private void OnBrewFinished()
	{
		if ((bool)ButtonSlicedSprite && (bool)buyPowerupPanel)
		{
			bool flag = false;
			// The button is blocked when any consumable is already upgrading, when this powerup is
			// at max level, or when its requirements are unmet. A blocked button turns grey and
			// loses its collider so taps can't reach it.
			if (UnitManager.Instance.IsAnyConsumableBeingUpgraded() || UnitManager.Instance.ConsumableAtMaxLevel(buyPowerupPanel.powerupType) || !UnitManager.Instance.RequirementsMetForUpgrading(buyPowerupPanel.powerupType))
			{
				flag = true;
			}
			if (flag)
			{
				ButtonSlicedSprite.color = Color.grey;
			}
			else
			{
				ButtonSlicedSprite.color = Color.white;
			}
			if ((bool)GetComponent<Collider>())
			{
				GetComponent<Collider>().enabled = !flag;
			}
		}
	}
}
