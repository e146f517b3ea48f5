/*
 * A click opens the construction menu panel and tells its BuildingMenu which building category to
 * show, but only when no other in-game panel is open and no building is being moved; the click
 * sound plays only after all these steps succeed.
 */
using UnityEngine;

public class ShowConstructionMenuButton : MonoBehaviour 
{
	public eBuildingCategory categoryToShow = eBuildingCategory.NONE;

	void OnClick()
	{
		if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
		{
			return;
		}

		// Do not show other construction menus if we are moving a building.
		if(BuildingManager.Instance.MovedBuilding != null)
		{
			return;
		}

		UIPanel container = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.CONSTRUCTION_MENU, true);
		if(!container)
		{
			return;
		}

		BuildingMenu buildingMenu = container.GetComponentInChildren<BuildingMenu>();
		if(!buildingMenu)
		{
			return;
		}

		buildingMenu._expectedCategory = categoryToShow;

		AudioManager.sharedInstance.PlaySound("SFXPrefabs/UI/BottomMenu_BuildClick", true);
	}
}
