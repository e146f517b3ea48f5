/*
 * Guides the player to the blacksmith's info button. Step 0 highlights the blacksmith and moves
 * the camera to it. Step 1 requires the radial menu that opens to be the blacksmith's and aborts
 * for any other building. Steps 2 and 3 highlight the info button and wait for the radial menu to
 * close.
 */
using UnityEngine;

public class ShowMeHowUpgradeUnits : ShowMeHowBase
{
	public ShowMeHowUpgradeUnits()
	{
	}

	public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
	{
		return ShowMeHowManager.ShowMeHow.UpgradeUnits;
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
		case 0: // Jump to the blacksmith.
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.BUILDING;
			_toHighlight.buildingType = eBuildingType.BLACKSMITH;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			{
				// The camera moves only if a blacksmith is found; the step still advances so the
				// highlight can guide the player.
				Building blacksmith = Building.GetBuilding(eBuildingType.BLACKSMITH);
				if (blacksmith)
				{
					RtsCamera rtsCamera = Camera.main.GetComponent<RtsCamera>();
					if (rtsCamera)
					{
						rtsCamera.JumpTo(blacksmith.gameObject, true);
						rtsCamera.ForcedUpdate();
					}
				}
				
				AdvanceStep();
			}
			break;
			
		case 1:
			// With no panel open the step keeps waiting; a panel other than the radial menu
			// aborts.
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

					if (focusedBuilding.buildingType == eBuildingType.BLACKSMITH)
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
			_toHighlight.element = eHLElement.RADIAL_INFO_BUTTON;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			AdvanceStep();
			break;
			
		case 3:
			// Leaving the radial menu by any route completes the sequence, and the step that
			// follows falls to Abort.
			if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.RADIAL_MENU)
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
