/*
 * Walks the player to the construction button and then the Skulls category, followed by two guides
 * about stores and carpenters; the black market button is unlocked at step 0. Each step in Run
 * tests its advance condition first. It then backtracks if the player has left the stronghold, or
 * at step 2 if the window is gone. Otherwise it shows its highlight or guide once, guarded by
 * CurrentDisplayedStep lagging CurrentTutorialStep. Step 5 only records itself as displayed, which
 * is what IsComplete waits for.
 */
using UnityEngine;

public class TutorialIntroducingStore : TutorialBase
{
	public override int GetPriority()
	{
		return 0;
	}

	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.NONE;
	}
	
	public override bool IsReadyToStart()
	{
		return false;
	}
	
	public override bool IsComplete()
	{
		if(TutorialsManager.Instance == null || GameManager.Instance == null)
			return false;
		
		if(CurrentDisplayedStep >= 5 && CurrentTutorialStep >= 5)
			return true;
		
		return false;
	}
	
	public override void PrepareFirstRun()
	{
		StartDelay = 1f;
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
			HUDElement.Unlock(eHUDElement.BLACK_MARKET);
			AdvanceStep();
			break;
		case 1:
			// check for advance
			if(GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CONSTRUCTION_MENU)
			{
				AdvanceStep();
			}
			else if(!TutorialsManager.Instance.InPlayerStronghold())
			{
				BacktrackStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				TutorialsManager.Instance.ShowTutorialGuide("You'll need to purchase from the Construction Mill most of the time, however some purchases will be from other stores that are highlighted with blue sparkles in the Stronghold.", false, "Nice");
				toHighlight.Clear();
				toHighlight.element = eHLElement.BUILD_MENU_BUTTON;
				TutorialsManager.Instance.HighlightElement(ref toHighlight, true);

				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		// Step 2 only advances when the current window has a BuildingMenu. A window without one
		// would make GetComponent return null.
		case 2:
			// check for advance
			BuildingMenu buildingMenu = GUIManager.Instance.GetCurrentInGameWindow() != null ? GUIManager.Instance.GetCurrentInGameWindow().GetComponent<BuildingMenu>() : null;
			// Advancing requires the Skulls category to be selected in that menu. A missing window
			// or menu simply falls through to the later branches.
			if(buildingMenu != null && buildingMenu._skullsSmall.Selected)
			{
				AdvanceStep();
			}
			else if(GUIManager.Instance.GetCurrentInGameWindow() == null || !TutorialsManager.Instance.InPlayerStronghold())
			{
				BacktrackStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				toHighlight.Clear();
				toHighlight.element = eHLElement.BUILDING_CATEGORY_BUTTON;
				toHighlight.buildingCategory = eBuildingCategory.SKULLS;
				TutorialsManager.Instance.HighlightElement(ref toHighlight, true);
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 3:
			// check for advance
			toCheckAdvancement.Clear();
			toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
			// Steps 3 and 4 share one pattern: a guide is shown once, and dismissing it is the
			// only way forward.
			if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
			{
				AdvanceStep();
			}
			else if(!TutorialsManager.Instance.InPlayerStronghold())
			{
				BacktrackStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				TutorialsManager.Instance.ShowTutorialGuide("Skull Merchants sell Minions, Cannons, and Traps used for defense.  Simply purchase their necessary supplies and build a new defensive structure!", true, "Nahh, I'll pass");
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 4:
			// check for advance
			toCheckAdvancement.Clear();
			toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
			if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
			{
				AdvanceStep();
			}
			else if(!TutorialsManager.Instance.InPlayerStronghold())
			{
				BacktrackStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				TutorialsManager.Instance.ShowTutorialGuide("You'll need to purchase Carpenters to build structures and repair damage to your Stronghold.", false, "Nice");
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 5:
			// Setting the displayed step is all step 5 does; it brings both counters to 5 for
			// IsComplete.
			CurrentDisplayedStep = CurrentTutorialStep;
			break;
		}
	}
	
	public override void OnComplete()
	{
		base.OnComplete();
	}
}
