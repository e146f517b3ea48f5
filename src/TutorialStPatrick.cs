/*
 * Runs a short event dialogue during the St Patrick event, in which a guide character speaks three
 * lines, one per step, each shown once and advanced when the player dismisses it. PrepareFirstRun
 * resets the step before Run is polled. Each Run checks for abort, waits for AllowRunFromTime and
 * then handles the current step. CurrentTutorialStep tracks progress, and CurrentDisplayedStep
 * records whose message has already been shown, which IsComplete compares against a fixed count.
 */
using UnityEngine;

public class TutorialStPatrick : TutorialBase
{
    private enum Step
    {
        START = 0,
        PATRICK1,
        PATRICK2,
        PATRICK3,
        PATRICK4,
        STEP_COUNT
    }

    /// <summary>
    /// Its STEP_COUNT of 4 equals Step.PATRICK4, not Step.STEP_COUNT (5), so IsComplete holds once
    /// the step reaches PATRICK4 and that step has been polled.
    /// </summary>
    private enum StepsToShowMessageFor
    {
        STEP_COUNT = 4
    }

    private bool patrickStarted = false;

    public override int GetPriority()
    {
        // CheckForAbort passes this value to IsHigherPriorityReadyToStart, so a ready tutorial
        // with a higher priority than this one stops it.
        return 8998;
    }

    public override TutorialsManager.Tutorial GetTutorialType()
    {
        return TutorialsManager.Tutorial.StPatrick;
    }

    public override bool IsReadyToStart()
    {
        if((TutorialsManager.Instance == null) || (GUIManager.Instance == null) || (BuildingManager.Instance == null)) {
            return false;
        }
        
        // Starts only while an event is running and that event is ST_PATRICK.
        if(!GameManager.Instance.IsEvent || GameManager.Instance.CurrentEvent != eEventType.ST_PATRICK) {
            return false;
        }

        if(!TutorialsManager.Instance.InPlayerStronghold()) {
            return false;
        }

        if(TutorialsManager.Instance.AnyMainTutorialsLeftToDo()) {
            return false;
        }

        bool specialShopFound = false;
        // The loop keeps going after a match; finding any one SPECIAL_SHOP is enough.
        foreach(Building building in Building.AllInstances) {
            if(building.buildingType == eBuildingType.SPECIAL_SHOP) {
                specialShopFound = true;
            }
        }

        if(!specialShopFound) {
            return false;
        }
        
        if(TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.StPatrick)) {
            return false;
        }

        // Waits until no in-game panel is open, so the dialogue never starts over a menu.
        if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE) {
            return false;
        }

        return true;
    }
    
    public override bool IsComplete()
    {
        // Worked case: after the third speech is dismissed the step becomes PATRICK4 (4); the next
        // Run sets CurrentDisplayedStep to 4, and both comparisons against 4 then hold.
        if(TutorialsManager.Instance.InPlayerStronghold() && (CurrentTutorialStep >= (int) StepsToShowMessageFor.STEP_COUNT) 
		   		&& (CurrentDisplayedStep >= (int)StepsToShowMessageFor.STEP_COUNT))
        {
            return true;
        }

        return false;
    }
    
    public override void PrepareFirstRun()
    {
        StartDelay = 0.2f;
        StartTime = Time.time;
        ShouldAbort = false;
        // Every first run begins at START, whose case only advances to the first speech.
        CurrentTutorialStep = (int)Step.START;
    }

    public override void CheckForAbort()
    {
    	// If we are not in the player's own stronghold, abort the tutorial
    	if(!TutorialsManager.Instance.InPlayerStronghold())
        {
            Abort();
        }
    
    	//If something that has a higher priority is calling us to run, we abort so it can run
        if(TutorialsManager.Instance.IsHigherPriorityReadyToStart(GetPriority()))
        {
            Abort();
        }
    }

	public override void Run()
	{   	  
		// CheckForAbort runs before the time gate, so its stronghold and priority tests apply even
		// before AllowRunFromTime.
		CheckForAbort();
		if(Time.time < AllowRunFromTime)
            return;

        switch(CurrentTutorialStep)
        {
        	case (int)Step.START:
        		AdvanceStep();
        		break;

        	case (int)Step.PATRICK1:
	            toCheckAdvancement.Clear();
	            toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

	            // Each speech step keeps the same order. A dismiss click advances, leaving the
	            // stronghold steps back, and otherwise the speech is shown only while
	            // CurrentDisplayedStep lags, so it appears once per step rather than on every
	            // poll.
	            if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement)) {
	            	AdvanceStep();
	            }
	            else if(!TutorialsManager.Instance.InPlayerStronghold()) {
	            	BacktrackStep();
	            }
	            else if(CurrentDisplayedStep < CurrentTutorialStep) {
            		TutorialsManager.Instance.ShowEventGuide(TutorialBase.PatrickSpeak1, false, TutorialBase.PatrickName);   
                    CurrentDisplayedStep = CurrentTutorialStep;
	            }
        		break;

        	case (int)Step.PATRICK2:
	            toCheckAdvancement.Clear();
	            toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

	            if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement)) {
	            	AdvanceStep();
	            }
	            else if(!TutorialsManager.Instance.InPlayerStronghold()) {
	            	BacktrackStep();
	            }
	            else if(CurrentDisplayedStep < CurrentTutorialStep) {
            		TutorialsManager.Instance.ShowEventGuide(TutorialBase.PatrickSpeak2, false, TutorialBase.PatrickName);   
                    CurrentDisplayedStep = CurrentTutorialStep;
	            }
        		break;

        	case (int)Step.PATRICK3:
	            toCheckAdvancement.Clear();
	            toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

	            if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement)) {
	            	AdvanceStep();
	            }
	            else if(!TutorialsManager.Instance.InPlayerStronghold()) {
	            	BacktrackStep();
	            }
	            else if(CurrentDisplayedStep < CurrentTutorialStep) {
            		TutorialsManager.Instance.ShowEventGuide(TutorialBase.PatrickSpeak3, false, TutorialBase.PatrickName);   
                    CurrentDisplayedStep = CurrentTutorialStep;
	            }
        		break;

        	case (int)Step.PATRICK4:
	            // No speech here; this step only records itself as displayed so that IsComplete
	            // can succeed.
	            if(CurrentDisplayedStep < CurrentTutorialStep) {
                    CurrentDisplayedStep = CurrentTutorialStep;
	       		}
        		break;

        	case (int)Step.STEP_COUNT:
			default:
				break;
        }
	}
}
