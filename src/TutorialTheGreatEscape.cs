/*
 * Runs a scripted escape sequence that starts on a fresh beginning inside the evil pirate camp and
 * ends once the player is back in their stronghold. PrepareFirstRun cheats in scallywags and
 * scoundrels and hides their buttons. Run is then called repeatedly and acts on
 * CurrentTutorialStep, whose handled values are 0, 1, 5–10, 13, 17–19 and 28–30; the calls that
 * pass an argument to AdvanceStep sit just before those gaps. Most steps test an advance condition
 * first and otherwise show their guide, message or highlight once, guarded by CurrentDisplayedStep
 * lagging behind CurrentTutorialStep. The squad-planning steps can backtrack when the planned unit
 * count falls short, and the last step loads a stronghold level.
 */
using UnityEngine;

public class TutorialTheGreatEscape : TutorialBase
{
    /// <summary>
    /// Number of scallywags cheated in, and the planned-unit total that step 8 waits for. Step 9
    /// adds the scoundrel target to it, so 7 + 5 = 12 planned units are needed before spawning is
    /// re-enabled.
    /// </summary>
    private readonly int s_PlayerUnitCountTarget = 7;
    /// <summary>
    /// Scoundrels cheated in by CheatPlayerUnits. Steps 9 and 10 count them only on top of the
    /// scallywag target.
    /// </summary>
    private readonly int s_PlayerScoundrellCountTarget = 5;

    private SquadMemberAI m_ConfinedSoldier;

    /// <summary>
    /// Building count recorded in PrepareFirstRun. Step 18 waits until Building.AllInstances.Count
    /// equals this value again.
    /// </summary>
    private int m_StartBuildingCount;

    private Squad m_RevengeSquad;

    /// <summary>
    /// Requests the two target counts from UnitManager, matching the numbers that steps 8 and 9 ask
    /// the player to plan.
    /// </summary>
    private void CheatPlayerUnits()
    {
        UnitManager.Instance.CheatUnit(UnitTypes.SCALLYWAG, this.s_PlayerUnitCountTarget);
        UnitManager.Instance.CheatUnit(UnitTypes.SCOUNDRELL, this.s_PlayerScoundrellCountTarget);
    }

    /// <summary>
    /// Cached from the TouchManager object in PrepareFirstRun. Steps 8 and 9 fetch it again when it
    /// is null, and it may still be absent, so each use is null-checked.
    /// </summary>
    private Spawner m_Spawner;

    public override int GetPriority()
    {
        return 10101;
    }

    public override TutorialsManager.Tutorial GetTutorialType()
    {
        return TutorialsManager.Tutorial.TheGreatEscape;
    }

    /// <summary>
    /// Needs all three managers, a fresh beginning and the player inside the evil pirate camp. Any
    /// missing condition returns false.
    /// </summary>
    public override bool IsReadyToStart()
    {
        if (TutorialsManager.Instance == null
            || GUIManager.Instance == null
            || UnitManager.Instance == null)
        {
            return false;
        }

        if (!TutorialsManager.Instance.FreshBeginning)
        {
            return false;
        }

        if (TutorialsManager.Instance.InEvilPirateCamp())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Completion rests only on InPlayerStronghold. The last step works toward that by loading a
    /// level of type STRONGHOLD. This returns false while TutorialsManager is missing.
    /// </summary>
    public override bool IsComplete()
    {
        if (TutorialsManager.Instance == null)
        {
            return false;
        }

        if (TutorialsManager.Instance.InPlayerStronghold())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets up the run: zero start delay, step 0, the building-count baseline, the cached spawner
    /// and the cheated units. The tutorial buttons are added, but both unit buttons are hidden, so
    /// the scallywag button first appears in step 8 and the scoundrel button in step 9.
    /// </summary>
    public override void PrepareFirstRun()
    {
        HUDElement.HideElement(eHUDElement.SWITCH);

        this.StartDelay = 0.0f;
        this.StartTime = Time.time;
        this.ShouldAbort = false;

        this.CurrentTutorialStep = 0;

        this.m_StartBuildingCount = Building.AllInstances.Count;

        this.m_Spawner = TouchManager.Instance.gameObject.GetComponent<Spawner>();

        CheatPlayerUnits();

        if (BattleControl.Instance)
        {
            BattleControl.Instance.AddTutorialButtons(TutorialsManager.Tutorial.TheGreatEscape);
            BattleControl.Instance.ShowButton(UnitTypes.SCALLYWAG, false);
            BattleControl.Instance.ShowButton(UnitTypes.SCOUNDRELL, false);
        }
    }

    public override void Run()
    {
        // Runs before the step switch, so an abort is seen on the same call. This class does not
        // override CheckForAbort, so the base version is used.
        this.CheckForAbort();

        switch (this.CurrentTutorialStep)
        {
            // Sends the opening events and advances on the same call without waiting for any
            // input.
            case 0:
                {
                    // make sure player sees everything
                    if (ReplayManager.Instance != null)
                    {
                        ReplayManager.Instance.SetHideResources(false);
                    }

                    EventManager.Instance.AddEvent(PirateEventCreator.FirstTutorialStep(0));
                    EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(101));

                    this.AdvanceStep();
                    break;
                }
            // Waits for the guide's dismiss button and, until then, shows guide "13" once. The
            // guide is dismissed only if it is not already ready for advancement. AdvanceStep(4)
            // then moves on toward case 5, the next handled value.
            case 1:
                {
                    this.toCheckAdvancement.Clear();
                    toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
                    if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement))
                    {
                        if (!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY))
                        {
                            TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY, false);    
                        }
                        
                        this.AdvanceStep(4);
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        TutorialsManager.Instance.ShowTutorialGuide("13", true);
                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                    break;
                }
            // Same dismiss pattern as case 1, plus an API event on first display. StartDelay of 5
            // and the current time are stored just before advancing, and case 6 then compares
            // Time.time with AllowRunFromTime.
            case 5:
                {
                    this.toCheckAdvancement.Clear();
                    toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
                    if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement))
                    {
                        this.StartDelay = 5.0f;
                        this.StartTime = Time.time;
                        if (!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY))
                        {
                            TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY, false);
                        }
                        
                        this.AdvanceStep();
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(102));
                        TutorialsManager.Instance.ShowTutorialGuide("34", false);
                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                    break;
                }
            // Shows the T_MESSAGE_34 important message once. It then waits until Time.time reaches
            // AllowRunFromTime, dismisses the guide if needed and advances with no player input.
            case 6:
                {
                    if (Time.time >= this.AllowRunFromTime)
                    {
                        if (!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY))
                        {
                            TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY, false);
                        }
                        this.AdvanceStep();
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        var message = Language.Get("T_MESSAGE_34");
                        GUIManager.Instance.ShowImportantMessage(ref message);
                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                    break;
                }
            // The guide is shown only once GuideReadyForAdvancement is true, so the display branch
            // keeps retrying on each call until then. A dismiss click stores a 2 second delay and
            // advances.
            case 7:
                {
                    this.toCheckAdvancement.Clear();
                    toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
                    if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement))
                    {
                        this.StartDelay = 2.0f;
                        this.StartTime = Time.time;
                        if (!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY))
                        {
                            TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY, false);
                        }
                        
                        this.AdvanceStep();
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep
                        && TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY))
                    {
                        TutorialsManager.Instance.ShowTutorialGuide("16", false);
                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }

                    break;
                }
            // Advances once the squad plans hold at least 7 units. On first display it unlocks and
            // shows the gradient background, reveals the scallywag button, highlights it with a
            // required amount of 7 and calls DisableSpawn(true).
            case 8:
                {
                    if (SquadBuilder.UnitCountInPlans() >= this.s_PlayerUnitCountTarget)
                    {
                        this.AdvanceStep();
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        HUDElement.Unlock(eHUDElement.GRADIENT_BG);
                        HUDElement.ShowElement(eHUDElement.GRADIENT_BG);
                        if (BattleControl.Instance)
                        {
                            BattleControl.Instance.ShowButton(UnitTypes.SCALLYWAG, true);
                        }

                        var message = Language.Get("T_MESSAGE_35");
                        GUIManager.Instance.ShowReminderMessage(ref message);

                        this.toHighlight.Clear();
                        this.toHighlight.element = eHLElement.SELECT_UNIT_TO_SQUAD;
                        this.toHighlight.unitType = UnitTypes.SCALLYWAG;
                        this.toHighlight.requiredAmount = this.s_PlayerUnitCountTarget;
                        TutorialsManager.Instance.HighlightElement(ref this.toHighlight);

                        if (this.m_Spawner == null)
                        {
                            this.m_Spawner = TouchManager.Instance.gameObject.GetComponent<Spawner>();
                        }
                        if (this.m_Spawner)
                        {
                            this.m_Spawner.DisableSpawn(true);
                        }
                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                    break;
                }
            // Three outcomes per call. At 12 or more planned units it hides the reminder, calls
            // DisableSpawn(false) and advances. Below 7 it hides the scoundrel button, resets the
            // plans and backtracks. Otherwise it shows the scoundrel highlight (5 required) once.
            // For example, 9 planned units falls into the last branch.
            case 9:
                {
                    if (SquadBuilder.UnitCountInPlans() >= this.s_PlayerUnitCountTarget + this.s_PlayerScoundrellCountTarget)
                    {
                        GUIManager.Instance.HideReminderMessage();

                        if (this.m_Spawner == null)
                        {
                            this.m_Spawner = TouchManager.Instance.gameObject.GetComponent<Spawner>();
                        }
                        if (this.m_Spawner)
                        {
                            this.m_Spawner.DisableSpawn(false);
                        }
                        
                        this.AdvanceStep();
                    }
                    else if (SquadBuilder.UnitCountInPlans() < this.s_PlayerUnitCountTarget)
                    {
                        if (BattleControl.Instance)
                        {
                            BattleControl.Instance.ShowButton(UnitTypes.SCOUNDRELL, false);
                            // Runs only when BattleControl exists, together with hiding the
                            // button. BacktrackStep below is called either way.
                            SquadBuilder.ResetAll(false); 
                        }

                        this.BacktrackStep(); // make sure the forced amount is still being met
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        if (BattleControl.Instance)
                        {
                            BattleControl.Instance.ShowButton(UnitTypes.SCOUNDRELL, true);
                        }

                        this.toHighlight.Clear();
                        this.toHighlight.element = eHLElement.SELECT_UNIT_TO_SQUAD;
                        this.toHighlight.unitType = UnitTypes.SCOUNDRELL;
                        this.toHighlight.requiredAmount = this.s_PlayerScoundrellCountTarget;
                        TutorialsManager.Instance.HighlightElement(ref this.toHighlight);

                        if (this.m_Spawner == null)
                        {
                            this.m_Spawner = TouchManager.Instance.gameObject.GetComponent<Spawner>();
                        }
                        if (this.m_Spawner)
                        {
                            this.m_Spawner.DisableSpawn(true);
                        }
                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                    break;
                }
            // Advances as soon as any squad exists, first boosting its damage through
            // CheatSpawnSquad. With no squad and fewer than 12 planned units it hides the reminder
            // and backtracks. Otherwise it shows the spawn-zone message and highlight once.
            case 10:
                {
                    if (SquadManager.Instance.GetSquadCount() > 0)
                    {
                        this.CheatSpawnSquad();

                        GUIManager.Instance.HideReminderMessage();

                        // skip spawning step
                        this.AdvanceStep(3);
                    }
                    else if (SquadManager.Instance.GetSquadCount() <= 0
                             && SquadBuilder.UnitCountInPlans() < this.s_PlayerUnitCountTarget + this.s_PlayerScoundrellCountTarget)
                    {
                        GUIManager.Instance.HideReminderMessage();

                        BacktrackStep();
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(103));

                        var message = Language.Get("T_MESSAGE_36");
                        GUIManager.Instance.ShowReminderMessage(ref message);

                        this.toHighlight.Clear();
                        this.toHighlight.element = eHLElement.SPAWN_ZONE;
                        TutorialsManager.Instance.HighlightElement(ref this.toHighlight);

                        // GameObject.Find matches by name and returns null when nothing matches,
                        // so the camera jump below is skipped if the spawn point or the camera is
                        // missing.
                        GameObject el = GameObject.Find("SquadSpawnPoint");

                        if (el != null && el.transform != null && RtsCamera.instance)
                        {
                            RtsCamera.instance.JumpTo(el.transform.position);
                        }

                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                    break;
                }
            // Waits for a constructed gold storage, highlighting it and showing the T_MESSAGE_37
            // reminder once. The reminder is hidden before AdvanceStep(4) moves on toward case 17.
            case 13:
                {
                    if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.GOLD_STORAGE))
                    {
                        GUIManager.Instance.HideReminderMessage();

                        this.AdvanceStep(4);
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        this.toHighlight.Clear();
                        this.toHighlight.element = eHLElement.BUILDING;
                        this.toHighlight.buildingType = eBuildingType.GOLD_STORAGE;
                        TutorialsManager.Instance.HighlightElement(ref this.toHighlight);

                        var message = Language.Get("T_MESSAGE_37");
                        GUIManager.Instance.ShowReminderMessage(ref message);

                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                    break;
                }
            // Same pattern as case 13, applied to the mansion, with a highlight but no message.
            case 17:
                {
                    if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.MANSION))
                    {
                        this.AdvanceStep();
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        this.toHighlight.Clear();
                        this.toHighlight.element = eHLElement.BUILDING;
                        this.toHighlight.buildingType = eBuildingType.MANSION;
                        TutorialsManager.Instance.HighlightElement(ref this.toHighlight);

                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                    break;
                }
            // Advances only when the building count equals the PrepareFirstRun baseline again. For
            // example, with 10 buildings at the start and 12 after the two constructions, this
            // step waits until the count is back at 10. The display branch only marks the step as
            // shown.
            case 18:
                {
                    if (Building.AllInstances.Count == this.m_StartBuildingCount)
                    {
                        GUIManager.Instance.HideReminderMessage();

                        this.AdvanceStep();
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                    break;
                }
            // Shows guide "14" and calls StartCheering on each soldier in
            // BaseSoldierAI.PlayerInstances, once. A dismiss click stores a 2 second delay, and
            // AdvanceStep(9) moves on toward case 28.
            case 19:
                {
                    // success
                    this.toCheckAdvancement.Clear();
                    toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
                    if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement))
                    {
                        this.StartDelay = 2.0f;
                        this.StartTime = Time.time;
                        if (!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY))
                        {
                            TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY, false);
                        }
                       
                        this.AdvanceStep(9);
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        TutorialsManager.Instance.ShowTutorialGuide("14", false);

                        foreach (var current in BaseSoldierAI.PlayerInstances)
                        {
                            current.StartCheering();
                        }

                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                    break;
                }
            // Calls ShowTutorialBlackScreen(false) once. After AllowRunFromTime passes it stores a
            // 0.5 second delay and advances to case 29.
            case 28:
                {
                    if (Time.time >= this.AllowRunFromTime)
                    {
                        this.StartDelay = 0.5f;
                        this.StartTime = Time.time;

                        this.AdvanceStep();
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        GUIManager.Instance.ShowTutorialBlackScreen(false);
                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                    break;
                }
           // Kills all player units on its first call. It then waits for AllowRunFromTime before
           // advancing, storing another 0.5 second delay.
           case 29:
                {
                    if (Time.time >= this.AllowRunFromTime)
                    {
                        this.StartDelay = 0.5f;
                        this.StartTime = Time.time;

                        this.AdvanceStep();
                    }
                    else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        SquadManager.Instance.KillAllPlayerUnits();
                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                    break;
                }
            // Final step with no advance branch. It acts once: it hides the retreat label and the
            // current panel, shows the HUD and loads the TheGreatEscape level as a stronghold.
            // Later calls change nothing.
            case 30:
                {
                    if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
                    {
                        HUDElement.HideElement(eHUDElement.RETREAT_LABEL);
                        GUIManager.Instance.HideCurrentInGamePanelImmediate();
                        GUIManager.Instance.ShowPanel(PanelContainer.ContainerID.HUD);

                        var levelName = "TheGreatEscape";
                        GameManager.Instance.LoadLevel(levelName, LevelType.STRONGHOLD);

                        this.CurrentDisplayedStep = this.CurrentTutorialStep;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Multiplies the base damage of each member of the first squad by five; for example, 12
    /// becomes 60. It returns quietly when there is no squad at index 0. Case 10 calls it once
    /// before advancing, and any further call would multiply again.
    /// </summary>
    private void CheatSpawnSquad()
    {
        var squad = SquadManager.Instance.GetSquadAt(0);
        if (squad == null)
        {
            return;
        }

        foreach (SquadMemberAI m in squad.m_Members)
        {
            m.baseDamage *= 5; // extra damage
        }
    }

    /// <summary>
    /// Runs the base completion first, then unlocks the progress element, the retreat label and
    /// both unit HUD elements.
    /// </summary>
    public override void OnComplete()
    {
        base.OnComplete();

        HUDElement.Unlock(eHUDElement.PROGRESS);
        HUDElement.Unlock(eHUDElement.RETREAT_LABEL);
        HUDElement.Unlock(eHUDElement.UNIT_SCALLYWAG);
        HUDElement.Unlock(eHUDElement.UNIT_SCOUNDRELL);
    }
}
