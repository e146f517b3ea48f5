using UnityEngine;

/// <summary>
/// Shown at the evil pirate camp once at least one scoundrel unit is present. Priority 100 lets it
/// preempt the priority-10 tips.
/// </summary>
public class TutorialTipScoundrelsInCombat : TutorialBase
{
	public override int GetPriority()
	{
		return 100;
	}
	
	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.TipScoundrelsInCombat;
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
		if (!TutorialsManager.Instance.InEvilPirateCamp())
		{
			return false;
		}
		
		//do not evaluate if tutorial is not on the default menu state
		if (GUIManager.Instance.CurrentInGamePanelID != 
			PanelContainer.ContainerID.NONE)
		{
			return false;
		}
		
		//if tutorial is already completed, no need to continue evaluating
		if (TutorialsManager.Instance.IsTutorialCompelete(
			TutorialsManager.Tutorial.TipScoundrelsInCombat))
		{
			return false;
		}
		
		// VARIABLES :: Basically everything we'll need to check
		
		if (UnitManager.Instance.GetUnitCountByType(UnitTypes.SCOUNDRELL) > 0)
		{	
			return true;
		}
		
		return false;
	}
	
	public override bool IsComplete()
	{
		// Null check.
		if (TutorialsManager.Instance == null) return false;
		
		// Completes only at exactly step 2, which is reached by dismissing the guide in step 1.
		return (CurrentTutorialStep == 2);
	}
		
	public override void PrepareFirstRun()
	{
		StartDelay = 0.5f;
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
            case 0:
                AdvanceStep();
                break;
            case 1:
				// While away from the camp the step stalls without showing or advancing.
				if (TutorialsManager.Instance.InEvilPirateCamp())
                {
                    //keep checking
                	toCheckAdvancement.Clear();
			        toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
                    // Dismissal is checked before display, so a click advances even on the frame
                    // the guide would first appear.
                    if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
                    {
           				AdvanceStep();
                    }
					else if (CurrentDisplayedStep < CurrentTutorialStep)
					{
                        TutorialsManager.Instance.ShowTutorialGuide(CurrentLanguage.GetText("TUTORIAL:POP_UP_SCOUNDREL_IN_COMBAT"),false);
						CurrentDisplayedStep = CurrentTutorialStep;
					} 
                }
                break;
        }
	}
}
