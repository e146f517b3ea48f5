using UnityEngine;

/// <summary>
/// Build menu button that upgrades an existing building (the carpenter) instead of building a new
/// one: a click selects that building and opens its info window, whose upgrade button prices and
/// starts the upgrade to level + 1.
/// </summary>
public class UpgradeBuildingButton : MonoBehaviour
{
	public eBuildingType buildingType;
	/// <summary>
	/// Current level of the building; the upgrade is to the next one.
	/// </summary>
	public int level;

	private void OnClick()
	{
		if (BuildingManager.Instance == null || BuildingManager.Instance.MovedBuilding != null)
		{
			return;
		}
		Building building = Building.GetBuilding(buildingType);
		if (building == null)
		{
			return;
		}
		string message = string.Empty;
		if (!BuildingManager.Instance.CanBuild(buildingType, level + 1, ref message, true))
		{
			if (message.Length > 0)
			{
				GUIManager.Instance.ShowImportantMessage(ref message);
			}
			return;
		}
		GUIManager.Instance.HideCurrentInGamePanel();
		if (Camera.main != null)
		{
			RtsCamera rtsCamera = Camera.main.GetComponent<RtsCamera>();
			if (rtsCamera)
			{
				rtsCamera.JumpTo(building.gameObject, true);
			}
		}
		BuildingManager.Instance.activeBuilding = building.gameObject;
		GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.BUILDING_INFO_WINDOW, true);
	}
}
