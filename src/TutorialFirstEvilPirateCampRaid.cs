/*
 * Drives a forced, step-by-step tutorial that takes the player from hiring five scallywags,
 * through opening the map and attacking the first evil pirate camp, to placing a squad and
 * upgrading the mansion. IsReadyToStart gates the start, PrepareFirstRun resets the state, and
 * each Run call first runs CheckForAbort and then handles the case for CurrentTutorialStep. Each
 * case tests its advance condition first, then the conditions that send it back, and otherwise
 * shows its highlights and messages once, using CurrentDisplayedStep so they are not repeated on
 * later calls. IsComplete ends the tutorial once the camp mission is completed and the player has
 * left the camp.
 */
using UnityEngine;
using Bridge;

/// <summary>
/// The first tutorial that we force user to go through
/// </summary>
public class TutorialFirstEvilPirateCampRaid : TutorialBase
{
    /// <summary>
    /// Found on TouchManager's GameObject and looked up again before each use, because it may still
    /// be null when steps 7 and 9 run.
    /// </summary>
    Spawner spawner;
    
    /// <summary>
    /// NUMBER_UNITS_IN_CAMP is the scallywag count the raid needs. NUMBER_MANSION_LV_REQ serves
    /// both as the mansion level to reach and as the ranked-unit count checked by CheckForAbort and
    /// step 11.
    /// </summary>
    int NUMBER_UNITS_IN_CAMP = 5, NUMBER_MANSION_LV_REQ = 2;
	
	public override int GetPriority()
	{
		return 10000;
	}

    // Balance Tutorial Step here
    // Make sure you have everything you need for this tutorial in balance (priority, previous tutorial, prereq)
    public override TutorialsManager.Tutorial GetTutorialType()
    {
        return TutorialsManager.Tutorial.FirstEvilPirateCampRaid;
    }

    public override bool IsReadyToStart()
    {
		// A missing manager means not ready yet rather than an error.
		if (TutorialsManager.Instance == null || GUIManager.Instance == null || UnitManager.Instance == null)
            return false;
		
		if (TutorialsManager.Instance.InPlayerStronghold() == false)
			return false;
		
		if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.BASIC_BARRACKS) == false)
			return false;
        
        if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.HiringFirstBatchOfScallywags) == false)
            return false;
		
		// Players who already finished the tavern tutorial never run this one: it is recorded as
		// done and the start is refused.
		if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.ConstructingTavern))
		{
			TutorialsManager.Instance.InsertNewTutorialAsDone(TutorialsManager.Tutorial.FirstEvilPirateCampRaid);
			return false;
		}

        // Starts only when no in-game panel is open.
        if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.NONE)
            return true;
        
        return false;
    }

    public override bool IsComplete()
    {
        if (TutorialsManager.Instance == null || GameManager.Instance == null)
            return false;

        // Completion needs both the mission result and the player having left the camp. The offset
        // added to the event IDs below is reset to 0 here.
        if (GameManager.Instance.IsMissionCompleted("FIRST_EVIL_PIRATE_CAMP") && TutorialsManager.Instance.InEvilPirateCamp() == false )
        {
            TutorialsManager.Instance.tutorialEventStep = 0;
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

        // The spawner component lives on TouchManager's GameObject.
        spawner = TouchManager.Instance.gameObject.GetComponent<Spawner>();

		TutorialsManager.Instance.SetProgress(3, 0f);
    }

    public override void CheckForAbort()
    {
        // During steps 7 to 10, an attack started with fewer ranked units alive than
        // NUMBER_MANSION_LV_REQ aborts the tutorial.
        if (CurrentTutorialStep >= 7 && CurrentTutorialStep <= 10 && RaidManager.Instance.IsPlayerAttacking() &&
            TutorialsManager.Instance.GetHighestNumberOfRankedUnitsAlive() < NUMBER_MANSION_LV_REQ)
        {
            Abort();
            GUIManager.Instance.HideReminderMessage();
        }

        // The reminder message is hidden whenever the raid is in its prepare phase.
        if (RaidManager.Instance.IsPlayerPrepare())
        {
            GUIManager.Instance.HideReminderMessage();
        }
    }

    public override void Run()
    {
        CheckForAbort();

        // Steps are not processed before AllowRunFromTime, although the abort check above still
        // runs.
        if (Time.time < AllowRunFromTime)
            return;

        switch(CurrentTutorialStep)
        {
            case 0:

                // Players who already own five scallywags skip hiring and go straight to the guide
                // dialog in step 4.
                if (UnitManager.Instance.GetUnitCountByType(UnitTypes.SCALLYWAG) >= NUMBER_UNITS_IN_CAMP)
                    JumpToStep(4);
                else
                    AdvanceStep();

                break;

            // Give users 5 scallywags
            case 1:
                int totalUnits = UnitManager.Instance.GetNumberOfUnitsReadyAndInQueue(UnitTypes.SCALLYWAG);

                // Tops up gold just enough to hire the missing scallywags. For example, with 2
                // ready or queued, a price of 100 and 120 gold, the cost is 3 × 100 = 300 and 180
                // gold is added.
                if (NUMBER_UNITS_IN_CAMP - totalUnits > 0)
                {
                    int userGold = GameManager.Instance.GetTotalGold();
                    int cost = UnitManager.Instance.GetUnitPrice(UnitTypes.SCALLYWAG) * (NUMBER_UNITS_IN_CAMP - totalUnits);

                    if (userGold < cost)
                        GameManager.Instance.AddGold(cost - userGold, true);
                }

                AdvanceStep();
                break;

            // Wait for the number of units needed to arrive
            case 2:
                // Counts units both ready and in the hiring queue, so this step advances as soon
                // as enough are ordered; step 3 then waits for them to exist.
                if (UnitManager.Instance.GetNumberOfUnitsReadyAndInQueue(UnitTypes.SCALLYWAG) >= NUMBER_UNITS_IN_CAMP)
                {
                    AdvanceStep();
                }
                else if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    toHighlight.Clear();
                    toHighlight.element = eHLElement.BUILDING;
                    toHighlight.buildingType = eBuildingType.BASIC_BARRACKS;
                    TutorialsManager.Instance.HighlightElement(ref toHighlight);

                    toHighlight.Clear();
                    toHighlight.element = eHLElement.QUICK_HIRE_UNIT_BUTTON;
                    toHighlight.unitType = UnitTypes.SCALLYWAG;
                    // The quick hire button shows how many more hires are needed; for example, 5
                    // minus 1 already ordered gives 4.
                    toHighlight.clickAmount = NUMBER_UNITS_IN_CAMP - UnitManager.Instance.GetNumberOfUnitsReadyAndInQueue(UnitTypes.SCALLYWAG);
                    TutorialsManager.Instance.HighlightElement(ref toHighlight);

                    CurrentDisplayedStep = CurrentTutorialStep;
                }

                break;

            // backtrack if units are killed and wait for units to appear
            case 3:
                // Steps back only when the ready-plus-queued count has dropped below five and no
                // units are still requested, for example after units died.
                if (UnitManager.Instance.GetNumberOfUnitsReadyAndInQueue(UnitTypes.SCALLYWAG) < NUMBER_UNITS_IN_CAMP &&
                   UnitManager.Instance.RequestedUnitCount <= 0)
                {
                    BacktrackStep();
                }
                else if (UnitManager.Instance.GetUnitCountByType(UnitTypes.SCALLYWAG) >= NUMBER_UNITS_IN_CAMP)
                {
                    AdvanceStep();
                }
                else if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    CurrentDisplayedStep = CurrentTutorialStep;
                }

                break;

            // Guide from dude complete
            case 4:
                toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

                if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
                {
                    AdvanceStep();
                }
                else if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    // The guide dialog appears only on first arrival, not when a later step has
                    // backtracked into this one.
                    if (!BacktrackedStep)
                    {
                        TutorialsManager.Instance.ShowTutorialScallywag("T_FIRST_RAID_1", false, string.Empty);
                    }

                    CurrentDisplayedStep = CurrentTutorialStep;
                }

                break;

            // Advanced user, skip to MapView
            case 5:
                if (TutorialsManager.Instance.InMapView())
                {
                    // Event IDs are a base number plus tutorialEventStep, which step 12 raises by
                    // 10000 on each retry; a second attempt therefore logs 10702 instead of 702.
                    EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(702 + TutorialsManager.Instance.tutorialEventStep, "sh_first_evil_pirate_camp_raid", "Accept to attack"));

                    toHighlight.Clear();
                    AdvanceStep();
                }
                else if ( CurrentDisplayedStep < CurrentTutorialStep)
                {
                    EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(701 + TutorialsManager.Instance.tutorialEventStep, "sh_first_evil_pirate_camp_raid", "Open map"));

					// Battle menu and friends HUD elements are unlocked and shown before the
					// battle menu and map buttons are highlighted.
					HUDElement.Unlock(eHUDElement.BATTLE_MENU);
                    HUDElement.ShowElement(eHUDElement.BATTLE_MENU);
					
					HUDElement.Unlock(eHUDElement.FRIENDS);
                    HUDElement.ShowElement(eHUDElement.FRIENDS);

                    toHighlight.Clear();
                    toHighlight.element = eHLElement.BATTLE_MENU_BUTTON;
                    TutorialsManager.Instance.HighlightElement(ref toHighlight);

                    toHighlight.Clear();
                    toHighlight.element = eHLElement.MAP_BUTTON;
                    TutorialsManager.Instance.HighlightElement(ref toHighlight);

                    CurrentDisplayedStep = CurrentTutorialStep;
                }

                break;

            // Advance only if you are wandering in map view
            case 6:

                toCheckAdvancement.Clear();
                toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

                // Reaching the camp advances. Leaving map view without reaching it repeats the
                // SetProgress(3, 0f) call from PrepareFirstRun and steps back to open the map
                // again.
                if (TutorialsManager.Instance.InEvilPirateCamp())
                {
                    EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(704 + TutorialsManager.Instance.tutorialEventStep, "sh_first_evil_pirate_camp_raid", "Select Units for Squad"));
                    AdvanceStep();
                }
                else if (TutorialsManager.Instance.InMapView() == false)
                {
                    TutorialsManager.Instance.SetProgress(3, 0f);
                    BacktrackStep();
                }
                else if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(703 + TutorialsManager.Instance.tutorialEventStep, "sh_first_evil_pirate_camp_raid", "Select map target"));

                    toHighlight.Clear();
                    toHighlight.element = eHLElement.FIRST_EVIL_PIRATE_CAMP;
                    TutorialsManager.Instance.HighlightElement(ref toHighlight);

                    toHighlight.Clear();
                    toHighlight.element = eHLElement.MAP_MENU_ATTACK_BUTTON;
                    TutorialsManager.Instance.HighlightElement(ref toHighlight);

                    CurrentDisplayedStep = CurrentTutorialStep;
                }

                break;

            // Wait user to load mission plans for simulation
            case 7:
                // Five scallywags in the plans calls AdvanceStep(2), landing on case 9, since no
                // case 8 exists. Leaving the camp instead goes back two steps to step 5.
                if (TutorialsManager.Instance.InEvilPirateCamp() && SquadBuilder.UnitCountInPlans() >= 5)
                {
                    GUIManager.Instance.HideReminderMessage();
                    EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(705 + TutorialsManager.Instance.tutorialEventStep, "sh_first_evil_pirate_camp_raid", "Use spawn points"));

                    if (spawner == null)
                        spawner = TouchManager.Instance.gameObject.GetComponent<Spawner>();

                    // Spawning, turned off further down while the plans are being filled, is
                    // switched back on here.
                    if (spawner)
                        spawner.DisableSpawn(false);

                    AdvanceStep(2);
                }
                else if (TutorialsManager.Instance.InEvilPirateCamp() == false)
                {
                    BacktrackStep(2);
                }
                else if (CurrentDisplayedStep < CurrentTutorialStep)
                {
					// Unlocks the background, scallywag unit and loot HUD elements, then shows the
					// attack reminder and highlights the scallywag slot with a required count of
					// five.
					HUDElement.Unlock(eHUDElement.GRADIENT_BG);
					HUDElement.ShowElement(eHUDElement.GRADIENT_BG);

					HUDElement.Unlock(eHUDElement.UNIT_SCALLYWAG);
					HUDElement.ShowElement(eHUDElement.UNIT_SCALLYWAG);
					
					HUDElement.Unlock(eHUDElement.LOOT);
			        HUDElement.ShowElement(eHUDElement.LOOT);
					
                    string MESSAGE = Language.Get("T_ATTACK_REMINDER");
                    GUIManager.Instance.ShowReminderMessage(ref MESSAGE);

                    toHighlight.Clear();
                    toHighlight.element = eHLElement.SELECT_UNIT_TO_SQUAD;
                    toHighlight.unitType = UnitTypes.SCALLYWAG;
                    toHighlight.requiredAmount = NUMBER_UNITS_IN_CAMP;
                    TutorialsManager.Instance.HighlightElement(ref toHighlight);

                    if (spawner == null)
                        spawner = TouchManager.Instance.gameObject.GetComponent<Spawner>();

                    // Spawning stays disabled until the plans hold five units.
                    if (spawner)
                        spawner.DisableSpawn(true);

                    CurrentDisplayedStep = CurrentTutorialStep;
                }

                break;

            // A squad must be created before moving to the next step
            // However if squad is removed somehow (units dying etc), repeat step 7
            case 9:
                // Checks run in order: an existing squad advances to step 10; leaving the camp
                // goes back four steps to the map step 5; having no squad and fewer than five
                // planned units goes back two steps to step 7.
                if (SquadManager.Instance.GetSquadCount() > 0)
                {
                    GUIManager.Instance.HideReminderMessage();
                    AdvanceStep();
                }
                else if (TutorialsManager.Instance.InEvilPirateCamp() == false)
                {
                    GUIManager.Instance.HideReminderMessage();
                    BacktrackStep(4);   // Go back to focus map selection
                }
                else if (SquadManager.Instance.GetSquadCount() <= 0 && SquadBuilder.UnitCountInPlans() < 5)
                {
                    GUIManager.Instance.HideReminderMessage();
                    BacktrackStep(2);   // Go back to assign squads
                }
                else if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    string MESSAGE = Language.Get("T_PRESS_GREEN_TO_ADD_SPAWN");
                    GUIManager.Instance.ShowReminderMessage(ref MESSAGE);

                    toHighlight.Clear();
                    toHighlight.element = eHLElement.SPAWN_ZONE;
                    TutorialsManager.Instance.HighlightElement(ref toHighlight);

                    CurrentDisplayedStep = CurrentTutorialStep;
                }

                break;

            // Step 10.1 If the user didn't upgrade mansion to lv2 in the battle
            // Highlight mansion and catch when user clicked on it
            // But only after squads are placed
            case 10:
                // Passes once the mansion reaches level NUMBER_MANSION_LV_REQ. Otherwise the
                // mansion building is highlighted and an important message is shown, and leaving
                // the camp steps back.
                if (TutorialsManager.Instance.IsBuildingUpgraded(eBuildingType.MANSION, NUMBER_MANSION_LV_REQ))
                {
                    GUIManager.Instance.HideReminderMessage();
                    AdvanceStep();
                }
                else if (TutorialsManager.Instance.InEvilPirateCamp() == false)
                {
                    BacktrackStep();
                }
                else if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    toHighlight.Clear();
                    toHighlight.element = eHLElement.BUILDING;
                    toHighlight.buildingType = eBuildingType.MANSION;
                    TutorialsManager.Instance.HighlightElement(ref toHighlight);

                    string MESSAGE = Language.Get("T_LEVEL_UP_AFTER_BATTLE");
                    GUIManager.Instance.ShowImportantMessage(ref MESSAGE);
                    CurrentDisplayedStep = CurrentTutorialStep;
                }

                break;

            // Step 10.2 If the user didn't upgrade mansion to lv2 in the battle, wait until user uprgade mansion level
            case 11:
                // Waits until the highest count of ranked units alive reaches
                // NUMBER_MANSION_LV_REQ, the same threshold CheckForAbort uses.
                if (TutorialsManager.Instance.GetHighestNumberOfRankedUnitsAlive() >= NUMBER_MANSION_LV_REQ)
                {
                    GUIManager.Instance.HideReminderMessage();
                    AdvanceStep();
                }
                else if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    string MESSAGE = Language.Get("T_LEVEL_UP_MANSION_REMINDER");
                    GUIManager.Instance.ShowReminderMessage(ref MESSAGE);

                    CurrentDisplayedStep = CurrentTutorialStep;
                }

                break;

            // Let the user attack again
            case 12:
                // After the attack, leaving the camp logs a retry event, adds 10000 to the event
                // offset and loops back for another attack.
                if (TutorialsManager.Instance.InEvilPirateCamp() == false)
                {
                    EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(706 + TutorialsManager.Instance.tutorialEventStep, "sh_first_evil_pirate_camp_raid", "select map target for retry"));
                    TutorialsManager.Instance.tutorialEventStep += 10000;   //jumg 10,000 for skipping tutorial                                 
                    // Goes back to step 5, which opens the map again for another attack.
                    BacktrackStep(7);
                }
                else if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    GUIManager.Instance.HideReminderMessage();
                    CurrentDisplayedStep = CurrentTutorialStep;
                }

                break;
        }
    }
	
	/// <summary>
	/// Besides the base completion handling, unlocks the map, battle menu, friends, background,
	/// loot, leader info and every unit HUD element listed.
	/// </summary>
	public override void OnComplete()
	{
		base.OnComplete();
		
		HUDElement.Unlock(eHUDElement.MAP);
		HUDElement.Unlock(eHUDElement.BATTLE_MENU);
		HUDElement.Unlock(eHUDElement.FRIENDS);
		HUDElement.Unlock(eHUDElement.GRADIENT_BG);
		HUDElement.Unlock(eHUDElement.LOOT);
		HUDElement.Unlock(eHUDElement.LEADER_INFO);
		HUDElement.Unlock(eHUDElement.UNIT_LEADER);
		HUDElement.Unlock(eHUDElement.UNIT_SCALLYWAG);
		HUDElement.Unlock(eHUDElement.UNIT_SCOUNDRELL);
		HUDElement.Unlock(eHUDElement.UNIT_CLUBBER);
		HUDElement.Unlock(eHUDElement.UNIT_SEADOG);
		HUDElement.Unlock(eHUDElement.UNIT_ZEPPELIN);
		HUDElement.Unlock(eHUDElement.UNIT_CANNON);
		HUDElement.Unlock(eHUDElement.UNIT_SAPPER);
		HUDElement.Unlock(eHUDElement.UNIT_MAID);
		HUDElement.Unlock(eHUDElement.UNIT_KONG);
	}
}
