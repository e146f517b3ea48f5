/*
 * Guides the player through placing another wall corner in their stronghold once the mansion is
 * upgraded to level 3 and one corner already exists. Step 0 records in m_forcesAdvancement whether
 * two corners are already there, which lets steps 1 and 2 advance without clicks. Step 1 waits for
 * the place button, or aborts on cancel when no corner exists. Step 2 shows guide "28" and waits
 * for cancel or dismiss. Step 3 brings the displayed step up to date, so IsComplete can check both
 * counters and the corner count.
 */
using UnityEngine;

public class TutorialTipDefencesBuildingWalls : TutorialBase
{
    /// <summary>
    /// Set in step 0 when two or more wall corners exist. Nothing here sets it back to false.
    /// </summary>
    private bool m_forcesAdvancement;

    public TutorialTipDefencesBuildingWalls()
    {
    }

    public override int GetPriority()
    {
        return 8998;
    }

    public override TutorialsManager.Tutorial GetTutorialType()
    {
        return TutorialsManager.Tutorial.TipDefencesBuildingWalls;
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

        if (!TutorialsManager.Instance.IsBuildingUpgraded(eBuildingType.MANSION, 3))
        {
            return false;
        }

        if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.TipDefencesBuildingWalls))
        {
            return false;
        }

        if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
        {
            return false;
        }

        // For example, a mansion at level 3 with one constructed WALL_CORNER passes; with no
        // corner this returns false.
        if (TutorialsManager.Instance.IsBuildingUpgraded(eBuildingType.MANSION, 2)
            && BuildingManager.Instance.isBuildingConstructed(eBuildingType.WALL_CORNER))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Needs all of these: the stronghold, both counters at 3 or more, and at least two WALL_CORNER
    /// buildings. Reaching step 3 with only one corner leaves the tip incomplete.
    /// </summary>
    public override bool IsComplete()
    {
        if (TutorialsManager.Instance.InPlayerStronghold()
            && this.CurrentTutorialStep >= 3 && this.CurrentDisplayedStep >= 3
            && BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.WALL_CORNER) >= 2)
        {
            return true;
        }
        return false;
    }

    public override void PrepareFirstRun()
    {
        this.StartDelay = 0.2f;
        this.StartTime = Time.time;
        this.ShouldAbort = false;

        this.CurrentTutorialStep = 0;
    }

    /// <summary>
    /// Both checks can call Abort in one call. Leaving the stronghold stops the tip even in the
    /// middle of placement.
    /// </summary>
    public override void CheckForAbort()
    {
        if (!TutorialsManager.Instance.InPlayerStronghold())
        {
            this.Abort();
        }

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
                // For example, with 2 corners already built the flag is set, and steps 1 and 2
                // each advance on their first call after the delay.
                if (BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.WALL_CORNER) >= 2)
                {
                    this.m_forcesAdvancement = true;
                }
                AdvanceStep();
                break;
            }
            case 1:
            {
                this.toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.PLACE_BUILDING_BUTTON;
                this.toCheckBackTrack.Clear();
                toCheckBackTrack.element = eHLElement.CANCEL_PLACING_BUTTON;
                // The forced flag bypasses the click check. The cancel check below is reached only
                // when neither holds.
                if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement)
                    || this.m_forcesAdvancement)
                {
                    this.AdvanceStep();
                }
                else if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckBackTrack)
                         && BuildingManager.Instance.GetPlayerBuildingOfType(eBuildingType.WALL_CORNER) == null)
                {
                    TutorialsManager.Instance.RemoveHintHighlight(TutorialsManager.Hint.DragMe);
                    this.Abort();
                }
                else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                {
                    // MovedBuilding may be null, in which case no drag hint is added but the step
                    // is still marked as displayed.
                    if (BuildingManager.Instance.MovedBuilding != null)
                    {
                        GUIManager.Instance.AddTutorialHint(BuildingManager.Instance.MovedBuilding,
                            TutorialsManager.HintStyle.DRAG);
                    }
                    this.CurrentDisplayedStep = this.CurrentTutorialStep;
                }
                break;
            }
            case 2:
            {
                this.toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.CANCEL_PLACING_BUTTON;
                this.toCheckBackTrack.Clear();
                toCheckBackTrack.element = eHLElement.GUIDE_DISMISSED_BUTTON;
                // Cancel, dismiss or the forced flag all advance this step, so the player can
                // leave placement in any of these ways.
                if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement)
                    || TutorialsManager.Instance.IsElementClicked(ref this.toCheckBackTrack)
                    || this.m_forcesAdvancement)
                {
                    this.AdvanceStep();
                }
                else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                {
                    // When BacktrackedStep is set the guide is not shown again, but the tutorial
                    // hints are still cleared.
                    if (!this.BacktrackedStep)
                    {
                        TutorialsManager.Instance.ShowTutorialGuide("28", false);
                    }

                    GUIManager.Instance.RemoveTutorialHints();

                    this.CurrentDisplayedStep = this.CurrentTutorialStep;
                }
                break;
            }
            case 3:
            {
                // Raises CurrentDisplayedStep to 3, which IsComplete requires along with the
                // corner count.
                if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                {
                    this.CurrentDisplayedStep = this.CurrentTutorialStep;
                }
                break;
            }
        }
    }
}
