/*
 * Guides the player to a chosen building's radial menu. Step 0 moves the camera to
 * ShowMeHowManager's Target and highlights it. Each later Run call reads the open in-game panel
 * and then advances, waits or aborts. m_building, set in step 0, lets steps 2 and 3 compare
 * against the menu's building and choose the hint that follows. Run does nothing before
 * _allowRunFromTime and aborts once a needed manager singleton is gone.
 */
using UnityEngine;

public class ShowMeHowShowBuilding : ShowMeHowBase
{
	/// <summary>
	/// Building component of the target, read in step 0. It stays null when the target has none,
	/// and steps 2 and 3 check for that.
	/// </summary>
	Building m_building = null;

	public ShowMeHowShowBuilding()
	{
	}
	
	public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
	{
		return ShowMeHowManager.ShowMeHow.ShowBuilding;
	}
	
	public override bool ShouldAbort()
	{
		// Uses Unity's object truth test, so a destroyed singleton counts as missing just as null
		// does.
		if (!TutorialsManager.Instance || !GUIManager.Instance || !ShowMeHowManager.Instance)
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
		case 0:
		{
			GameObject building = ShowMeHowManager.Instance.Target;
			// With no target nothing is moved to or highlighted, but the step still advances so
			// the player can open a menu on their own.
			if (building)
			{
				RtsCamera rtsCamera = Camera.main.GetComponent<RtsCamera>();
				if (rtsCamera)
				{
					rtsCamera.JumpTo(building, true);
					rtsCamera.ForcedUpdate();
				}
			
				m_building = building.GetComponent<Building>();
				if (m_building)
				{
					_toHighlight.Clear();
					_toHighlight.element = eHLElement.BUILDING;
					_toHighlight.buildingType = m_building.buildingType;
					_toHighlight.objectRef = building;
					TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
				}
			}

			AdvanceStep();
		}
		break;
		
		case 1:
			// While no panel is open this step keeps waiting; any other panel means the player
			// went elsewhere, so the sequence aborts.
			if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU)
			{
				ClearHighlights();
				AdvanceStep();
			}
			else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
			{
				Abort();
			}
			break;
			
		case 2:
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
			
			// m_building is null here if the target had no Building component; that case is
			// treated like a different building.
			if (m_building && radialMenu.Building.buildingType == m_building.buildingType)
			{
				ClearHighlights();
				AdvanceStep();
			}
			else
			{
				ClearHighlights();
				AdvanceStep(2);
			}
		}
		break;
		
		case 3:
			if (!m_building)
			{
				Abort();
				return;
			}
			
			// Buildings whose radial menu has an info button get that button highlighted; for
			// unit-training buildings the open menu focuses its units instead; any other type gets
			// no further hint.
			switch (m_building.buildingType)
			{
			case (eBuildingType.BLACKSMITH):
			case (eBuildingType.MAD_ALCHEMIST):
			case (eBuildingType.RAID_CAMP):
				_toHighlight.Clear();
				_toHighlight.element = eHLElement.RADIAL_INFO_BUTTON;
				TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
				AdvanceStep();
				break;
				
			case (eBuildingType.BASIC_BARRACKS):
			case (eBuildingType.SHOOTING_RANGE):
			case (eBuildingType.OUTPOST):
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

				radialMenu.FocusUnits();				
				AdvanceStep(2);
			}
				break;
				
			default:
				AdvanceStep(2);
				break;
			}
			break;
		
		case 4:
			if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.RADIAL_MENU)
			{
				ClearHighlights();
				AdvanceStep();
			}
			break;
			
		// Any _step value with no case of its own reaches Abort.
		default:
			Abort();
			break;
		}
	}
}
