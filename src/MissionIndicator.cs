using UnityEngine;

/// <summary>
/// Marker shown over the mansion while a mission reward waits. A click opens the missions panel.
/// </summary>
public class MissionIndicator : MonoBehaviour
{
	private BuildingMansion building;

	/// <summary>
	/// The mansion the marker floats over.
	/// </summary>
	public BuildingMansion Building
	{
		get { return building; }
		set { building = value; }
	}

	private void OnClick()
	{
		// Ignored while a building is being moved, like the other panel openers.
		if (BuildingManager.Instance != null && BuildingManager.Instance.MovedBuilding != null)
		{
			return;
		}
		GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.MISSIONS_PANEL, true);
	}
}
