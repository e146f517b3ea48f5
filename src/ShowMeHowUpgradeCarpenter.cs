/*
 * Leads the player through the build menu to the carpenter entry. Steps 0 and 1 highlight the
 * build menu button and wait for the construction menu. Steps 2 to 4 highlight the support
 * category and wait until the BuildingMenu both expects it and shows it. Steps 5 and 6 highlight
 * the carpenter button and wait for the player to leave that category. Because ShouldAbort never
 * returns true, no manager singleton is checked before a step uses it.
 */
using UnityEngine;

public class ShowMeHowUpgradeCarpenter : ShowMeHowBase
{
	public ShowMeHowUpgradeCarpenter()
	{
	}

	public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
	{
		return ShowMeHowManager.ShowMeHow.UpgradeCarpenter;
	}
	
	public override bool ShouldAbort()
	{
		// Don't abort, even if There is no upgradeable carpenter in the building list. We still
		// want to show the player the construction menu.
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
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.BUILD_MENU_BUTTON;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			AdvanceStep();
			break;
			
		case 1:
			// A panel other than the construction menu aborts; no open panel keeps this step
			// waiting.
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
			
		case 2:
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.BUILDING_CATEGORY_BUTTON;
			_toHighlight.buildingCategory = eBuildingCategory.SUPPORT;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			AdvanceStep();
			break;
			
		case 3:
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
				
				// If _expectedCategory is still NONE the player has not chosen yet, so the step
				// waits. Choosing any other category aborts.
				if (constructionMenu._expectedCategory == eBuildingCategory.SUPPORT)
				{
					ClearHighlights();
					AdvanceStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU ||
						 constructionMenu._expectedCategory != eBuildingCategory.NONE)
				{
					Abort();
				}
			}
			break;
			
		case 4:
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
				
				// Waits for the support tab to become current. If the menu closes or another
				// category becomes expected, the highlight is restored and BacktrackStep returns
				// to step 3.
				if (constructionMenu._currentCategory == eBuildingCategory.SUPPORT)
				{
					AdvanceStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU ||
						 constructionMenu._expectedCategory != eBuildingCategory.SUPPORT)
				{
					ClearHighlights();
					_toHighlight.Clear();
					_toHighlight.element = eHLElement.BUILDING_CATEGORY_BUTTON;
					_toHighlight.buildingCategory = eBuildingCategory.SUPPORT;
					TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
					BacktrackStep();
				}
			}
			break;
			
		case 5:
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.BUILD_BUILDING_BUTTON;
			_toHighlight.buildingType = eBuildingType.CARPENTER;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			AdvanceStep();
			break;
			
		case 6:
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
				
				// Advances once the player closes the menu or leaves the support tab. The step
				// after this one has no case, so the sequence then aborts.
				if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU ||
					constructionMenu._currentCategory != eBuildingCategory.SUPPORT)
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
}
