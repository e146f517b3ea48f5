/*
 * Shows a guide tip in the player stronghold after at least one lost raid, while the mansion is
 * not upgraded to level 5 and no in-game panel is open. Run walks steps 0 to 2. Step 0 advances at
 * once, and step 1 shows guide "26" and waits for its dismiss button. Step 2 only brings
 * CurrentDisplayedStep up to date, so that IsComplete, which needs both counters at 2 or more, can
 * report true.
 */
using UnityEngine;

public class TutorialTipBadAttacker : TutorialBase
{
    public TutorialTipBadAttacker()
    {
    }

    public override int GetPriority()
    {
        return 8000;
    }

    public override TutorialsManager.Tutorial GetTutorialType()
    {
        return TutorialsManager.Tutorial.TipBadAttacker;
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

        // Once IsBuildingUpgraded(MANSION, 5) is true the tip is never ready again, so it can only
        // appear before that upgrade.
        if (TutorialsManager.Instance.IsBuildingUpgraded(eBuildingType.MANSION, 5))
        {
            return false;
        }

        if (GameManager.Instance.GetRaidsLost() >= 1)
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
    /// Aborts whenever TutorialsManager reports a higher-priority tutorial as ready. Run checks
    /// this at the start of each call.
    /// </summary>
    public override void CheckForAbort()
    {
        if (TutorialsManager.Instance.IsHigherPriorityReadyToStart(this.GetPriority()))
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
                        TutorialsManager.Instance.ShowTutorialGuide("26", false);
                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                }
                break;
            }
            // After the dismiss click, CurrentTutorialStep is 2 but CurrentDisplayedStep is still
            // 1. This branch raises it to 2 on the next call, which satisfies IsComplete.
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
