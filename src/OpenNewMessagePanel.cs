/*
 * Decides once, at Start, whether the button is visible: only when online and the tribe name is
 * not DEFAULT_GANG. A click opens the create broadcast message panel.
 */
using UnityEngine;

public class OpenNewMessagePanel : MonoBehaviour {

    void Start()
    {
        if (NetworkManager.Instance.IsOnline() && GameManager.Instance.GetMyTribeName() != "DEFAULT_GANG")
        {
            NGUITools.SetActive(this.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(this.gameObject, false);
        }
    }

    void OnClick()
    {
        GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.CREATE_BROADCAST_MESSAGE, true);
    }
}
