/*
 * Runs a rum storage tip as a small step machine that cannot start by itself, because
 * IsReadyToStart returns false. Each Run checks for abort, waits for AllowRunFromTime, shows the
 * storage guide once in the player's stronghold, then idles at the end step.
 */
using UnityEngine;

public class TutorialTipRumStorage : TutorialBase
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
		return false;//let the TutorialBob initiate this
	}
	
	public override bool IsComplete()
	{
		// Null check.
		if (TutorialsManager.Instance == null) return false;
		
		// Completion depends only on the building existing, not on CurrentTutorialStep, so the tip
		// can finish before its guide is shown.
		if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.RUM_STORAGE))
		{
			return true;
		}
		
		return false;
	}
		
	public override void PrepareFirstRun()
	{
		StartDelay = 1f;
		StartTime = Time.time;
		ShouldAbort = false;
		CurrentTutorialStep = 0;
	}
	
	//checks for abortion conditions
	public override void CheckForAbort()
	{
		if (TutorialsManager.Instance.IsHigherPriorityReadyToStart(GetPriority()))
		{
			Abort();
		}
	}
	
	public override void Run()
	{     
        CheckForAbort();
        
        if (Time.time < AllowRunFromTime)
        {
            return;
        }
        switch (CurrentTutorialStep)
        {
            case (int)BobWelcome.RumStorageSteps.INTRODUCTION:
                AdvanceStep();
                break;
                
            case (int)BobWelcome.RumStorageSteps.RUM_STORAGE_FIRST_BUILT:
                // Outside the stronghold this step waits without advancing.
                if (TutorialsManager.Instance.InPlayerStronghold() && CurrentDisplayedStep < CurrentTutorialStep)
                {
                	TutorialsManager.Instance.ShowTutorialGuide(CurrentLanguage.GetText("TUTORIAL:BOB_WELCOME_STORAGE_000"),false);
                    CurrentDisplayedStep = CurrentTutorialStep;
                    // Advances straight after showing the guide, without waiting for it to be
                    // dismissed.
                    AdvanceStep();
                }
                break;
                case (int)BobWelcome.RumStorageSteps.RUM_STORAGE_END:
                
                // Does nothing, so the tip stays here until IsComplete finds the storage built.
                break;
                
        }
	}
}
