/*
 * Guides the player to the leader's lounge info button. Step 0 highlights every lounge and moves
 * the camera to one if it exists. Step 1 waits for the lounge's radial menu, then steps 2 and 3
 * highlight the info button and wait for the radial menu to close. The sequence aborts when
 * TutorialsManager or GUIManager is gone or an unexpected panel opens.
 */
using UnityEngine;

/// <summary>
/// Show Me How to Upgrade the leader
/// </summary>
public class ShowMeHowUpgradeLeader : ShowMeHowBase
{
	public ShowMeHowUpgradeLeader()
	{
	}
	
	public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
	{
		return ShowMeHowManager.ShowMeHow.UpgradeLeader;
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
		case 0: // Jump to the leader's lounge.
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.BUILDING;
			_toHighlight.buildingType = eBuildingType.LEADERS_LOUNGE;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			{
				// Without a lounge there is nothing to move the camera to, but the highlight is
				// already set and the step advances.
				Building loungeBuilding = Building.GetBuilding(eBuildingType.LEADERS_LOUNGE);
				if (loungeBuilding)
				{
					RtsCamera rtsCamera = Camera.main.GetComponent<RtsCamera>();
					if (rtsCamera)
					{
						rtsCamera.JumpTo(loungeBuilding.gameObject, true);
						rtsCamera.ForcedUpdate();
					}
				}
				
				AdvanceStep();
			}
			break;
		
		case 1:
			if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU)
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

				// A radial menu for a different building does not abort here. The step keeps
				// waiting until the lounge's own menu is opened.
				if (focusedBuilding.buildingType == eBuildingType.LEADERS_LOUNGE)
				{
					ClearHighlights();
					AdvanceStep();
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
			// Any change away from the radial menu counts as done, whether the info button was
			// pressed or the menu was closed.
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
