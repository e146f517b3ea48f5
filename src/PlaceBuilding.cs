/*
 * UI button that confirms placement of the building BuildingManager is currently moving. Update
 * keeps selectedBuilding in step with that moved building. A click on a placeable building plays a
 * sound, then either opens the leave-message panel for special gifts or starts a coroutine. The
 * coroutine registers the building data with the backend, waits for the manager to report it, and
 * then places the building or opens the gift dialog.
 */
using UnityEngine;
using System.Collections;

public class PlaceBuilding : MonoBehaviour
{
    protected Building selectedBuilding;

    void Start()
    {
        // Picks up a building that is already being moved when this component starts.
        if (BuildingManager.Instance.MovedBuilding)
        {
            selectedBuilding = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();
            Debug.Log("selecting cannon : " + selectedBuilding);
        }
    }

    public virtual void Update()
    {
        if (!BuildingManager.Instance)
        {
            return;
        }

        // With nothing being moved, selectedBuilding keeps its last value, so a later click still
        // acts on it.
        if (BuildingManager.Instance.MovedBuilding != null)
        {
            selectedBuilding = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();
        }
    }

    void OnClick()
    {
        if (selectedBuilding != null)
        {
            if (!selectedBuilding.CanPlace())
            {
                return;
            }

            AudioManager.sharedInstance.PlaySound("SFX_Buildings_PlacementClick", true);

            // Special overrides
            if (selectedBuilding.buildingType == eBuildingType.SPECIAL_GIFT)
            {
                UIPanel panel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.LEAVE_MESSAGE, true);
                if (panel)
                {
                    LeaveMessageDialog lmd = panel.GetComponent<LeaveMessageDialog>();
                    if (lmd)
                    {
                        lmd.parentBuilding = selectedBuilding;
                    }
                }
            }
            else
            {
                StartCoroutine(OnClickWaitForBackend(selectedBuilding));
            }
        }
    }

    IEnumerator OnClickWaitForBackend(Building building)
    {
        // Buildings flagged bFirstWall skip registration and go straight to the final step.
        if (!building.bFirstWall)
        {
            BuildingManager.Instance.AddBuildingDataToBackEnd(building.Data);
            Debug.Log("adding new building");
            // Waits at least one frame, then polls once per frame, with no timeout, until the
            // manager holds the data.
            yield return null;
            while (!BuildingManager.Instance.ContainsData(building.Data))
            {
                yield return null;
            }

            Debug.Log("adding new building done");
        }

        if (building.buildingType == eBuildingType.GIFT_BARREL)
        {
            if (GUIManager.Instance && GameManager.Instance)
            {
                GUIManager.Instance.ShowSendGiftDialog(GameManager.Instance.CurrentLevel.PlayerId);
            }

            // Gift barrels are not placed here; they are locked in place while the send-gift
            // dialog opens.
            building.canMove = false;
        }
        else
        {
            building.PlaceBuilding(true, true);
        }
    }
}
