/*
 * Opens the missions panel on its daily mission tab when clicked, doing nothing while a building
 * is being moved or if the panel fails to show.
 */
using UnityEngine;

public class OpenDailyMissions : MonoBehaviour
{
    void OnClick()
    {
        if (BuildingManager.Instance.MovedBuilding != null)
            return;

        UIPanel missionsPanel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.MISSIONS_PANEL, true);
        if(missionsPanel == null)
            return;

        missionsPanel.GetComponent<MissionsPanel>().ShowTab(MissionsPanel.TabOptions.DAILY_MISSION);
    }
}
