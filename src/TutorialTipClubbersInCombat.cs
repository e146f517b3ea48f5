/*
 * Shows a combat tip about clubbers inside the evil pirate camp when the player owns at least one
 * clubber, no panel is open and the tip is not yet complete. Run advances from step 0 after the
 * start delay. At step 1 it shows guide "24" once and waits for the dismiss button. The click
 * moves the step to 2, which has no case and is exactly the value IsComplete checks for.
 */
using UnityEngine;

public class TutorialTipClubbersInCombat : TutorialBase
{
    public TutorialTipClubbersInCombat()
    {
    }

    public override int GetPriority()
    {
        return 100;
    }

    public override TutorialsManager.Tutorial GetTutorialType()
    {
        return TutorialsManager.Tutorial.TipClubbersInCombat;
    }


    public override bool IsReadyToStart()
    {
        if (TutorialsManager.Instance == null
            || GUIManager.Instance == null || BuildingManager.Instance == null)
        {
            return false;
        }

        if (!TutorialsManager.Instance.InEvilPirateCamp())
        {
            return false;
        }

        if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
        {
            return false;
        }
		
        if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.TipClubbersInCombat))
        {
            return false;
        }
        // GetUnitCountByType must be above zero; with no clubbers the tip never becomes ready.
        if (UnitManager.Instance.GetUnitCountByType(UnitTypes.CLUBBER) > 0)
        {
            return true;
        }

        return false;
    }

    public override bool IsComplete()
    {
        if (TutorialsManager.Instance == null)
        {
            return false;
        }

        // Checks only the step counter, not CurrentDisplayedStep, so the dismiss click at step 1
        // is enough to complete the tip.
        return this.CurrentTutorialStep == 2;
    }

    public override void PrepareFirstRun()
    {
        this.StartDelay = 0.5f;
        this.StartTime = Time.time;
        this.ShouldAbort = false;

        this.CurrentTutorialStep = 0;
    }

    /// <summary>
    /// Aborts whenever TutorialsManager reports a higher-priority tutorial as ready.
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
                    // If the player leaves the camp before dismissing, the step stays at 1 and
                    // nothing is shown or checked.
                    if (TutorialsManager.Instance.InEvilPirateCamp())
                    {
                        this.toCheckAdvancement.Clear();
                        toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
                        if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement))
                        {
                            this.AdvanceStep();
                        }
                        else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                        {
                            TutorialsManager.Instance.ShowTutorialGuide("24", false);
                            this.CurrentDisplayedStep = this.CurrentTutorialStep;
                        }
                    }
                    break;
                }
        }
    }
}
