using UnityEngine;


//informs the player of his buildings limits at the endo of the starterflow
public class TutorialUnlockedBuildings : TutorialBase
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
		//will be triggered by the starterflow bob
        //do not evaluate if any of these aren't available
		if (TutorialsManager.Instance == null || 
		    GUIManager.Instance == null ||
		    UnitManager.Instance == null )
		{
			return false;
		}
		
		//do not show in the tutorial beach or any other island
		if (!TutorialsManager.Instance.InPlayerStronghold()
			)
		{
			return false;
		}
		
		//do not evaluate if tutorial is not on the default menu state
		if (GUIManager.Instance.CurrentInGamePanelID != 
			PanelContainer.ContainerID.NONE)
		{
			return false;
		}
		
		// Always false, even after the checks pass, so another flow must start this tip.
		return false;
	}
	
	public override bool IsComplete()
	{
		// Null check.
		if (TutorialsManager.Instance == null ||
		    GameManager.Instance == null)
		{
			return false;
		}
		
		// For the tutorial complete...
		if (CurrentDisplayedStep >= 2 && CurrentTutorialStep >= 2 &&
		    BuildingManager.Instance != null &&
		    BuildingManager.Instance.MovedBuilding == null)
		{	
			return true;
		}
		
		return false;
	}
		
	public override void PrepareFirstRun()
	{
		StartDelay = 0.5f;
		StartTime = Time.time;
		ShouldAbort = false;
		CurrentTutorialStep = 0;
	}
	
	public override void Run()
	{     
        // CheckForAbort is not overridden in this class, so the base class behaviour applies.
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
				//keep checking
				toCheckAdvancement.Clear();
		        toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
                if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
                {
                    AdvanceStep();
                }
                else
				if (!TutorialsManager.Instance.InPlayerStronghold())
				{
					BacktrackStep();
				}
				else if (CurrentDisplayedStep < CurrentTutorialStep)
				{
                	TutorialsManager.Instance.ShowTutorialGuide(CurrentLanguage.GetText("TUTORIAL:BOB_WELCOME_END_000"), 
						false);
					CurrentDisplayedStep = CurrentTutorialStep;
				}
				
				
				break;
			case 2:
				// Step 2 only marks itself displayed so IsComplete can finish the tip.
				if (CurrentDisplayedStep < CurrentTutorialStep)
				{
					CurrentDisplayedStep = CurrentTutorialStep;
				}
				break;
        }
	}
}
