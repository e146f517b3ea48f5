using UnityEngine;

/// <summary>
/// One consumable in the mad alchemist's list: its icon, name, level, how many the player holds
/// and its price. A tap on the entry brews one; the upgrade button inside switches the entry into
/// its upgrade confirmation view (TryUpgrade) and accepts it (BackFromConfirmation).
/// </summary>
public class BuyPowerupPanel : MonoBehaviour
{
	public PowerupType powerupType;

	public UILabel nameLabel;
	public UISprite iconSprite;
	public UILabel levelLabel;
	public UILabel amountLabel;
	public UILabel costLabel;
	/// <summary>
	/// Shown normally; hidden while the upgrade confirmation shows.
	/// </summary>
	public GameObject infoView;
	public GameObject confirmView;
	public UILabel confirmLabel;

	private bool _inConfirmUpgradeMode;

	public bool InConfirmUpgradeMode
	{
		get { return _inConfirmUpgradeMode; }
	}

	/// <summary>
	/// Sets what does not change: name and icon.
	/// </summary>
	public void Init()
	{
		if (nameLabel != null)
		{
			nameLabel.text = Language.Get(powerupType.ToString());
		}
		if (iconSprite != null && UnitManager.Instance != null)
		{
			iconSprite.spriteName = UnitManager.Instance.GetConsumableSprite(powerupType);
		}
		ShowViews();
	}

	/// <summary>
	/// Redraws level, amount held and price.
	/// </summary>
	public void Refresh()
	{
		if (UnitManager.Instance == null)
		{
			return;
		}
		if (levelLabel != null)
		{
			levelLabel.text = UnitManager.Instance.GetCurrentLevel(powerupType).ToString();
		}
		if (amountLabel != null)
		{
			amountLabel.text = UnitManager.Instance.GetConsumableAmount(powerupType).ToString();
		}
		if (costLabel != null)
		{
			costLabel.text = UnitManager.Instance.GetConsumableCost(powerupType).ToString();
		}
	}

	/// <summary>
	/// Shows the upgrade confirmation when this consumable can be upgraded now; otherwise tells
	/// the player why not.
	/// </summary>
	public void TryUpgrade()
	{
		if (UnitManager.Instance == null)
		{
			return;
		}
		string message = string.Empty;
		if (UnitManager.Instance.IsAnyConsumableBeingUpgraded())
		{
			message = Language.Get("CONSUMABLE_ALREADY_UPGRADING");
		}
		else if (UnitManager.Instance.ConsumableAtMaxLevel(powerupType))
		{
			message = Language.Get("CONSUMABLE_MAX_LEVEL");
		}
		else if (!UnitManager.Instance.RequirementsMetForUpgrading(powerupType))
		{
			message = Language.Get("CONSUMABLE_REQUIREMENTS_NOT_MET");
		}
		if (message.Length > 0)
		{
			GUIManager.Instance.ShowImportantMessage(ref message);
			return;
		}
		_inConfirmUpgradeMode = true;
		if (confirmLabel != null)
		{
			confirmLabel.text = Language.Get("CONSUMABLE_UPGRADE_TO_LEVEL").Replace("#LEVEL#", (UnitManager.Instance.GetCurrentLevel(powerupType) + 1).ToString());
		}
		ShowViews();
	}

	/// <summary>
	/// The confirmation's accept (the upgrade button's second tap): the upgrade starts and the
	/// entry goes back to its info view.
	/// </summary>
	public void BackFromConfirmation()
	{
		if (_inConfirmUpgradeMode && UnitManager.Instance != null)
		{
			UnitManager.Instance.UpgradeConsumable(powerupType);
		}
		_inConfirmUpgradeMode = false;
		ShowViews();
		Refresh();
	}

	/// <summary>
	/// A tap on the entry (its brew button) brews one of the consumable.
	/// </summary>
	private void OnClick()
	{
		if (UnitManager.Instance != null && !_inConfirmUpgradeMode)
		{
			UnitManager.Instance.BrewConsumable(powerupType);
			Refresh();
		}
	}

	private void ShowViews()
	{
		if (infoView != null)
		{
			NGUITools.SetActive(infoView, !_inConfirmUpgradeMode);
		}
		if (confirmView != null)
		{
			NGUITools.SetActive(confirmView, _inConfirmUpgradeMode);
		}
	}
}
