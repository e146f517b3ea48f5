/*
 * Tutorial that leads to naming the player's title. It runs a chain of guides, opens the naming
 * UI, and ends with a closing guide. PrepareFirstRun also unblocks the first grid blocker before
 * any step runs. Steps 2 to 6 each advance on a click of their element, backtrack if the player
 * leaves the stronghold, and otherwise show their UI once while CurrentDisplayedStep lags
 * CurrentTutorialStep. Step 7 only marks itself displayed, which is the condition IsComplete
 * checks.
 */
using UnityEngine;


public class TutorialNamingStronghold : TutorialBase
{
	private bool firstStep = true;
	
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
		
		if(CurrentDisplayedStep >= 7 && CurrentTutorialStep >= 7)
			return true;
		
		return false;
	}
	
	public override void PrepareFirstRun()
	{
		StartDelay = 0.5f;
		StartTime = Time.time;
		ShouldAbort = false;
		CurrentTutorialStep = 0;
		
		// open up the grid
		BlockerManager.Instance.GetFirstBlocker().GetComponent<GridBlocker>().UnBlock();
	}
	
	public override void Run()
	{		
		CheckForAbort();
		
		if(Time.time < AllowRunFromTime)
			return;
		
		switch(CurrentTutorialStep)
		{
		// There is no case 1; case 2 is the first step that shows anything.
		case 0:
			// skip ahead two steps
			AdvanceStep(2);
			break;
		case 2:
			// check for advance
			toCheckAdvancement.Clear();
			toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
			// Steps 2, 3, 4 and 6 follow the same pattern, differing only in guide text and the
			// second argument. Dismissing the guide is their only way to advance.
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
				TutorialsManager.Instance.ShowTutorialGuide("Last, but definitely not least, is your glorious title as Captain.", true, "Nice");
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 3:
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
				TutorialsManager.Instance.ShowTutorialGuide("It’s time to wave the Jolly Roger, arr! Once yer Stronghold is complete, give a name ye pirates will fear, a name that will strike terror into yer enemies!", true, "Got it");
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
				TutorialsManager.Instance.ShowTutorialGuide("Players with large followings often gain names they pass on as legacies. Ye'll need a moniker that'll including Pirate, Seadog, Buccaneer, or Swashbuckler at the end, ya' can't be just taking the credit.", false, "Nice");
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 5:
			// check for advance
			toCheckAdvancement.Clear();
			// Step 5 advances on the naming button rather than a guide dismissal, so the player
			// has to use the naming UI opened below to go on.
			toCheckAdvancement.element = eHLElement.NAME_STRONGHOLD_BUTTON;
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
				// show naming UI
				GUIManager.Instance.ShowTutorialPlayerNaming();
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 6:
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
				TutorialsManager.Instance.ShowTutorialGuide("Live with it! That will be who you are until you level up and change your name.  Your Stronghold is your Castle, so you can decorate and change it up as you wish--including the name of your castle!", false, "Got it");
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 7:
			// Marking step 7 displayed satisfies IsComplete, which here does not check that the
			// player is in the stronghold.
			CurrentDisplayedStep = CurrentTutorialStep;
			break;
		}
	}
}
