using UnityEngine;

/// <summary>
/// Tip shown the first time the player opens the radial menu of a lighthouse while at their own
/// stronghold.
/// </summary>
public class TutorialTipLighthouseFirstTime : TutorialBase
{
	//the lighthouse radial menu pointer
	RadialMenu m_lighthouseRM;
	
	/// <summary>
	/// Set to false once the guide is shown so it is not re-shown every frame. It resets to true
	/// when the menu closes or no longer targets a lighthouse.
	/// </summary>
	bool m_pulseHelp = true;
	
	public override int GetPriority()
	{
		return 10;
	}
	
	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.TipLighthouseFirstTime;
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
		if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.TipLighthouseFirstTime))
		{
			return false;
		}

		// VARIABLES :: Basically everything we'll need to check
		
		// What is the current window?
		UIPanel currentWindow = GUIManager.Instance.GetCurrentInGameWindow();
		
		// If its not a radialmenu, bail.
		if (currentWindow == null) return false;
		
		// Otherwise, grab the radial menu
		m_lighthouseRM = currentWindow.gameObject.GetComponent<RadialMenu>();

		// The menu is cached here because Run reads m_lighthouseRM.Building in the SELL_TIP_OPEN
		// step.
		if (m_lighthouseRM && 
		    m_lighthouseRM.Building.buildingType == eBuildingType.LIGHTHOUSE)
		{	
			return true;
		}
		
		return false;
	}
	
	public override bool IsComplete()
	{
		// Null check.
		if (TutorialsManager.Instance == null) return false;
		
		//taking into account that 5 is SELLING_LIGHTHOUWSE_END
        if(CurrentTutorialStep >= (int)global::BobWelcome.LighthouseSteps.BUYING_COOLDOWN
           && BuildingManager.Instance.HasLighthouse())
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
        // The abort check runs before the start-delay gate, so a higher-priority tutorial can
        // preempt this one during the delay too.
        CheckForAbort();
        
        if (Time.time < AllowRunFromTime)
        {
            return;
        }
       switch (CurrentTutorialStep)
        {
            // The introduction step only advances, so the first real step begins on the next
            // frame.
            case (int)global::BobWelcome.LighthouseSteps.INTRODUCTION:
                AdvanceStep();
                break;
            case (int)global::BobWelcome.LighthouseSteps.SELL_TIP_OPEN:
                if (TutorialsManager.Instance.InPlayerStronghold())
                {
                	//keep checking
                	toCheckAdvancement.Clear();
			        toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
                    if(BuildingManager.Instance.HasLighthouse()  && TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
                    {
                        // Skips two steps when the player already owns a lighthouse and dismisses
                        // the guide.
                        AdvanceStep(2);
                    }
                    else if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU
                    && !BuildingManager.Instance.HasLighthouse()
                    && m_lighthouseRM.Building.buildingType == eBuildingType.LIGHTHOUSE)
                    {
                    	//only show once
                    	if (m_pulseHelp)
                    	{
                        	TutorialsManager.Instance.ShowTutorialGuide(CurrentLanguage.GetInsertString(CurrentLanguage.GetText("TUTORIAL:BOB_WELCOME_LIGHTHOUSE_001"), RingSelectActivity.LIGHTHOUSE_BONUS), false);
                        	m_pulseHelp = false;
                    	}
                    }
                    else
                    {
                    	// Re-arms the one-shot guide so it appears again the next time a
                    	// lighthouse menu is open without one owned.
                    	m_pulseHelp = true;
                    }
                }
                break;
          
                
            case (int)global::BobWelcome.LighthouseSteps.SEND_TO_MISTER_BOB_DIALOGUE_OPEN:
                // Owning a lighthouse moves this step on without player input.
                if(BuildingManager.Instance.HasLighthouse()){
                   AdvanceStep();
                }
				else if (CurrentDisplayedStep < CurrentTutorialStep)
				{
					CurrentDisplayedStep = CurrentTutorialStep;
				}
               
                break;
                
            case (int)global::BobWelcome.LighthouseSteps.SHOW_BOB_SHOP:
            	//Highlight the button that will show up in the bob shop in order to explain whats going on here.
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.IMMUNITY;
				
				// Opening the dollar shop is what advances this step; the highlight is only set up
				// once per step.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.DOLLAR_SHOP)
				{
					AdvanceStep();
				}
				else if (CurrentDisplayedStep < CurrentTutorialStep)
				{
					HUDElement.Unlock(eHUDElement.IMMUNITY);
					HUDElement.ShowElement(eHUDElement.IMMUNITY);
					//make sure we highlite if necessary
					toHighlight.Clear();
					toHighlight.element = eHLElement.IMMUNITY;
					
					TutorialsManager.Instance.HighlightElement(ref toHighlight, true);
					CurrentDisplayedStep = CurrentTutorialStep;
				}	
                 break;
            case (int)global::BobWelcome.LighthouseSteps.SELLING_LIGHTHOUSE_END:
            	toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;			
				if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
				{
					//hide the bob shop panel since thats the one that remains open
					GUIManager.Instance.HideCurrentInGamePanel();
					AdvanceStep();	
				}
				else if (CurrentDisplayedStep < CurrentTutorialStep)
				{
					CurrentDisplayedStep = CurrentTutorialStep;
				}			
                break;
            case (int)global::BobWelcome.LighthouseSteps.BUYING_COOLDOWN:
                toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
                // The final step only records that it was displayed. Completion is decided by
                // IsComplete.
                if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                 	CurrentDisplayedStep = CurrentTutorialStep;
                }
                break;
        }
	}
}
