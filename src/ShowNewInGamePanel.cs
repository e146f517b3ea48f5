/*
 * Opens the in-game panel chosen by panelID when clicked.
 */
using UnityEngine;

public class ShowNewInGamePanel : MonoBehaviour
{
    public PanelContainer.ContainerID panelID;

    void OnClick()
    {
        GUIManager.Instance.ShowNewInGamePanel(panelID);
    }
}
