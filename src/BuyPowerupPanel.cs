using UnityEngine;

/// <summary>
/// One consumable in the mad alchemist's list: its icon, name, level, how many the player holds
/// and its price. The upgrade button inside switches the entry into its upgrade confirmation view
/// (TryUpgrade) and back (BackFromConfirmation).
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

	public void BackFromConfirmation()
	{
		_inConfirmUpgradeMode = false;
		ShowViews();
		Refresh();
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
