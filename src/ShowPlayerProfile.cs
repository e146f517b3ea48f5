/*
 * On click, opens the profile panel for playerId, or logs an error and opens nothing when the id
 * is not a valid GUID.
 */
using UnityEngine;

public class ShowPlayerProfile : MonoBehaviour {

	public string playerId;

    void OnClick()
    {
        if (!NetworkManager.IsValidGUID(playerId))
        {
            Debug.LogError(name + ": Player Id " + playerId + " not found.");
            return;
        }

        GUIManager.Instance.OpenProfile(playerId, PanelContainer.ContainerID.PLAYERPROFILE);
    }
}
