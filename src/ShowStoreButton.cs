using UnityEngine;

/// <summary>
/// Opens the construction menu at a chosen category, unless a tutorial, a building move or the
/// lighthouse quest blocks it.
/// </summary>
public class ShowStoreButton : MonoBehaviour {

    public eBuildingCategory categoryToShow = eBuildingCategory.SKULLS;

    void OnClick()
    {
        // Stop open store if tutorial is NOT done => ( oTutorial Player must first complete tutorial before opening the store
        if (TutorialsManager.Instance.AnyMainTutorialsLeftToDo() || TutorialsManager.Instance.AnyUncollectedProgressRewards())
        {
            return;
        }

        // Stop open store while moving a building
        if (BuildingManager.Instance.MovedBuilding != null)
        {
            return;
        }

        string message;

        // Stop open store while having the QuestTutorial running and the triigeron the lighthouse
        if (TutorialsManager.Instance.GetCurrentRunningTutorial() == TutorialsManager.Tutorial.RepairingLighthouse)
        {
            message = Language.Get("L_LOCKED_DIALOG_STORE", "MainUI");
            GUIManager.Instance.ShowImportantMessage(ref message);
            return;
        }

        // Check if trying to buy Skull buildings while in AoO
        eBuildingCategory category = categoryToShow;
        if (category == eBuildingCategory.SKULLS && NetworkManager.AoOEnabled && !NetworkManager.Instance.IsAoOMaster())
        {
            category = eBuildingCategory.GOLD_RUM;
        }

        UIPanel panel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.CONSTRUCTION_MENU, true);
        if (!panel)
        {
            return;
        }

        // BuildingMenu must be on the returned panel, or this line throws.
        panel.GetComponent<BuildingMenu>()._expectedCategory = category;
        AudioManager.sharedInstance.PlaySound("new_button_rum", true);
    }
}
