using UnityEngine;

/// <summary>
/// Opens the missions panel on the battle log tab and sets the tab's title and completed-mission
/// badge.
/// </summary>
public class OpenBattleLog : MonoBehaviour
{
    public bool OpenMissionsTab = false;

    private void OnClick()
    {
        UIPanel missionsPanel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.MISSIONS_PANEL, true);
        if(missionsPanel == null)
            return;

        // This GetComponent result is not checked, so the missions panel prefab must carry a
        // MissionsPanel.
        missionsPanel.GetComponent<MissionsPanel>().ShowTab(MissionsPanel.TabOptions.BATTLE_LOG);

        TabbedPanel tabPanel = missionsPanel.GetComponent<TabbedPanel>();
        if(tabPanel == null)
            return;

        tabPanel.Init();
        tabPanel.SetTitle(Language.Get("Missions_OpenBattleLog_NoChroma", "Missions"));

        Transform tabs = tabPanel.transform;
        // "n" is the child holding the new-items indicator; when it is missing NewIndicator stays
        // null and the badge steps are skipped.
        Transform n = tabs.FindChild("n");
        GameObject NewIndicator = n != null ? n.gameObject : null;

        if(OpenMissionsTab == true)
        {
            // Open specific tab
            tabPanel.SelectTab(1);
            NGUITools.SetActive(NewIndicator, false);
        }
        else
        {
            int count = MissionManager.Instance.GetCompletedMissionCount();
            // The tab switch only happens when there is at least one completed mission; the badge
            // is hidden when there are none.
            if(NewIndicator)
            {
                if(count > 0)
                    tabPanel.SelectTab(1);
                
                // Show/Hide the (!) sign depending on if there are any completed missions in the log
                if(count == 0)
                {
                    NGUITools.SetActive(NewIndicator, false);
                }
                else
                {
                    NGUITools.SetActive(NewIndicator, true);
                    UILabel label = NewIndicator.GetComponentInChildren<UILabel>();
                    if(label)
                        label.text = count.ToString();
                }
            }
        }
    }
}
