/*
 * Opens the gang profile for TribeId when its object is clicked, through a UIEventListener click
 * handler added in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class OpenTribeInfo : MonoBehaviour
{
    public string TribeId;
    public BaseTribePanel ParentPanel;

    void OnDestroy()
    {
        if (gameObject)
        {
            // Removing the handler stops the listener from calling into this destroyed component.
            UIEventListener.Get(gameObject).onClick -= OnOpenTribeInfo;
        }
    }

    void Awake()
    {
        if (gameObject)
        {
            UIEventListener.Get(gameObject).onClick += OnOpenTribeInfo;
        }
    }

    void OnOpenTribeInfo(GameObject button)
    {
        GUIManager.Instance.OpenProfile(this.TribeId, PanelContainer.ContainerID.GANGPROFILE);
    }
}
