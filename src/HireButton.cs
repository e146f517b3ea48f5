using UnityEngine;

/// <summary>
/// Train button of a unit row in the barracks panel: a click hires one unit of the row's type.
/// </summary>
public class HireButton : MonoBehaviour
{
	private void OnClick()
	{
		UnitTrainingPanel row = NGUITools.FindInParents<UnitTrainingPanel>(gameObject);
		if (row == null)
		{
			return;
		}
		BuildingBarracksPanel panel = row.ParentPanel != null ? row.ParentPanel : NGUITools.FindInParents<BuildingBarracksPanel>(gameObject);
		if (panel != null)
		{
			panel.Hire(row.UnitType);
		}
	}
}
