using UnityEngine;

/// <summary>
/// Tip for the first time a mad alchemist radial menu is opened while another one can still be
/// built.
/// </summary>
public class TutorialTipMadAlchemistFirstTime : TutorialBase
{
	public override int GetPriority()
	{
		return 10;
	}
	
	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.TipMadAlchemistFirstTime;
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
		
		//do not show if we are not at the player's stronghold
		if (!TutorialsManager.Instance.InPlayerStronghold())
		{
			return false;
		}
		
		//do not evaluate if radial menu is not active
		if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.RADIAL_MENU)
		{
			return false;
		}
		
		//if tutorial is already completed, no need to continue evaluating
		if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.TipMadAlchemistFirstTime))
		{
			return false;
		}

		// VARIABLES :: Basically everything we'll need to check
		
		// What is the current window?
		UIPanel currentWindow = GUIManager.Instance.GetCurrentInGameWindow();
		
		// If its not a radialmenu, bail.
		if (currentWindow == null) return false;
		
		// Otherwise, grab the radial menu
		RadialMenu mr = currentWindow.gameObject.GetComponent<RadialMenu>();
		
		if (mr && 
		    mr.Building.buildingType == eBuildingType.MAD_ALCHEMIST &&
				BuildingManager.Instance.CanBuild(eBuildingType.MAD_ALCHEMIST, 1))
		{	
			return true;
		}
		
		return false;
	}
	
	public override bool IsComplete()
	{
		// Null check.
		if (TutorialsManager.Instance == null) return false;
		
		// Completion needs the intro to be dismissed and the building to exist. Dismissing it with
		// no alchemist built leaves the tip incomplete.
		if(CurrentTutorialStep > (int)BobWelcome.AlchemistSteps.ALCHEMIST_INTRO
		   && BuildingManager.Instance.isBuildingConstructed(eBuildingType.MAD_ALCHEMIST))
        {
             return true;
        }
		return false;
	}
		
	public override void PrepareFirstRun()
	{
		StartDelay = 0;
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
        
        // Nothing advances until the start delay set in PrepareFirstRun has passed.
        if (Time.time < AllowRunFromTime)
        {
            return;
        }
       
       switch (CurrentTutorialStep)
        {
            case (int)BobWelcome.AlchemistSteps.INTRODUCTION:
                AdvanceStep();
                break;
            case (int)BobWelcome.AlchemistSteps.ALCHEMIST_INTRO:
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
                        TutorialsManager.Instance.ShowTutorialGuide(CurrentLanguage.GetText("TUTORIAL:BOB_WELCOME_ALCHEMIST_000"),false);
						CurrentDisplayedStep = CurrentTutorialStep;
					} 
                }
                break;

        }
	}
	
	/// <summary>
	/// Reveals the SWITCH and CONSUMABLES HUD elements only after this tip completes. Each one is
	/// unlocked before it is shown.
	/// </summary>
	public override void OnComplete()
	{
		HUDElement.Unlock(eHUDElement.SWITCH);
		HUDElement.Unlock(eHUDElement.CONSUMABLES);
		HUDElement.ShowElement(eHUDElement.SWITCH);
		HUDElement.ShowElement(eHUDElement.CONSUMABLES);
	}
}
