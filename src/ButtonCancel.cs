using UnityEngine;

/// <summary>
/// Cancel button of a training queue entry: a click takes one unit out of that entry.
/// </summary>
public class ButtonCancel : MonoBehaviour
{
	private void OnClick()
	{
		UnitQueueButton entry = NGUITools.FindInParents<UnitQueueButton>(gameObject);
		BuildingBarracksPanel panel = NGUITools.FindInParents<BuildingBarracksPanel>(gameObject);
		if (entry != null && panel != null)
		{
			panel.Cancel(entry);
		}
	}
}
