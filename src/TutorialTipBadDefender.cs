/*
 * Shows a guide tip in the player stronghold once at least two raids have been won, while the
 * mansion is not upgraded to level 5 and no in-game panel is open. Run walks steps 0 to 2. Step 0
 * advances at once, and step 1 shows guide "27" and waits for its dismiss button. Step 2 only
 * brings CurrentDisplayedStep up to date, so that IsComplete, which needs both counters at 2 or
 * more, can report true.
 */
using UnityEngine;

public class TutorialTipBadDefender : TutorialBase
{
    public TutorialTipBadDefender()
    {
    }

    public override int GetPriority()
    {
        return 8000;
    }

    public override TutorialsManager.Tutorial GetTutorialType()
    {
        return TutorialsManager.Tutorial.TipBadDefender;
    }

    public override bool IsReadyToStart()
    {
        if (TutorialsManager.Instance == null
            || GUIManager.Instance == null || BuildingManager.Instance == null)
        {
            return false;
        }

        if (!TutorialsManager.Instance.InPlayerStronghold())
        {
            return false;
        }

        if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
        {
            return false;
        }

        if (TutorialsManager.Instance.IsBuildingUpgraded(eBuildingType.MANSION, 5))
        {
            return false;
        }

        // For example, with 1 raid won this returns false; from 2 wins onward it returns true.
        if (GameManager.Instance.GetRaidsWon() >= 2)
        {
            return true;
        }

        return false;
    }

    public override bool IsComplete()
    {
        if (TutorialsManager.Instance.InPlayerStronghold()
            && this.CurrentTutorialStep >= 2 && this.CurrentDisplayedStep >= 2)
        {
            return true;
        }
        return false;
    }

    public override void PrepareFirstRun()
    {
        this.StartDelay = 1f;
        this.StartTime = Time.time;
        this.ShouldAbort = false;

        this.CurrentTutorialStep = 0;
    }

    /// <summary>
    /// Aborts when a higher-priority tutorial is ready and, unlike the attacker tip, whenever an
    /// in-game panel is open. Both conditions can call Abort in the same call.
    /// </summary>
    public override void CheckForAbort()
    {
        if (TutorialsManager.Instance.IsHigherPriorityReadyToStart(this.GetPriority()))
        {
            this.Abort();
        }
        if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
        {
            this.Abort();
        }
    }

    public override void Run()
    {
        this.CheckForAbort();
        // Nothing runs while Time.time is below AllowRunFromTime, including step 0.
        if (Time.time < this.AllowRunFromTime)
        {
            return;
        }

        switch (this.CurrentTutorialStep)
        {
            case 0:
            {
                AdvanceStep();
                break;
            }
            case 1:
            {
                if (TutorialsManager.Instance.InPlayerStronghold())
                {
                    this.toCheckAdvancement.Clear();
                    toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
                    if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement))
                    {
                        this.AdvanceStep();
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        TutorialsManager.Instance.ShowTutorialGuide("27", false);
                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                }
                break;
            }
            // After the dismiss click, CurrentDisplayedStep still lags at 1. This branch raises it
            // to 2 on the next call, which satisfies IsComplete.
            case 2:
            {
                if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                {
                    this.CurrentDisplayedStep = this.CurrentTutorialStep;
                }
                break;
            }
        }
    }
}
