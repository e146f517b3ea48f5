/*
 * Opens the window of each live building whose type matches buildingToShow. Clicks are ignored
 * while a building is being moved, and LEADERS_LOUNGE is opened only once it is constructed.
 */
using UnityEngine;

public class OpenBuildingInfoButton : MonoBehaviour
{
    public eBuildingType buildingToShow;

    void OnClick()
    {
        if (BuildingManager.Instance.MovedBuilding != null)
            return;

        if (buildingToShow == eBuildingType.LEADERS_LOUNGE)
        {
            if (!BuildingManager.Instance.isBuildingConstructed(eBuildingType.LEADERS_LOUNGE))
                return;
        }

		// Each match opens its window and plays the click sound, so two buildings of one type open
		// two windows, and no match does nothing.
		for(int i = 0; i < Building.AllInstances.Count; i++)
		{
			if (Building.AllInstances[i] != null && Building.AllInstances[i].buildingType == buildingToShow)
			{
				Building.AllInstances[i].OpenBuildingWindow();
				AudioManager.sharedInstance.PlaySound("GUI_Button_GenericButtonClick", false);
            }
		}
    }
}
