using UnityEngine;

/// <summary>
/// Shown at home when GameManager.WorseDefender is 7 or more, with priority 7998.
/// </summary>
public class TutorialTipWorstDefender : TutorialBase
{
	public override int GetPriority()
	{
		return 7998;
	}
	
	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.TipWorstDefender;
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
		
		if(GameManager.Instance.GetDefensesLost() >= 7)
		{
			return true;
		}
		
		return false;
	}
	//hides the guide when all steps are complete
	//and the player has returned home
	public override bool IsComplete()
	{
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
		
		//Abort if the attacker has pressed "attack" offering stating the defender lost.
		if (GUIManager.Instance.CurrentInGamePanelID != 
			PanelContainer.ContainerID.NONE)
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
            case (int)global::StarterFlow.WorseTipSteps.INTRODUCTION:
                AdvanceStep();
                break;
            case (int)global::StarterFlow.WorseTipSteps.BATTLE_OVER:
                if (TutorialsManager.Instance.InPlayerStronghold())
                {
					//keep checking
					toCheckAdvancement.Clear();
			        toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
                    // Dismissing the guide advances to DELAY. Before dismissal, the guide is shown
                    // once per step.
                    if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
                    {
                        AdvanceStep();
                    }
                    else if (CurrentDisplayedStep < CurrentTutorialStep)
                    {
                        TutorialsManager.Instance.ShowTutorialGuide(CurrentLanguage.GetText("TUTORIAL:WORST_LOST_DEFEND_000"),false);
                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
                }
                break;
            // The only effect of this step is to let IsComplete see the displayed step reach 2.
            case (int)global::StarterFlow.WorseTipSteps.DELAY:
                if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    CurrentDisplayedStep = CurrentTutorialStep;
                }
                break;
        }
	}
}
