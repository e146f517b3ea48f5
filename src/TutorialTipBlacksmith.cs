/*
 * Prompts the player to build a blacksmith once it can be built and level 1 is affordable, in the
 * stronghold with no panel open. Run advances from step 0 after the start delay. At step 1 it
 * shows guide "25" and advances to step 2 in the same call, without waiting for a dismiss. Step 2
 * does nothing. Completion depends only on a constructed blacksmith, not on the step counter.
 */
using UnityEngine;

public class TutorialTipBlacksmith : TutorialBase
{
    public TutorialTipBlacksmith()
    {
    }

    public override int GetPriority()
    {
        return 1;
    }

    public override TutorialsManager.Tutorial GetTutorialType()
    {
        return TutorialsManager.Tutorial.TipBlacksmith;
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

        if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.TipBlacksmith))
        {
            return false;
        }

        // Ready only when building is allowed at level 0 and the level 1 price is within the
        // current coins. For example, a price of 300 passes with 300 coins and fails with 299.
        if (BuildingManager.Instance.CanBuild(eBuildingType.BLACKSMITH, 0)
            && BuildingManager.Instance.GetPriceForLevel(eBuildingType.BLACKSMITH, 1)
            <= GameManager.Instance.GetCoins())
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

        if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.BLACKSMITH))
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
    /// Aborts whenever TutorialsManager reports a tutorial above priority 1 as ready.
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
                    // Both conditions must hold in the same call; outside the stronghold the step
                    // waits here.
                    if (TutorialsManager.Instance.InPlayerStronghold()
                        && this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        TutorialsManager.Instance.ShowTutorialGuide("25", false);
                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                        AdvanceStep();
                    }
                    break;
                }
            // Idle end state. IsComplete turns true only once the blacksmith is constructed.
            case 2:
                {
                    break;
                }
        }
    }
}
