/*
 * Tutorial that points the player at the tavern. It shows a scallywag dialog, then highlights the
 * tavern and its radial info button, and once the info window is open adds a delayed highlight on
 * its close button. Dismissing the opening dialog jumps straight to the final step 4, skipping the
 * tavern walk-through. IsComplete needs step 4 reached and displayed while the player is in the
 * stronghold.
 */
using UnityEngine;

public class TutorialIntroducingTavern : TutorialBase
{
	/// <summary>
	/// Holds the time step 3 was first set up, or -1 when no close-button highlight is pending.
	/// </summary>
	private float stepUIPopupTime = -1f;
	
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
		if(TutorialsManager.Instance == null)
			return false;

		if(TutorialsManager.Instance.InPlayerStronghold() && CurrentTutorialStep >= 4 && CurrentDisplayedStep >= 4)
			return true;
		
		return false;
	}
	
	public override void PrepareFirstRun()
	{
		StartDelay = 0f;
		StartTime = Time.time;
		ShouldAbort = false;
		CurrentTutorialStep = 0;
		
		TutorialsManager.Instance.SetProgress(5, 0.5f);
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
				// Dismissing the dialog moves directly to step 4, the completion step. Step 1 has
				// no stronghold backtrack.
				JumpToStep(4);
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				TutorialsManager.Instance.ShowTutorialScallywag("This here is the O-Town Tavern.  Tis' a place for ye' sober folk.  Tis' also a good test for those who tend to press hard on buttons.  Go ahead--tap here...", false, "Go away!");
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 2:
			// check for advance
			if(GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
			{
				AdvanceStep();
			}
			// check for out of stronghold
			else if(!TutorialsManager.Instance.InPlayerStronghold())
			{
				BacktrackStep();
			}
			// set up tutorial
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				toHighlight.Clear();
				toHighlight.element = eHLElement.BUILDING;
				toHighlight.buildingType = eBuildingType.TAVERN;
				TutorialsManager.Instance.HighlightElement(ref toHighlight, true);
				
				toHighlight.Clear();
				toHighlight.element = eHLElement.RADIAL_INFO_BUTTON;
				TutorialsManager.Instance.HighlightElement(ref toHighlight, true);
				
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 3:
			// check for advance
			if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
			{
				AdvanceStep();
			}
			// check for out of stronghold
			else if(!TutorialsManager.Instance.InPlayerStronghold())
			{
				BacktrackStep();
			}
			// set up tutorial
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				// Only the time is recorded here. The highlight waits for the next branch, which
				// cannot fire on this same call because the branches are exclusive.
				stepUIPopupTime = Time.time;						
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			// check for popup delay
			else if(stepUIPopupTime >= 0f && stepUIPopupTime + 3f <= Time.time)
			{
				stepUIPopupTime = -1f;
				toHighlight.Clear();
				toHighlight.element = eHLElement.CLOSE_WINDOW_BUTTON;
				TutorialsManager.Instance.HighlightElement(ref toHighlight, true);
			}
			break;
		case 4:
			if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		}
	}
		
	public override void OnComplete()
	{
		TutorialsManager.Instance.SetProgress(6, 0f);
	}
}
