using UnityEngine;

/// <summary>
/// The blacksmith's panel: unit tabs on one side and one upgrade row per upgrade type for the
/// selected unit. The rows report their confirm and upgrade steps here, so only one row waits for
/// a confirmation at a time and every row is redrawn when an upgrade starts or ends.
/// </summary>
public class BuildingBlacksmithPanel : MonoBehaviour
{
	public UpgradeUnitSelectionButton[] unitButtons;
	public UpgradeUnitPanel[] upgradePanels;
	public UnitTypes selectedUnit = UnitTypes.NONE;

	private void Start()
	{
		UnitTypes first = UnitTypes.NONE;
		if (unitButtons != null)
		{
			for (int i = 0; i < unitButtons.Length; i++)
			{
				if (unitButtons[i] == null)
				{
					continue;
				}
				unitButtons[i].ParentPanel = this;
				if (first == UnitTypes.NONE)
				{
					first = unitButtons[i].unitType;
				}
			}
		}
		// The unit being upgraded is shown first, else the first tab's unit.
		if (UnitManager.Instance != null)
		{
			UnitUpgrade upgrading = UnitManager.Instance.GetUpgradeUpgrading();
			if (upgrading != null)
			{
				first = upgrading.unitType;
			}
		}
		SelectUnit(selectedUnit != UnitTypes.NONE ? selectedUnit : first);
	}

	public void SelectUnit(UnitTypes unit)
	{
		selectedUnit = unit;
		if (unitButtons != null)
		{
			for (int i = 0; i < unitButtons.Length; i++)
			{
				if (unitButtons[i] != null)
				{
					unitButtons[i].Selected = unitButtons[i].unitType == unit;
				}
			}
		}
		if (upgradePanels != null)
		{
			for (int i = 0; i < upgradePanels.Length; i++)
			{
				if (upgradePanels[i] != null)
				{
					upgradePanels[i].unitType = unit;
					upgradePanels[i].Init(this);
				}
			}
		}
	}

	/// <summary>
	/// A row asks for confirmation: every other row drops its own.
	/// </summary>
	public void StartedConfirm(UnitTypes unit, UpgradeType upgradeType)
	{
		if (upgradePanels == null)
		{
			return;
		}
		for (int i = 0; i < upgradePanels.Length; i++)
		{
			UpgradeUnitPanel panel = upgradePanels[i];
			if (panel != null && !(panel.unitType == unit && panel.upgradeType == upgradeType))
			{
				panel.CancelConfirm();
			}
		}
	}

	public void FinishedConfirm(UnitTypes unit, UpgradeType upgradeType)
	{
	}

	public void StartedUpgrade(UnitTypes unit, UpgradeType upgradeType)
	{
		RefreshPanels();
	}

	public void FinishedUpgrade(UnitTypes unit)
	{
		RefreshPanels();
	}

	private void RefreshPanels()
	{
		if (upgradePanels == null)
		{
			return;
		}
		for (int i = 0; i < upgradePanels.Length; i++)
		{
			if (upgradePanels[i] != null && upgradePanels[i].blacksmithPanel == this)
			{
				upgradePanels[i].Refresh();
			}
		}
	}
}
