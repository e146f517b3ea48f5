/*
 * Closes the current panel, clears the active building, loads the player's Home stronghold and
 * shows the HUD.
 */
using UnityEngine;

public class ReturnHome : MonoBehaviour
{
	void OnClick()
	{
        GUIManager.Instance.HideCurrentInGamePanel();
		BuildingManager.Instance.activeBuilding = null;

		string ownerId = GameManager.Instance.GetPlayerId();
		// Player ids of two characters or fewer skip the level load.
		if (!string.IsNullOrEmpty(ownerId) && ownerId.Length > 2)
		{
			GameManager.Instance.StartLoadingLevel("Home", LevelType.STRONGHOLD, ownerId, string.Empty);
		}

        GUIManager.Instance.ShowPanel(PanelContainer.ContainerID.HUD);
	}
}
