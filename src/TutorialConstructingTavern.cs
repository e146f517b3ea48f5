/*
 * Guides the player through building the tavern with the step machine shared by the construction
 * tutorials. Run dispatches on CurrentTutorialStep, advances on clicks or game state, backtracks
 * when the player leaves the expected menu, and shows each step's guide or highlight once through
 * CurrentDisplayedStep. It locks the map, tops up gold and shows two guide screens. It then leads
 * through the build menu, the building button and placement, and ends with a closing guide. Along
 * the way it sends first-time-experience events to EventManager and moves the progress value
 * through 3, 4 and 5. IsComplete needs the constructed tavern and that Run has displayed step 9.
 */
using UnityEngine;


public class TutorialConstructingTavern : TutorialBase
{
    public TutorialConstructingTavern()
    {
        // always call BaseClass Constructor...
        // this is where each tutorial should specify its GetRequiredGUI's
    }

    // This gets added to all other static Tutorial-data collection methods...
    public override int GetPriority()
    {
        return 10000;    // Tavern: 10000...(Can be found in TutorialsManager) 
    }

    public override TutorialsManager.Tutorial GetTutorialType()
    {
        return TutorialsManager.Tutorial.ConstructingTavern;    // Tavern: TutorialsManager.Tutorial.ConstructingTavern #8...(Can be found in TutorialsManager) 
    }
    // ---------------------------------


    /// <summary>
    /// This is where any tutorial-specific readyToStart code should go... (Note: any args here will depend on TutorialsManager.TutorialTriggers() logic/needs.)
    /// </summary>
    /// <returns></returns>
    public override bool IsReadyToStart()
    {
        if(TutorialsManager.Instance == null || GUIManager.Instance == null)
        {
            return false;
        }

        if(!TutorialsManager.Instance.InPlayerStronghold())
        {
            return false;
        }

        if(!TutorialsManager.Instance.ReadyToStartBuildingBase())
        {
            return false;
        }

        if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
        {
            return false; 
        }

        // Only a completed FirstEvilPirateCampRaid lets the tavern start, and a true result also
        // sets m_goToStore as a side effect of polling.
        if(TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.FirstEvilPirateCampRaid))
        {
            //HACK (TO ENSURE STORE OPENS!):
            TutorialsManager.Instance.m_goToStore = false;//show store (info)

            return true;
        }
        else
        
            return false;
    }

    /// <summary>
    /// This is where you should test whether a tutorial section is completed (so that the current tutorial can end n thus be marked as complete by the calling tutmanager code...
    /// </summary>
    /// <returns></returns>
    public override bool IsComplete()
    {
        if(TutorialsManager.Instance == null)
        {
            return false;
        }

        // Both counters must reach 9, so even an existing tavern waits for the final step, which
        // sends event 901 and notifies the daily missions.
        if(TutorialsManager.Instance.InPlayerStronghold() && TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.TAVERN) &&
            CurrentTutorialStep >= 9 && CurrentDisplayedStep >= 9)
        {
            //HACK: to make sure they are hidden (in cases where the building is placed when player is not a captain?)
            GUIManager.Instance.HideReminderMessage();
            return true;
        }

        return false;
    }

    public override void PrepareFirstRun()
    {
        StartDelay = 0f;
        StartTime = Time.time;
        ShouldAbort = false;
        CurrentTutorialStep = 0;

        // Progress is set to 3 at the start; step 1 raises it to 4 and OnComplete to 5.
        TutorialsManager.Instance.SetProgress(3, 0f);
    }

    public override void Run()
    {
        CheckForAbort();

        if(Time.time < AllowRunFromTime)
        {
            return;
        }

        // True unless a building is being moved whose Building component is not a tavern; a moved
        // object without that component leaves it true.
        bool tavernTutValid = true;

        if(BuildingManager.Instance.MovedBuilding != null)
        {
            Building buildingObj = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();

            if(buildingObj)
            {
                tavernTutValid = (buildingObj.buildingType == eBuildingType.TAVERN);
            }
        }

        switch(CurrentTutorialStep)
        {
            case 0:
                
				// The map is locked and hidden at the very start. Gold is topped up only when it
				// is short of the level-1 tavern price: with a price of 500 and 300 gold,
				// ChangeGold receives 200.
				HUDElement.Lock(eHUDElement.MAP);
				HUDElement.HideElement(eHUDElement.MAP);

				int price = BuildingManager.Instance.GetPriceForLevel(eBuildingType.TAVERN, 1);
				int playergold = GameManager.Instance.GetTotalGold();
				
				if(playergold - price < 0)
				{
					GameManager.Instance.ChangeGold(price-playergold, true);
				}
                AdvanceStep();
                break;

            case 1:
            
                toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

                // Cases 1 and 2 each wait for their guide to be dismissed; each guide text is
                // shown once and skipped after a backtrack.
                if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
                {
                    TutorialsManager.Instance.SetProgress(4, 0f);//top of bar has some color now!
					AdvanceStep();

                }
                else
                {
                    if(CurrentDisplayedStep < CurrentTutorialStep)
                    {
                        if(!BacktrackedStep)
                        {
                            TutorialsManager.Instance.ShowTutorialGuide("TUTORIAL_CONSTRUCT_TAVERN_1_1", false, "TUTORIAL_CONSTRUCT_TAVERN_1_2");
                        }
                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
                }
                break;

            case 2:
                            
                toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

                if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
                {
                    AdvanceStep();

                }
                else 
                {
                    if(CurrentDisplayedStep < CurrentTutorialStep)
                    {
                        if (!BacktrackedStep)
                        {
                            TutorialsManager.Instance.ShowTutorialGuide("TUTORIAL_CONSTRUCT_TAVERN_4_1", false, "TUTORIAL_CONSTRUCT_TAVERN_1_2");
                        }
                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
                }
                break;

            case 3:
                // A tavern that is already constructed advances the step even while a panel is
                // open or another building is being moved.
                if((GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.NONE && tavernTutValid)//intended to simplify wait-cases when invalid tutorial...
                  || TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.TAVERN)) 
                {
                    AdvanceStep();
                }
                else
                {
                    if(CurrentDisplayedStep < CurrentTutorialStep)
                    {
                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
                }
                break;

            case 4:
                if((GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU && 
                    GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE) || (!tavernTutValid))//intended to simplify wait-cases when invalid tutorial...
                {
					// Event 801 is sent each time this backtrack branch runs, so it can be sent
					// more than once in a run.
					EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(801, EventManager.FIRST_TIME_EXPERIENCE_TUTORIAL, EventManager.FTE_TAVER_MENU));
					GUIManager.Instance.HideReminderMessage();
					BacktrackStep();
				}
				else if(GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CONSTRUCTION_MENU ||
					TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.TAVERN) ||
					TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.TAVERN))
				{
					// Advancing hides the reminder so it does not remain once the player is in the
					// menu or the tavern is under way.
					GUIManager.Instance.HideReminderMessage();
					AdvanceStep();
				}
				else if(CurrentDisplayedStep < CurrentTutorialStep)
				{
					// The store flag, the tavern price override, the build-button highlight and
					// the reminder text are set up once per display of this step.
					TutorialsManager.Instance.m_goToStore = true;//hide store (info)
                    TutorialsManager.Instance.OverrideConstructingPriceHack(eBuildingType.TAVERN, 0);
					string message = Language.Get("TUTORIAL_CONSTRUCT_TAVERN_2_1","menu");
					toHighlight.Clear();
					toHighlight.element = eHLElement.BUILD_MENU_BUTTON;
					TutorialsManager.Instance.HighlightElement(ref toHighlight, true);
					
					GUIManager.Instance.ShowReminderMessage(ref message);

					CurrentDisplayedStep = CurrentTutorialStep;
				}
                break;

            case 5:
                toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.BUILD_BUILDING_BUTTON;
                toCheckAdvancement.buildingType = eBuildingType.TAVERN;

                if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement) || TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.TAVERN))
                {
					// Event 802 and OnTutorialBuildingSelected both happen before the step
					// advances.
					EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(802, EventManager.FIRST_TIME_EXPERIENCE_TUTORIAL, EventManager.FTE_TAVER_MENU));
                    TutorialsManager.Instance.OnTutorialBuildingSelected(eBuildingType.TAVERN);
                    AdvanceStep();
                }
                else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU)
                {
                    // Here, closing the construction menu backtracks whether or not a tavern is
                    // being upgraded.
                    BacktrackStep();
                }
                else
                {
                    if (CurrentDisplayedStep < CurrentTutorialStep)
                    {
                        toHighlight.Clear();
                        toHighlight.element = eHLElement.BUILDING_CATEGORY_BUTTON;
                        toHighlight.buildingCategory = BuildingManager.Instance.GetBuildingCategoryFor(eBuildingType.TAVERN);
                        // DestroyOnDisable is set after each Clear, so both highlight requests
                        // carry false.
                        toHighlight.DestroyOnDisable = false;
                        TutorialsManager.Instance.HighlightElement(ref toHighlight, true);

                        toHighlight.Clear();
                        toHighlight.element = eHLElement.BUILD_BUILDING_BUTTON;
                        toHighlight.buildingType = eBuildingType.TAVERN;
                        toHighlight.DestroyOnDisable = false;
                        TutorialsManager.Instance.HighlightElement(ref toHighlight, true);

                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
                }
                break;

            case 6:
				// Construction stays locked and hidden on every call during placement.
				HUDElement.Lock(eHUDElement.CONSTRUCTION);
				HUDElement.HideElement(eHUDElement.CONSTRUCTION);
				
                toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.PLACE_BUILDING_BUTTON;
                
				toCheckBackTrack.Clear();
				toCheckBackTrack.element = eHLElement.CANCEL_PLACING_BUTTON;

                // Only a constructed tavern advances this step. It sends event 803, and because
                // the switch has no case 7, the argument 2 carries the step on to case 8.
                if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.TAVERN))
                {
					EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(803, EventManager.FIRST_TIME_EXPERIENCE_TUTORIAL, EventManager.FTE_TAVER_STARTED));
					AdvanceStep(2);
                }
                else if ((TutorialsManager.Instance.IsElementClicked(ref toCheckBackTrack) && BuildingManager.Instance.GetPlayerBuildingOfType(eBuildingType.TAVERN) == null) || !tavernTutValid)
                {
                    // Cancelling placement with no tavern in place, or moving another building,
                    // moves back toward the menu step.
                    BacktrackStep();
                }
                else
                {
                    if(CurrentDisplayedStep < CurrentTutorialStep)
                    {
                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
                }
                break;
           
            case 8:
                toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

                if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
                {
                    AdvanceStep();
                }
                else if(!TutorialsManager.Instance.InPlayerStronghold())
                {
                    // Leaving the stronghold here steps back by two, to the placement step.
                    BacktrackStep(2);
                }
                else
                {
                    if(CurrentDisplayedStep < CurrentTutorialStep)
                    {
                        // The closing guide is shown once while the player stays in the
                        // stronghold.
                        TutorialsManager.Instance.ShowTutorialGuide("TUTORIAL_CONSTRUCT_TAVERN_5_0", true, "TUTORIAL_CONSTRUCT_TAVERN_7_0");
                        
                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
                }
                break;

            case 9:
				// Event 901 is sent once, when step 9 is first shown.
				if(CurrentDisplayedStep < CurrentTutorialStep)
				{
					EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(901, EventManager.FIRST_TIME_EXPERIENCE_TUTORIAL, EventManager.FTE_TAVER_COMPLETE));
					CurrentDisplayedStep = CurrentTutorialStep;
                    // The daily mission notification sits inside the same once-only guard as event
                    // 901.
                    DailyMissionManager.Instance.TutorialEnded();
                }
				break;
        }
	}
	
	public override void OnComplete()
	{
        // Completion reapplies the tavern price override and sets the progress to 5.
        TutorialsManager.Instance.OverrideConstructingPriceHack(eBuildingType.TAVERN, 0);
        TutorialsManager.Instance.SetProgress(5, 0f);
	}
}
