using UnityEngine;

/// <summary>
/// Shown at home after GameManager.WorseAttacker reaches 5. The Worst tip has priority 7998 and
/// uses a threshold of 7.
/// </summary>
public class TutorialTipWorseAttacker : TutorialBase
{
	public override int GetPriority()
	{
		return 7999;
	}
	
	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.TipWorseAttacker;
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
		
		// Any value of 5 or more qualifies, including values at or above the Worst threshold of 7.
		if(GameManager.Instance.GetRaidsLost() >= 5)
		{
			return true;
		}
		return false;
	}
	//hides the guide when all steps are complete
	//and the player has returned home
	public override bool IsComplete()
	{
		// Completion needs both steps and displays to reach 2 while at home, so finishing
		// elsewhere waits for the return.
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
        // Only priority is checked for abort, so an open panel does not stop this tip once it has
        // started.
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
                        TutorialsManager.Instance.ShowTutorialGuide(CurrentLanguage.GetText("TUTORIAL:WORSE_LOST_ATTACK_000"),false);
                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
                }
                break;
            // The DELAY step only marks itself displayed so that IsComplete can pass.
            case (int)global::StarterFlow.WorseTipSteps.DELAY:
                if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    CurrentDisplayedStep = CurrentTutorialStep;
                }
                break;
        }
	}
}
