/// <summary>
/// Runs a short Easter event tutorial of three guide screens inside the player's stronghold, once
/// the main tutorials are done and a special shop building exists. IsReadyToStart checks the event,
/// the location and the shop, and that this tutorial is not already complete. PrepareFirstRun
/// resets the steps, and Run then shows each event guide once, advancing when it is dismissed. Its
/// own CheckForAbort flags an abort when the player leaves the stronghold or a tutorial of higher
/// priority than 8998 becomes ready. IsComplete ends the tutorial once step 4 has been reached and
/// displayed.
/// </summary>
public class TutorialEaster : TutorialBase
{
    private bool bNotCalledOnLevelWasLoaded_Yet;// helper

    public TutorialEaster()
    {
        // TutorialBase's Constructor...
    }

    public override int GetPriority()
    {
        return 8998;
    }

    public override TutorialsManager.Tutorial GetTutorialType()
    {
        return TutorialsManager.Tutorial.Easter;
    }

    /// <summary>
    /// This is where any tutorial-specific readyToStart code should go... 
    /// (Note: any args here will depend on TutorialsManager.TutorialTriggers() logic/needs.)
    /// </summary>
    /// <returns></returns>
    public override bool IsReadyToStart()
    {
        if (TutorialsManager.Instance == null || GUIManager.Instance == null || BuildingManager.Instance == null)
        {
            return false;
        }

        // An event must be active and it must be Easter; any other event type stops the start.
        if(!GameManager.Instance.IsEvent || GameManager.Instance.CurrentEvent != eEventType.EASTER)
        {
            return false;
        }

        if (!TutorialsManager.Instance.InPlayerStronghold())
        {
            return false;
        }

        // we wanna be sure special shop is here...
        if (TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
        {
            return false;
        }

        // Scans every Building instance for a special shop. The flag stays set once one is found,
        // and it stays false when there are no instances.
        bool specialShopExists = false;
        foreach (Building fooBuilding in Building.AllInstances)
        {
            if (fooBuilding.buildingType == eBuildingType.SPECIAL_SHOP)
            {
                specialShopExists = true;
            }
        }
        if(!specialShopExists)
        {
            return false;
        }

        // Checking the Easter entry's completion keeps the tutorial from starting twice.
        if(TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.Easter))
        {
            return false;
        }

        if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// This is where you should test whether a tutorial section is completed 
    /// (so that the current tutorial can end and/or periodically [every interval] showMessage() method can be called thus causing the message to be be temp dismissed for a certain duration so as to 'force' user attention...
    /// </summary>
    /// <returns></returns>
    public override bool IsComplete()
    {
        // Completion depends only on the location and on both step counters reaching 4, the last
        // case of Run.
        if (TutorialsManager.Instance.InPlayerStronghold() && CurrentTutorialStep >= 4 && CurrentDisplayedStep >= 4)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Resets for a fresh run at step 0 and clears ShouldAbort, which CheckForAbort below only ever
    /// sets.
    /// </summary>
    public override void PrepareFirstRun()
    {
        StartDelay = 0.2f;
        StartTime = UnityEngine.Time.time;
        ShouldAbort = false;
        CurrentTutorialStep = 0;
    }
    /// <summary>
    /// Either condition sets ShouldAbort on its own, and neither ever clears it.
    /// </summary>
    public override void CheckForAbort()
    {
        if (!TutorialsManager.Instance.InPlayerStronghold())
        {
            ShouldAbort = true;
        }

        if (TutorialsManager.Instance.IsHigherPriorityReadyToStart(GetPriority()))
        {
            ShouldAbort = true;
        }
    }
    public override void Run()
    {
        CheckForAbort();

        if (UnityEngine.Time.time < AllowRunFromTime)
        {
            return;
        }

        switch(CurrentTutorialStep)
        {
            // Step 0 has nothing to show and advances on its first call.
            case 0:
                AdvanceStep();
                break;

            case 1:
                toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

                if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
                {
                    AdvanceStep();
                }
                else
                {
                    // Cases 1 to 3 share one pattern: dismissing the guide advances, leaving the
                    // stronghold backtracks, and otherwise the step's event guide is shown once.
                    if (!TutorialsManager.Instance.InPlayerStronghold())
                    {
                        BacktrackStep();
                    }
                    else
                    {
                        if (CurrentDisplayedStep < CurrentTutorialStep)
                        {
                            TutorialsManager.Instance.ShowEventGuide("TUTORIAL_EVENT_EASTER_43", true, "TUTORIAL_EVENT_EASTER_39");

                            CurrentDisplayedStep = CurrentTutorialStep;
                        }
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
                    if (!TutorialsManager.Instance.InPlayerStronghold())
                    {
                        BacktrackStep();
                    }
                    else
                    {
                        if (CurrentDisplayedStep < CurrentTutorialStep)
                        {
                            TutorialsManager.Instance.ShowEventGuide("TUTORIAL_EVENT_EASTER_42", true, "TUTORIAL_EVENT_EASTER_39");

                            CurrentDisplayedStep = CurrentTutorialStep;
                        }
                    }
                }
                break;
            case 3:
                toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

                if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
                {
                    AdvanceStep();
                }
                else
                {
                    if (!TutorialsManager.Instance.InPlayerStronghold())
                    {
                        BacktrackStep();
                    }
                    else
                    {
                        if (CurrentDisplayedStep < CurrentTutorialStep)
                        {
                            TutorialsManager.Instance.ShowEventGuide("TUTORIAL_EVENT_EASTER_44", false, "TUTORIAL_EVENT_EASTER_39");

                            CurrentDisplayedStep = CurrentTutorialStep;
                        }
                    }
                }
                break;
            case 4:
                // The last step only records itself as displayed, which together with the step
                // number satisfies IsComplete.
                if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    CurrentDisplayedStep = CurrentTutorialStep;
                }
                break;
        }
    }

}
