/*
 * Guides the player through upgrading the mansion. Step 0 highlights it and moves the camera
 * there. Step 1 waits for its radial menu. Steps 2 and 3 highlight the upgrade button and wait for
 * the building info window. Steps 4 and 5 highlight the upgrade button again and wait for that
 * window to close. Opening any other building's radial menu, or an unrelated panel, aborts.
 */
using UnityEngine;

/// <summary>
/// Show Me How to Upgrade the mansion
/// </summary>
public class ShowMeHowUpgradeMansion : ShowMeHowBase
{
	public ShowMeHowUpgradeMansion()
	{
	}

	public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
	{
		return ShowMeHowManager.ShowMeHow.UpgradeMansion;
	}
	
	public override bool ShouldAbort()
	{
		if (!TutorialsManager.Instance || !GUIManager.Instance)
		{
			return true;
		}
		return false;
	}
	
	public override void Run()
	{
		if (Time.time < _allowRunFromTime)
		{
			return;
		}
		if (ShouldAbort())
		{
			Abort();
			return;
		}
		
		switch (_step)
		{
		case 0: // Jump to the mansion.
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.BUILDING;
			_toHighlight.buildingType = eBuildingType.MANSION;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			{
				// The camera moves only if a mansion exists; the step advances either way.
				Building mansion = Building.GetBuilding(eBuildingType.MANSION);
				if (mansion)
				{
					RtsCamera rtsCamera = Camera.main.GetComponent<RtsCamera>();
					if (rtsCamera)
					{
						rtsCamera.JumpTo(mansion.gameObject, true);
						rtsCamera.ForcedUpdate();
					}
				}
				
				AdvanceStep();
			}
			break;
			
		case 1:
			if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU)
			{
				{
					UIPanel radialMenuPanel = GUIManager.Instance.GetCurrentInGameWindow();
					if (!radialMenuPanel)
					{
						Abort();
						return;
					}
				
					RadialMenu radialMenu = radialMenuPanel.GetComponent<RadialMenu>();
					if (!radialMenu)
					{
						Abort();
						return;
					}

					Building focusedBuilding = radialMenu.Building;
					if (!focusedBuilding)
					{
						Abort();
						return;
					}

					// Unlike the leader's lounge sequence, a radial menu for any other building
					// ends the sequence.
					if (focusedBuilding.buildingType == eBuildingType.MANSION)
					{
						ClearHighlights();
						AdvanceStep();
					}
					else
					{
						Abort();
					}
				}
			}
			else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
			{
				Abort();
			}
			break;

		case 2:
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.UPGRADE_BUILDING_BUTTON;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			AdvanceStep();
			break;

		case 3:
			// The radial menu staying open keeps this step waiting; any panel other than the info
			// window aborts.
			if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
			{
				ClearHighlights();
				AdvanceStep();
			}
			else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.RADIAL_MENU)
			{
				Abort();
			}
			break;
			
		case 4:
			// The info window is a new panel with its own upgrade button, so the highlight is set
			// again for it.
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.UPGRADE_BUILDING_BUTTON;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			AdvanceStep();
			break;
			
		case 5:
			// Closing the info window, whether or not the upgrade was bought, finishes the last
			// step.
			if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
			{
				ClearHighlights();
				AdvanceStep();
			}
			break;
		
		default:
			Abort();
			break;
		}
	}
}
