/*
 * Guides the player through building a rum storage with the same polled step machine as the other
 * construction tutorials. Run acts on CurrentTutorialStep and moves it with AdvanceStep and
 * BacktrackStep, while CurrentDisplayedStep makes each step's guide, highlight or reminder appear
 * once. It first tops up gold and wood so the building can be paid for, then leads through a
 * guide, the build menu, the building button and placement. A validity flag, computed on each
 * call, holds or reverses the steps while some other building is being moved. IsComplete requires
 * both the constructed building and that Run has shown step 6.
 */
using UnityEngine;

public class TutorialConstructingRumStorage : TutorialBase
{
    public TutorialConstructingRumStorage()
    {
        // always call BaseClass Constructor...
        // this is where each tutorial should specify its GetRequiredGUI's
    }

    // This gets added to all other static Tutorial-data collection methods...
    public override int GetPriority()
    {
        return 0;
    }

    public override TutorialsManager.Tutorial GetTutorialType()
    {
        return TutorialsManager.Tutorial.NONE;
    }
    // ---------------------------------


    /// <summary>
    /// This is where any tutorial-specific readyToStart code should go... (Note: any args here will depend on TutorialsManager.TutorialTriggers() logic/needs.)
    /// </summary>
    /// <returns></returns>
    public override bool IsReadyToStart()
    {
        // Null managers and an open panel stop the start before the stronghold and base checks
        // run.
        if(TutorialsManager.Instance == null || GUIManager.Instance == null)
        {
            return false;
        }
        
        if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
        {
            return false; 
        }
        
        if (!TutorialsManager.Instance.InPlayerStronghold() ) 
        {
            return false;
        }

        if (!TutorialsManager.Instance.ReadyToStartBuildingBase() ) 
        {
            return false;
        }

        // The order matters: once HiringFirstBatchOfScallywags is complete, this returns false
        // without looking at UpgradingDistillery, and it inserts the NONE entry as done each time
        // it is polled.
        if(TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.HiringFirstBatchOfScallywags))
        {
            TutorialsManager.Instance.InsertNewTutorialAsDone(TutorialsManager.Tutorial.NONE);
            return false;
        }
        else if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.UpgradingDistillery) )
        {
            //HACK (TO ENSURE STORE OPENS!):
            TutorialsManager.Instance.m_goToStore = false;//show store (info)

            // A true result also changes m_goToStore above, so polling this method has a side
            // effect whenever it succeeds.
            return true;
        } else 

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
        
        // Both step counters must reach 6, so even when the rum storage already exists, the
        // tutorial ends only after Run has reached and displayed its last step.
        if(TutorialsManager.Instance.InPlayerStronghold() && TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.RUM_STORAGE) &&
            CurrentTutorialStep >= 6 && CurrentDisplayedStep >= 6)
        {
            //HACK: to make sure they are hidden (in cases where the building is placed when player is not a captain?)
            GUIManager.Instance.HideReminderMessage();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Resets for a fresh run at step 0 with no pending abort, using a 2 second start delay.
    /// </summary>
    public override void PrepareFirstRun()
    {
        StartDelay = 2f;
        StartTime = Time.time;// avoid showing both tuts at the same time which looks terrible...
        ShouldAbort = false;
        CurrentTutorialStep = 0;
    }

    public override void Run()
    {
        CheckForAbort();

        if (Time.time < AllowRunFromTime)
        {
            return;
        }

        // The flag starts true and becomes false only when a building is being moved and its
        // Building component is not a rum storage; a moved object without that component leaves it
        // true.
        bool rumStorageTutValid = true;

        if(BuildingManager.Instance.MovedBuilding != null)
        {
            Building buildingObj = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();

            if(buildingObj)
            {
                rumStorageTutValid = (buildingObj.buildingType == eBuildingType.RUM_STORAGE);
            }
        }

        switch(CurrentTutorialStep)
        {
            case 0:
                // Gold is topped up only when it is short of the level-1 price. For example, with
                // a price of 500 and 300 gold, ChangeGold receives 200; with enough gold, nothing
                // is called.
                int price = BuildingManager.Instance.GetPriceForLevel(eBuildingType.RUM_STORAGE, 1);
				int playergold = GameManager.Instance.GetTotalGold();
				
				if(playergold - price < 0)
				{
					GameManager.Instance.ChangeGold(price-playergold, true);
				}

                // Wood uses a fixed 650 rather than a looked-up price, and SetPlayerWood receives
                // the shortfall: with 400 wood it is passed 250.
                int planks = 650;
                int playerWood = GameManager.Instance.GetPlayerWood();

                if (playerWood - planks < 0)
                {
                    GameManager.Instance.SetPlayerWood(planks - playerWood, true);
                }
                    
                // Step 0 always advances on its first call.
                AdvanceStep();
                break;

            case 1:
            
                toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

                if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
                {
                    AdvanceStep();

                }
                else
                {
                    if(CurrentDisplayedStep < CurrentTutorialStep)
                    {
                        // After a backtrack, the guide and the rum currency highlight are skipped,
                        // but the display marker is still updated.
                        if (!BacktrackedStep)
                        {
                            TutorialsManager.Instance.ShowTutorialGuide("TUTORIAL_CONSTRUCT_RUM_STORAGE_1_1", false, string.Empty);

                            toHighlight.Clear();
                            toHighlight.element = eHLElement.CURRENCY_RUM;
                            TutorialsManager.Instance.HighlightElement(ref toHighlight, true);

                            
                        }
                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
                }
                break;

            case 2:
                // Waits until every panel is closed and no other building is being moved before
                // sending the player on to the build menu.
                if((GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.NONE) &&
                    (rumStorageTutValid))//intended to simplify wait-cases when invalid tutorial...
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

            case 3:
                // This unlock and show run on every call of this step, before any of the branches
                // below.
                HUDElement.Unlock(eHUDElement.CONSTRUCTION);
                HUDElement.ShowElement(eHUDElement.CONSTRUCTION); // for if they Backtrack to 1st 2 cases...
                
				// The backtrack test comes first, so another open panel or another building being
				// moved moves back a step even when an advance condition also holds.
				if(((GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU) && 
                    (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)) || !rumStorageTutValid)//intended to simplify wait-cases when invalid tutorial...
				{
                    GUIManager.Instance.HideReminderMessage();
					BacktrackStep();
				}
				else if(GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CONSTRUCTION_MENU ||
					TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.RUM_STORAGE) || 
                    BuildingManager.Instance.RumStorageSpace > 1000)
				{
					GUIManager.Instance.HideReminderMessage();
					AdvanceStep();
				}
				else if(CurrentDisplayedStep < CurrentTutorialStep)
				{
					// The store flag, the price override, the build-button highlight and the
					// localized reminder are set up once per display of this step.
					TutorialsManager.Instance.m_goToStore = true;//hide store (info)
                    TutorialsManager.Instance.OverrideConstructingPriceHack(eBuildingType.RUM_STORAGE, 0);
					toHighlight.Clear();
					toHighlight.element = eHLElement.BUILD_MENU_BUTTON;
					TutorialsManager.Instance.HighlightElement(ref toHighlight, true);
					
					string message = Language.Get("TUTORIAL_CONSTRUCT_RUM_STORAGE_2_1", "menu");
					GUIManager.Instance.ShowReminderMessage(ref message);

					CurrentDisplayedStep = CurrentTutorialStep;
				}
                break;

            case 4:
                toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.BUILD_BUILDING_BUTTON;
                toCheckAdvancement.buildingType = eBuildingType.RUM_STORAGE;

                // Clicking the rum storage build button, or already having one constructed,
                // advances the step, and OnTutorialBuildingSelected is told before the step
                // changes.
                if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement) || TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.RUM_STORAGE))
                {
                    TutorialsManager.Instance.OnTutorialBuildingSelected(eBuildingType.RUM_STORAGE);
                    AdvanceStep();
                }
                else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU 
                    && TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.RUM_STORAGE) == false)
                {
                    // Closing the construction menu backtracks only while no rum storage is being
                    // upgraded; if one is, the step waits instead.
                    BacktrackStep();
                }
                else
                {
                    if (CurrentDisplayedStep < CurrentTutorialStep)
                    {
                        toHighlight.Clear();
                        toHighlight.element = eHLElement.BUILDING_CATEGORY_BUTTON;
                        toHighlight.buildingCategory = BuildingManager.Instance.GetBuildingCategoryFor(eBuildingType.RUM_STORAGE); 
                        TutorialsManager.Instance.HighlightElement(ref toHighlight, true);

                        toHighlight.Clear();
                        toHighlight.element = eHLElement.BUILD_BUILDING_BUTTON;
                        toHighlight.buildingType = eBuildingType.RUM_STORAGE;
                        TutorialsManager.Instance.HighlightElement(ref toHighlight, true);

                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
                }
                break;

            case 5:
                toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.PLACE_BUILDING_BUTTON;

                toCheckBackTrack.Clear();
                toCheckBackTrack.element = eHLElement.CANCEL_PLACING_BUTTON;

                // A placement click counts only while the moved building is the rum storage,
                // whereas an already constructed one advances the step regardless.
                if ((TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement) && rumStorageTutValid) || 
                    TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.RUM_STORAGE))
                {
                    AdvanceStep();
                }
                else if ((TutorialsManager.Instance.IsElementClicked(ref toCheckBackTrack) && BuildingManager.Instance.GetPlayerBuildingOfType(eBuildingType.RUM_STORAGE) == null) || !rumStorageTutValid)
                {
                     // Cancelling with no rum storage in place, or moving a different building,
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

            case 6:
                // The last step only marks itself as displayed, which is the condition IsComplete
                // waits for.
                if(CurrentDisplayedStep < CurrentTutorialStep)
                {
                    CurrentDisplayedStep = CurrentTutorialStep;
                }
                break;
        }
    }

    public override void OnComplete()
    {
        // The rum storage price override from step 3 is applied again when the tutorial finishes.
        TutorialsManager.Instance.OverrideConstructingPriceHack(eBuildingType.RUM_STORAGE, 0);
    }
}
