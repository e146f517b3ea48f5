using UnityEngine;

/// <summary>
/// Defender version of the Worse tip. It triggers when GameManager.WorseDefender is 5 or more.
/// </summary>
public class TutorialTipWorseDefender : TutorialBase
{
	public override int GetPriority()
	{
		return 7999;
	}
	
	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.TipWorseDefender;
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
		
		if(GameManager.Instance.GetDefensesLost() >= 5)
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
        // The panel-based abort is checked every frame before the delay gate, so opening a panel
        // during the start delay cancels the tip.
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
                    // Dismissal advances to DELAY. IsComplete then finishes the tip once the
                    // player is home.
                    if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
                    {
                        AdvanceStep();
                    }
                    else if (CurrentDisplayedStep < CurrentTutorialStep)
                    {
                        TutorialsManager.Instance.ShowTutorialGuide(CurrentLanguage.GetText("TUTORIAL:WORSE_LOST_DEFEND_000"),false);
                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
                }
                break;
            // This step records that it was displayed so IsComplete can see CurrentDisplayedStep
            // reach 2.
            case (int)global::StarterFlow.WorseTipSteps.DELAY:
                if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    CurrentDisplayedStep = CurrentTutorialStep;
                }
                break;
        }
	}
}
