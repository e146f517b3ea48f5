using UnityEngine;

/// <summary>
/// Opens the top lists of the configured type once the user is started and on the AoO master.
/// </summary>
public class ShowTopFriends : MonoBehaviour {

    public TopLists.TopListType type;

    void OnClick()
    {
        string message;

        // Stop opening while moving a building
        if (BuildingManager.Instance.MovedBuilding != null)
        {
            return;
        }

        // Switch back to the AoO master first
        if (NetworkManager.AoOEnabled && !NetworkManager.Instance.IsAoOMaster())
        {
            GUIManager.Instance.SwitchAoOMaster(false);
            return;
        }

        // If the user isn't a pirate yet, don't let him
        if (!NetworkManager.m_NetworkStarted)
        {
            message = Language.Get("S_CANT_COMPARE_LOCKED", "MainUI");
            GUIManager.Instance.ShowImportantMessage(ref message);
            return;
        }

        // Open UI
        UIPanel panel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.TOPLISTS, true);
        if (!panel)
        {
            return;
        }

        TopLists content = panel.GetComponent<TopLists>();
        // LoadData is called after the panel is shown, so the panel opens even if loading fails.
        if (!content)
        {
            return;
        }

        // Specify what list to show
        content.LoadData(type);
    }

}
