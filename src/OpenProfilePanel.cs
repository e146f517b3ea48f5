/*
 * Opens either the current tribe's gang profile or the player's own profile on click, depending on
 * Type.
 */
using System;
using UnityEngine;

public class OpenProfilePanel : MonoBehaviour
{
    public enum ProfileType
    {
        NONE,
        GANG,
        PLAYER
    }

    public ProfileType Type;

    void OnClick()
    {
		// The click needs both managers, one for the id and one for the panel, so if either is
		// missing the click does nothing.
		if (!GUIManager.Instance || !GameManager.Instance) return;

		switch (Type) {
		case ProfileType.GANG:  
            GUIManager.Instance.OpenProfile(GameManager.Instance.GetTribeId(), PanelContainer.ContainerID.GANGPROFILE);
			break;
		case ProfileType.PLAYER:   
            GUIManager.Instance.OpenProfile(GameManager.Instance.GetPlayerId(), PanelContainer.ContainerID.PLAYERPROFILE);
			break;
		// NONE lands here and opens nothing.
		default:
			break;
		}
	}
}
