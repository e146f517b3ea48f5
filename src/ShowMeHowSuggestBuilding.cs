/*
 * Suggests something for the player to do with buildings. It either walks through constructing a
 * type that has not been built yet or through upgrading an existing building. Step 0 picks the
 * path: an unbuilt type from ShowMeHowManager comes first, and an upgradeable building is used
 * only when there is none. Every later step is sent through Run's default case to NewBuilding or
 * Upgradable, and both read the shared _step. Each call acts on the current step; a step that
 * waits on the player leaves _step as it is, so a later call checks the UI again.
 */
using UnityEngine;

public class ShowMeHowSuggestBuilding : ShowMeHowBase
{
	/// <summary>
	/// Set only in step 0. While it is not NONE, every later step goes to the construction path.
	/// </summary>
	eBuildingType m_newBuildingType = eBuildingType.NONE;
	/// <summary>
	/// Category whose tab in the construction menu holds m_newBuildingType. It is looked up once in
	/// step 0 so the category steps can compare against it.
	/// </summary>
	eBuildingCategory m_newBuildingCategory = eBuildingCategory.NONE;
	/// <summary>
	/// Used only when no unbuilt type exists. The path aborts in step 0 if this is also empty.
	/// </summary>
	Building m_upgradableBuilding = null;

	public ShowMeHowSuggestBuilding()
	{
	}

	public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
	{
		return ShowMeHowManager.ShowMeHow.SuggestBuilding;
	}

	public override bool ShouldAbort()
	{
		if (!TutorialsManager.Instance || !GUIManager.Instance || !ShowMeHowManager.Instance || !BuildingManager.Instance)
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
		// The unbuilt type is tried first. If it is NONE the upgradeable building is tried, and if
		// both are missing there is nothing to suggest.
		case 0: // Determine what suggest building action we are running.
			m_newBuildingType = ShowMeHowManager.Instance.RandomUnbuildBuilding;
			if (m_newBuildingType != eBuildingType.NONE)
			{
				m_newBuildingCategory = BuildingManager.Instance.GetBuildingCategoryFor(m_newBuildingType);
				AdvanceStep();
			}
			else
			{
				m_upgradableBuilding = ShowMeHowManager.Instance.RandomUpgradeableBuilding;
				if (m_upgradableBuilding)
				{
					AdvanceStep();
				}
				else
				{
					Abort();
				}
			}
			break;

		default:
			// The order matches step 0: a new-building choice wins, so the upgrade path runs only
			// when m_newBuildingType is NONE.
			if (m_newBuildingType != eBuildingType.NONE)
			{
				NewBuilding();
			}
			else if (m_upgradableBuilding != null)
			{
				Upgradable();
			}
			else
			{
				Abort();
			}
			break;
		}
	}

	/// <summary>
	/// Steps 1 to 7 of the construction path: open the build menu, pick the category, then the
	/// building. Steps 3 to 5 watch both _currentCategory and _expectedCategory on the BuildingMenu
	/// and step back when the player's category choice drifts from m_newBuildingCategory.
	/// </summary>
	public void NewBuilding()
	{
		switch (_step)
		{
		case 1:
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.BUILD_MENU_BUTTON;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			AdvanceStep();
			break;
			
		case 2:
			// A panel other than the construction menu means the player opened something else, so
			// the sequence aborts.
			if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CONSTRUCTION_MENU)
			{
				ClearHighlights();
				AdvanceStep();
			}
			else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
			{
				Abort();
			}
			break;
			
		case 3:
			// The highlight is set again on every call while this step waits, not only once.
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.BUILDING_CATEGORY_BUTTON;
			_toHighlight.buildingCategory = m_newBuildingCategory;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			{
				UIPanel constructionMenuPanel = GUIManager.Instance.GetCurrentInGameWindow();
				if (!constructionMenuPanel)
				{
					Abort();
					return;
				}
			
				BuildingMenu constructionMenu = constructionMenuPanel.GetComponent<BuildingMenu>();
				if (!constructionMenu)
				{
					Abort();
					return;
				}
				
				// Any chosen category counts here; step 4 checks whether it is the right one.
				if (constructionMenu._currentCategory != eBuildingCategory.NONE)
				{
					ClearHighlights();
					AdvanceStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU)
				{
					Abort();
				}
			}
			break;
			
		case 4:
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.BUILDING_CATEGORY_BUTTON;
			_toHighlight.buildingCategory = m_newBuildingCategory;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			{
				UIPanel constructionMenuPanel = GUIManager.Instance.GetCurrentInGameWindow();
				if (!constructionMenuPanel)
				{
					Abort();
					return;
				}
				
				BuildingMenu constructionMenu = constructionMenuPanel.GetComponent<BuildingMenu>();
				if (!constructionMenu)
				{
					Abort();
					return;
				}
				
				// If the category was cleared again, BacktrackStep returns to step 3 so the player
				// is asked once more to pick a category.
				if (constructionMenu._currentCategory == eBuildingCategory.NONE)
				{
					ClearHighlights();
					BacktrackStep();
				}
				else if (constructionMenu._expectedCategory == m_newBuildingCategory)
				{
					ClearHighlights();
					AdvanceStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU)
				{
					Abort();
				}
			}
			break;
			
		case 5:
			{
				UIPanel constructionMenuPanel = GUIManager.Instance.GetCurrentInGameWindow();
				if (!constructionMenuPanel)
				{
					Abort();
					return;
				}
				
				BuildingMenu constructionMenu = constructionMenuPanel.GetComponent<BuildingMenu>();
				if (!constructionMenu)
				{
					Abort();
					return;
				}
				
				// Once the wanted category is the current one, the building button can be
				// highlighted.
				if (constructionMenu._currentCategory == m_newBuildingCategory)
				{
					AdvanceStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU ||
						 constructionMenu._expectedCategory != m_newBuildingCategory)
				{
					// Correct did something, but it's not what we want.
					// Go back and re-run the steps.
					ClearHighlights();
					// For example, with the menu closed at step 5, BacktrackStep(2) leads back to
					// step 3, which re-highlights the category button and then aborts when it
					// finds the construction menu is no longer open.
					BacktrackStep(2);
				}
			}
			break;
			
		case 6:
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.BUILD_BUILDING_BUTTON;
			_toHighlight.buildingType = m_newBuildingType;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			AdvanceStep();
			break;
			
		case 7:
			{
				UIPanel constructionMenuPanel = GUIManager.Instance.GetCurrentInGameWindow();
				if (!constructionMenuPanel)
				{
					Abort();
					return;
				}
				
				BuildingMenu constructionMenu = constructionMenuPanel.GetComponent<BuildingMenu>();
				if (!constructionMenu)
				{
					Abort();
					return;
				}
				
				// Waits until the player leaves the category, by closing the menu or switching
				// tabs; after that the next step has no case and aborts.
				if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU ||
					constructionMenu._currentCategory != m_newBuildingCategory)
				{
					AdvanceStep();
				}
			}
			break;
		
		default:
			Abort();
			break;
		}
	}
	
	/// <summary>
	/// Steps 1 to 4 of the upgrade path: move the camera to m_upgradableBuilding, wait for its
	/// radial menu, then for the building info window, then for that window to close.
	/// </summary>
	private void Upgradable()
	{
		switch (_step)
		{
		case 1:
		{
			RtsCamera rtsCamera = Camera.main.GetComponent<RtsCamera>();
			if (rtsCamera)
			{
				rtsCamera.JumpTo(m_upgradableBuilding.gameObject, true);
				rtsCamera.ForcedUpdate();
			}
			
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.BUILDING;
			_toHighlight.buildingType = m_upgradableBuilding.buildingType;
			_toHighlight.objectRef = m_upgradableBuilding.gameObject;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			AdvanceStep();
		}
		break;
		
		case 2:
			if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU)
			{
				ClearHighlights();
				// Points at the upgrade control inside the radial menu that has just opened.
				_toHighlight.Clear();
				_toHighlight.element = eHLElement.UPGRADE_BUILDING_BUTTON;
				TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
				AdvanceStep();
			}
			else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
			{
				Abort();
				return;
			}
			break;
			
		case 3:
			// While the radial menu stays open this step keeps waiting; any panel other than the
			// info window or the radial menu aborts.
			if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
			{
				ClearHighlights();
				// Highlighted again because the info window is a new panel with its own upgrade
				// button.
				_toHighlight.Clear();
				_toHighlight.element = eHLElement.UPGRADE_BUILDING_BUTTON;
				TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
				AdvanceStep();
			}
			else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.RADIAL_MENU)
			{
				Abort();
				return;
			}
			break;
			
		case 4:
			if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
			{
				AdvanceStep();
			}
			break;
		
		default:
			Abort();
			break;
		}
	}
}
