using UnityEngine;

/// <summary>
/// Shown at home when GameManager.WorseAttacker is 7 or more. Priority 7998 is one lower than the
/// Worse tips.
/// </summary>
public class TutorialTipWorstAttacker : TutorialBase
{
	public override int GetPriority()
	{
		return 7998;
	}
	
	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.TipWorstAttacker;
	}

	public override bool IsReadyToStart() 
	{
		//do not evaluate if any of these aren't available
		if (TutorialsManager.Instance == null || 
		    GUIManager.Instance == null ||
		    BuildingManager.Instance == null)
		{
			return false;
		}
		
		//do not show in the tutorial beach or any other island
		if (!TutorialsManager.Instance.InPlayerStronghold())
		{
			return false;
		}
		
		//do not evaluate if tutorial is not on the default menu state
		if (GUIManager.Instance.CurrentInGamePanelID != 
			PanelContainer.ContainerID.NONE)
		{
			return false;
		}
		
		//do not attup this tutorial if the mansion is max level
		if (TutorialsManager.Instance.IsBuildingUpgraded(eBuildingType.MANSION, 5))
		{
			return false;
		}
		
		// Same counter as the Worse attacker tip, but with a higher threshold: 7 instead of 5.
		if(GameManager.Instance.GetRaidsLost() >= 7)
		{
			return true;
		}
		
		return false;
	}
	//hides the guide when all steps are complete
	//and the player has returned home
	public override bool IsComplete()
	{
		// Finishes only at home, after both the step and the displayed step reach 2.
		if (TutorialsManager.Instance.InPlayerStronghold() &&
		    CurrentTutorialStep >= 2 && CurrentDisplayedStep >= 2)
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
        // Only a higher-priority tutorial aborts this tip; open panels do not.
        CheckForAbort();
        
        if (Time.time < AllowRunFromTime)
        {
            return;
        }
       switch (CurrentTutorialStep)
        {
            case (int)global::StarterFlow.WorseTipSteps.INTRODUCTION:
                AdvanceStep();
                break;
            case (int)global::StarterFlow.WorseTipSteps.BATTLE_OVER:
                if (TutorialsManager.Instance.InPlayerStronghold())
                {
					//keep checking
					toCheckAdvancement.Clear();
			        toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
                    if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
                    {
                        AdvanceStep();
                    }
                    else if (CurrentDisplayedStep < CurrentTutorialStep)
                    {
                        TutorialsManager.Instance.ShowTutorialGuide(CurrentLanguage.GetText("TUTORIAL:WORST_LOST_ATTACK_000"),false);
                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
                }
                break;
            // DELAY only syncs the displayed step, which unblocks IsComplete.
            case (int)global::StarterFlow.WorseTipSteps.DELAY:
                if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    CurrentDisplayedStep = CurrentTutorialStep;
                }
                break;
        }
	}
}
