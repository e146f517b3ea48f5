/*
 * Tutorial that introduces the Mad Alchemist building. It shows a guide, then the construction
 * button, then the alchemist's building category, then a guide on how the building behaves. Run
 * checks for abort and the start time, then handles the current step. Setup code runs once per
 * step while CurrentDisplayedStep is behind CurrentTutorialStep. Step 6 only marks itself
 * displayed, and IsComplete also requires the player to be in the stronghold.
 */
using UnityEngine;


public class TutorialMadAlchemist : TutorialBase
{
	public override int GetPriority()
	{
		return 0;
	}

	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.MadAlchemist;
	}
	
	public override bool IsReadyToStart()
	{
		return false;
	}
	
	public override bool IsComplete()
	{
		if(TutorialsManager.Instance == null)
			return false;

		if(TutorialsManager.Instance.InPlayerStronghold() && CurrentDisplayedStep >= 6 && CurrentTutorialStep >= 6)
			return true;
		
		return false;
	}
	
	public override void PrepareFirstRun()
	{
		StartDelay = 0f;
		StartTime = Time.time;
		ShouldAbort = false;
		CurrentTutorialStep = 0;
	}

	public override void Run()
	{
		CheckForAbort();
		
		if(Time.time < AllowRunFromTime)
			return;
		
		switch(CurrentTutorialStep)
		{
		case 0:
			AdvanceStep();
			break;
		case 1:
			toCheckAdvancement.Clear();
			toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
			if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
			{
				// The dismissal click may arrive while the creepy-guy guide still reports not
				// ready. In that case it is dismissed here directly, and the step advances either
				// way.
				if(!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY))
					TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY, false);
				AdvanceStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				TutorialsManager.Instance.ShowTutorialGuide("Ahhh.. you still here? I guess you're wondering how to get more loot. I got something that will help you on that, the Mad Alchemist.", false, "What's your point?");
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 2:
			// check for advance
			if(GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.NONE)
			{
				AdvanceStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 3:
			// unlock
			HUDElement.Unlock(eHUDElement.CONSTRUCTION);
			HUDElement.ShowElement(eHUDElement.CONSTRUCTION);
			// check for another panel open
			if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU &&
				GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
			{
				BacktrackStep();
			}
			// check for advance
			else if(GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CONSTRUCTION_MENU)
			{
				AdvanceStep();
			}
						// set up tutorial
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				toHighlight.Clear();
				toHighlight.element = eHLElement.BUILD_MENU_BUTTON;
				TutorialsManager.Instance.HighlightElement(ref toHighlight, true);
				
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 4:
			// check for advance
			if(GUIManager.Instance.GetCurrentInGameWindow() != null && GUIManager.Instance.GetCurrentInGameWindow().GetComponent<BuildingMenu>() != null && GUIManager.Instance.GetCurrentInGameWindow().GetComponent<BuildingMenu>()._supportSmall.Selected)
			{
				AdvanceStep();
			}
			else if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU || !TutorialsManager.Instance.InPlayerStronghold())
			{
				BacktrackStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				toHighlight.Clear();
				toHighlight.element = eHLElement.BUILDING_CATEGORY_BUTTON;
				// The category is asked of BuildingManager rather than being fixed, so the
				// highlight follows whichever category holds the alchemist building.
				toHighlight.buildingCategory = BuildingManager.Instance.GetBuildingCategoryFor(eBuildingType.MAD_ALCHEMIST);
				TutorialsManager.Instance.HighlightElement(ref toHighlight, true);
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 5:
			// check for advance
			toCheckAdvancement.Clear();
			toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
			if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
			{
				// Handles a not-yet-ready creepy-guy guide the same way as step 1.
				if(!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY))
					TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY, false);
				AdvanceStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				TutorialsManager.Instance.ShowTutorialGuide("Mad Alchemists process Rum into Gold, but they can be dangerous. Their recipes are volatile and if they don't have their full flock of Chickens, or if they run out of ingredients, they will explode! (Big bada-boom!). Good thing you can repair it.", false, "Blow it up?");
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 6:
			CurrentDisplayedStep = CurrentTutorialStep;
			break;
		}
	}	
	
	public override void OnComplete()
	{
	}
}
