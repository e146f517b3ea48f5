/*
 * Guides the player to the unit list of a unit-training building. Step 0 highlights every
 * barracks, shooting range and outpost and moves the camera to the basic barracks. Step 1 waits
 * for a radial menu and, if it belongs to one of those three types, clears the highlights and
 * tells the menu to focus its units.
 */
using UnityEngine;

public class ShowMeHowTrainUnits : ShowMeHowBase
{
	public ShowMeHowTrainUnits()
	{
	}

	public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
	{
		return ShowMeHowManager.ShowMeHow.TrainUnits;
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
		case 0: // Jump to the building.
			// The same _toHighlight is passed three times, with only buildingType changed between
			// calls, so all three training building types light up.
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.BUILDING;
			_toHighlight.buildingType = eBuildingType.BASIC_BARRACKS;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			_toHighlight.buildingType = eBuildingType.SHOOTING_RANGE;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			_toHighlight.buildingType = eBuildingType.OUTPOST;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			{
				Building barracks = Building.GetBuilding(eBuildingType.BASIC_BARRACKS);
				// Without a basic barracks the camera stays put, but the highlights remain.
				if (barracks)
				{
					RtsCamera rtsCamera = Camera.main.GetComponent<RtsCamera>();
					if (rtsCamera)
					{
						rtsCamera.JumpTo(barracks.gameObject, true);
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
				
					// Any of the three highlighted types is accepted, not only the barracks the
					// camera moved to.
					if (focusedBuilding.buildingType == eBuildingType.BASIC_BARRACKS ||
						focusedBuilding.buildingType == eBuildingType.SHOOTING_RANGE ||
						focusedBuilding.buildingType == eBuildingType.OUTPOST)
					{
						ClearHighlights();
						radialMenu.FocusUnits();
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

		// Reached once step 1 has advanced, which ends the sequence.
		default:
			Abort();
			break;
		}
	}
}
