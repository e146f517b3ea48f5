/*
 * Opens the settings panel unless a building is being moved. It initializes its tabbed panel, sets
 * the localized Options title, then queues an API event.
 */
using UnityEngine;

public class OpenSettings : MonoBehaviour
{
	void OnClick() 
    {
        if (BuildingManager.Instance.MovedBuilding != null)
            return;
        
        UIPanel settingsPanel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.SETTINGS, true);

        if (settingsPanel != null) 
        {
            TabbedPanel tabPanel = settingsPanel.GetComponent<TabbedPanel>();
            if(tabPanel)
            {
                tabPanel.Init();
                tabPanel.SetTitle(Language.Get("Options_OpenSettings_NoChroma", "Options"));
            }

            // The event is queued whenever the panel opened, even if it has no tabbed panel.
            EventManager.Instance.AddAPIEvent(PirateEventCreator.FlurryFacebookEvent(0));
        }
	}
}
