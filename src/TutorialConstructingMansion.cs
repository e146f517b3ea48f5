/*
 * Guides the player through building the mansion as a polled step machine on top of TutorialBase.
 * IsReadyToStart gates the start, and PrepareFirstRun resets the step state. Run is then called
 * repeatedly and acts on CurrentTutorialStep, and IsComplete ends the tutorial once the mansion is
 * constructed in the player's stronghold. Each step advances on a click or on game state, may move
 * back when the player leaves the expected menu, and otherwise shows its guide or highlight once;
 * CurrentDisplayedStep records which step has already been shown. The construction HUD button is
 * unlocked while the build menu must be opened and locked again during placement, and OnComplete
 * reopens several HUD elements.
 */
using System;
using UnityEngine;

public class TutorialConstructingMansion : TutorialBase
{
    public TutorialConstructingMansion()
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
        // The manager checks come first so that the later Instance calls cannot dereference null;
        // each remaining check returns false as soon as one start condition fails.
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

        return !TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.CARPENTER) && false;
    }

    /// <summary>
    /// This is where you should test whether a tutorial section is completed (so that the current tutorial can end n thus be marked as complete by the calling tutmanager code...
    /// </summary>
    /// <returns></returns>
    public override bool IsComplete()
    {
        // Only the mansion's constructed state counts here, whatever step Run has reached, so
        // completion can arrive from any step.
        if(TutorialsManager.Instance == null)
        {
            return false;
        }

        if(TutorialsManager.Instance.InPlayerStronghold() && TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.MANSION))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Puts the shared step fields back to their starting values, so a new run begins at step 0
    /// with no pending abort and no extra start delay requested.
    /// </summary>
    public override void PrepareFirstRun()
    {
        StartDelay = 0f;
        StartTime = Time.time;
        ShouldAbort = false;
        CurrentTutorialStep = 0;
    }

	
    public override void Run()
    {
        // The abort check runs before the time gate, so an abort can be flagged even while the
        // steps are still held back.
        CheckForAbort();

        // Until AllowRunFromTime is reached, no step logic runs at all on this call.
        if (Time.time < AllowRunFromTime)
        {
            return;
        }

        switch(CurrentTutorialStep)
        {
            case 0:
                // Case 0 acts on a single call. It opens the carpenters element, locks
                // construction until step 5 unlocks it, and applies the same mansion price
                // override that OnComplete applies. It then moves straight to step 5, as the
                // switch has no cases 2 to 4.
                HUDElement.Unlock(eHUDElement.CARPENTERS);
                HUDElement.ShowElement(eHUDElement.CARPENTERS);

                HUDElement.Lock(eHUDElement.CONSTRUCTION);

                TutorialsManager.Instance.OverrideConstructingPriceHack(eBuildingType.MANSION, 0);

                AdvanceStep(5);
                break;

            case 1:
                toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

                // A mansion already being upgraded counts as progress here and in the later steps,
                // so a player who acts ahead of the guide is not held back.
                if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement) || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.MANSION))
                {
                    AdvanceStep();
                }
                else
                {
                    // This step shows nothing; only the display marker moves, so later calls skip
                    // this branch.
                    if(CurrentDisplayedStep < CurrentTutorialStep)
                    {
                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
                }
                break;
			case 5:
				
				// Advances as soon as the construction menu is open; until then, the unlock, guide
				// and highlight below are set up once, guarded by CurrentDisplayedStep.
				if(GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CONSTRUCTION_MENU ||
				TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.MANSION))
				{
					AdvanceStep();
				}
				else if(CurrentDisplayedStep < CurrentTutorialStep)
				{
					HUDElement.Unlock(eHUDElement.CONSTRUCTION);

                    // When the step was reached by backtracking, the guide is not repeated; only
                    // the construction unlock and the highlight are restored.
                    if (!BacktrackedStep)
                    {
                        TutorialsManager.Instance.ShowTutorialGuide("TUTORIAL_CONSTRUCT_MANSION_3_1", false, "TUTORIAL_CONSTRUCT_TAVERN_1_2");
                    }

                    // Clearing first drops any fields left over from an earlier request, because
                    // the same toHighlight object is reused across steps.
                    toHighlight.Clear();
					toHighlight.element = eHLElement.BUILD_MENU_BUTTON;
					TutorialsManager.Instance.HighlightElement(ref toHighlight, true);

					CurrentDisplayedStep = CurrentTutorialStep;
				}
                break;

            case 6:
                toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.BUILD_BUILDING_BUTTON;
                toCheckAdvancement.buildingType = eBuildingType.MANSION;

				if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement) || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.MANSION))
				{
					AdvanceStep();
				}
				else if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU)
				{
					// Closing the construction menu without choosing the mansion moves back a
					// step, so the build-menu highlight can be shown again.
					BacktrackStep();
				}
				else
				{
					if(CurrentDisplayedStep < CurrentTutorialStep)
					{
						// Two highlights are requested in order: first the category that holds the
						// mansion, then its build button. The Clear between them keeps the
						// category value out of the second request.
						toHighlight.Clear();
						toHighlight.element = eHLElement.BUILDING_CATEGORY_BUTTON;
						toHighlight.buildingCategory = BuildingManager.Instance.GetBuildingCategoryFor(eBuildingType.MANSION); 
						TutorialsManager.Instance.HighlightElement(ref toHighlight, true);

						toHighlight.Clear();
						toHighlight.element = eHLElement.BUILD_BUILDING_BUTTON;
						toHighlight.buildingType = eBuildingType.MANSION;
						TutorialsManager.Instance.HighlightElement(ref toHighlight, true);

						CurrentDisplayedStep = CurrentTutorialStep;
					}
				}
                break;

            case 7:
				// Construction is locked and hidden on every call while placing, so the menu
				// cannot be reopened mid-placement.
				HUDElement.Lock(eHUDElement.CONSTRUCTION);
				HUDElement.HideElement(eHUDElement.CONSTRUCTION);
				
                toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.PLACE_BUILDING_BUTTON;
				
				toCheckBackTrack.Clear();
				toCheckBackTrack.element = eHLElement.CANCEL_PLACING_BUTTON;
				
                if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement) || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.MANSION))
				{
                    AdvanceStep();
				}
				else if(TutorialsManager.Instance.IsElementClicked(ref toCheckBackTrack) && BuildingManager.Instance.GetPlayerBuildingOfType(eBuildingType.MANSION) == null)
				{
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
                // No branch in this case changes the step, so the tutorial stays here until
                // IsComplete reports the mansion as constructed.
                float percentComplete = 1;
                BuildingData playerRumStorage = BuildingManager.Instance.GetPlayerBuildingOfType(eBuildingType.MANSION);

                if (playerRumStorage != null)
                {
                    float constructionTimeRemaining;

                    BuildingLevel thisBuildingNextLevelData = BuildingManager.Instance.GetBuildingLevelDataFor(eBuildingType.MANSION, playerRumStorage.Level + 1);

                    float constructionTime = 0;

                    if (thisBuildingNextLevelData != null)
                    {
                        constructionTime = thisBuildingNextLevelData.buildingtime;
                    }

                    DateTime constTimeComplete = playerRumStorage.ConstructionStarted.AddSeconds(constructionTime);

                    TimeSpan constructionTimeSpanRemaining = new TimeSpan(0);

                    if (constTimeComplete > NetworkManager.GetServerTime())
                    {
                        constructionTimeSpanRemaining = constTimeComplete - NetworkManager.GetServerTime();
                    }

                    constructionTimeRemaining = (float)constructionTimeSpanRemaining.TotalSeconds;

                    if (constructionTimeRemaining < 0)
                    {
                        constructionTimeRemaining = 0;
                    }

                    if (constructionTime > 0)
                    {
                        percentComplete = (constructionTimeRemaining / constructionTime);
                    }

                    if (percentComplete <= 0)
                    {
                        percentComplete = 0;
                    }
                }
                break;
        }
    }

    public override void OnComplete()
    {
        // The base completion runs first. Then the carpenters, skulls and settings elements are
        // each unlocked and shown.
        base.OnComplete();

        HUDElement.Unlock(eHUDElement.CARPENTERS);
        HUDElement.ShowElement(eHUDElement.CARPENTERS);

        HUDElement.Unlock(eHUDElement.SKULLS);
        HUDElement.ShowElement(eHUDElement.SKULLS);

        HUDElement.Unlock(eHUDElement.SETTINGS);
        HUDElement.ShowElement(eHUDElement.SETTINGS);

        TutorialsManager.Instance.OverrideConstructingPriceHack(eBuildingType.MANSION, 0);
    }

}
