/*
 * Runs a tutorial with no automatic start and the type NONE, so something else must begin it. It
 * leads the player to have at least RequestedAmount Scallywags, topping up gold if they cannot
 * afford them. From there it has the player open the map, select the second evil pirate camp,
 * attack and deploy a squad. MissionLimit progress is set to 0.75 at start and when the map is
 * backed out of, and to 1.0 on completion, when several unit HUD elements are also unlocked.
 * Completion depends only on colony C1 being conquered.
 */
using UnityEngine;

public class TutorialSecondEvilPirateCampRaid : TutorialBase {

	/// <summary>
	/// Time the step 8 hint was last stamped. The hint repeats every 8 seconds from this value.
	/// </summary>
	private float MessageDelayPause;
	private int RequestedAmount = 10;

	public override int GetPriority() {
		return 0; //this is advanced manually, shouldn't need a priority
	}

	public override TutorialsManager.Tutorial GetTutorialType() {
		return TutorialsManager.Tutorial.NONE; //this is advanced manually, shouldn't need our tut
	}

	public override bool IsReadyToStart() {
		//will be manually called
		return false;
	}

	/// <summary>
	/// Each call made while C1 is conquered also resets tutorialEventStep to 0, undoing the +1000
	/// added in step 9.
	/// </summary>
	public override bool IsComplete() {
		if (TutorialsManager.Instance == null || GameManager.Instance == null)
			return false;
		
		//aborted or already played
		if (GameManager.Instance.IsColonyConquered("C1")) {
			//reset the event
			TutorialsManager.Instance.tutorialEventStep = 0;
			return true;
		}
		
		return false;
	}

	public override void PrepareFirstRun() {
        HUDElement.HideElement(eHUDElement.SWITCH);
		StartDelay = 0.0f;
		StartTime = Time.time;
		ShouldAbort = false;
		CurrentTutorialStep = 0;
		
		TutorialsManager.Instance.SetProgress(TutorialsManager.Tutorial.MissionLimit, 0.75f);

	}

	public override void CheckForAbort() {
		//step 7,8: player must be here
		//step 7,8 should only be until he finishes defeating his first unit (player might wait until right before these events to go back)
		if (CurrentTutorialStep >= 7 && CurrentTutorialStep <= 8 && RaidManager.Instance.IsRaidOver()) {
			Abort();
		}
    }

	public override void Run() {
		CheckForAbort();
		
		//make sure we are in 'runtime'
		if (Time.time < AllowRunFromTime)
			return;
		
		switch (CurrentTutorialStep) {
			case 0:
			{
			    HUDElement.Lock(eHUDElement.SWITCH);
                HUDElement.HideElement(eHUDElement.SWITCH);
			    // A player who already has enough Scallywags skips unit production and goes
			    // straight to step 4.
			    if (UnitManager.Instance.GetUnitCountByType(UnitTypes.SCALLYWAG) >= RequestedAmount) {
					//player has the proper units already, he is returning from shipyards
					JumpToStep(4);
				} else {
					AdvanceStep(); //is real easy to just complete since new functions insure when a unit is finished it is added/spawned
				}
				break;
			}
			
			case 1:
			{
				//check for lack of units
				int totalUnitsAvailable = UnitManager.Instance.GetNumberOfUnitsReadyAndInQueue(UnitTypes.SCALLYWAG);
				// The gold shortfall is added so the player can exactly afford the missing units.
				// For example, with 4 units ready or queued and a price of 50, the cost is 6 × 50
				// = 300; with 120 gold, 180 is added.
				if (RequestedAmount - totalUnitsAvailable > 0) {
                    int playerCurrentGold = GameManager.Instance.GetTotalGold();
                    int costOfNeededUnitCount = UnitManager.Instance.GetUnitPrice(UnitTypes.SCALLYWAG) * (RequestedAmount - totalUnitsAvailable);
                    if (playerCurrentGold < costOfNeededUnitCount)
                    {
                        GameManager.Instance.AddGold(costOfNeededUnitCount - playerCurrentGold, true);
                    }
                }
			    AdvanceStep();
                break;
			}
			
			case 2:
			{
				int totalUnitsAvailable = UnitManager.Instance.GetNumberOfUnitsReadyAndInQueue(UnitTypes.SCALLYWAG);
				// Queued units count here, so the step advances as soon as enough are ordered.
				if (totalUnitsAvailable >= RequestedAmount) {
					AdvanceStep();
				} else {
					if (CurrentDisplayedStep < CurrentTutorialStep) {
                        toHighlight.Clear();
			            toHighlight.element = eHLElement.BUILDING;
			            toHighlight.buildingType = eBuildingType.BASIC_BARRACKS;
			            TutorialsManager.Instance.HighlightElement(ref toHighlight,true);

						TutorialsManager.Instance.HighlightElement(ref toHighlight,true);
						
						CurrentDisplayedStep = CurrentTutorialStep;
					}
				}
				break;
			}
			
			case 3:
				// Step 3 backtracks if ready plus queued drops below RequestedAmount with no
				// requested units pending. It advances only once the units actually exist, not
				// just once they are queued.
				if (UnitManager.Instance.GetNumberOfUnitsReadyAndInQueue(UnitTypes.SCALLYWAG) < RequestedAmount && UnitManager.Instance.RequestedUnitCount <= 0) {
					BacktrackStep(); //something went wrong, revert to having not found the barracks
				} else if (UnitManager.Instance.GetUnitCountByType(UnitTypes.SCALLYWAG) >= RequestedAmount) {
					AdvanceStep();
				} else {
					if (CurrentDisplayedStep < CurrentTutorialStep) {
						CurrentDisplayedStep = CurrentTutorialStep;
					}
				}
				break;
			
			case 4:
				// Step 4 highlights both the battle menu and map buttons, then advances when map
				// view opens.
				if (TutorialsManager.Instance.InMapView()) {
					AdvanceStep();
				} else {
					if (CurrentDisplayedStep < CurrentTutorialStep) {
						toHighlight.Clear();
						toHighlight.element = eHLElement.BATTLE_MENU_BUTTON;
						TutorialsManager.Instance.HighlightElement(ref toHighlight,true);
						CurrentDisplayedStep = CurrentTutorialStep;
						
						toHighlight.Clear();
						toHighlight.element = eHLElement.MAP_BUTTON;
						TutorialsManager.Instance.HighlightElement(ref toHighlight,true);
						CurrentDisplayedStep = CurrentTutorialStep;
					}
				}
				break;
			
			case 5:
				// The map menu only counts if the window's third parent's name contains
				// "uiMapInfo". Leaving map view restores the 0.75 progress and backtracks with an
				// argument of 2.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.MAP_MENU && GUIManager.Instance.GetCurrentInGameWindow().transform.parent.parent.parent.name.Contains("uiMapInfo")) {
					AdvanceStep();
                } else if (!TutorialsManager.Instance.InMapView()) {
					//abort they hit the back button
                    TutorialsManager.Instance.SetProgress(TutorialsManager.Tutorial.MissionLimit, 0.75f);
					BacktrackStep(2); //may be in the process of closing the second rebake, but no issue
				} else {
					if (CurrentDisplayedStep < CurrentTutorialStep) {
						toHighlight.Clear();
						toHighlight.element = eHLElement.SECOND_EVIL_PIRATE_CAMP;
						TutorialsManager.Instance.HighlightElement(ref toHighlight,true);
						CurrentDisplayedStep = CurrentTutorialStep;
					}
				}
				break;
			
			case 6:
				if (TutorialsManager.Instance.InEvilPirateCamp()) {
					AdvanceStep();
				} else {
					// Step 6 backtracks if the map menu closes without the player entering the
					// camp.
					if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.MAP_MENU) {
						BacktrackStep();
					} else {
						if (CurrentDisplayedStep < CurrentTutorialStep) {
							toHighlight.Clear();
							toHighlight.element = eHLElement.MAP_MENU_ATTACK_BUTTON;
							TutorialsManager.Instance.HighlightElement(ref toHighlight,true);
							CurrentDisplayedStep = CurrentTutorialStep;
						}
					}
				}
				break;
			
			case 7:
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				
				// Step 7 backtracks if the player leaves the camp before dismissing the guide.
				if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement)) {
					AdvanceStep();
                } else if (!TutorialsManager.Instance.InEvilPirateCamp()) {
					BacktrackStep();
				} else {
					if (CurrentDisplayedStep < CurrentTutorialStep) {
                        TutorialsManager.Instance.ShowTutorialGuide("Welcome to your vast Islands; we threw together a small camp for you. I'll scare the wits out of all that come here...", false, "Maintenance fees! What??");
						CurrentDisplayedStep = CurrentTutorialStep;
					}
				}
				break;
			
			case 8:
				//if they backtrack then had no units on advance they would be stuck here
				if (SquadManager.Instance.GetSquadCount() > 0) {
					AdvanceStep();
				} else if (!TutorialsManager.Instance.InEvilPirateCamp()) {
					BacktrackStep();
				} else {
					if (CurrentDisplayedStep < CurrentTutorialStep) {
						//highlight the building
						toHighlight.Clear();
						toHighlight.element = eHLElement.BUILDING;
						toHighlight.buildingType = eBuildingType.ARCHER_TOWER;
						TutorialsManager.Instance.HighlightElement(ref toHighlight,true);
						
						// The first display stamps the time. After that the guide hint repeats
						// every 8 seconds until a squad exists; for example, stamped at 100, the
						// hint shows at 108, 116, and so on.
						MessageDelayPause = Time.time;
						CurrentDisplayedStep = CurrentTutorialStep;
					} else if (MessageDelayPause + 8.0f <= Time.time) {
                        TutorialsManager.Instance.ShowTutorialGuide("Just drag and drop or tap a troop to deploy it! Charge!", false, "Ok WTF dude! I already know how to do this?!");
						MessageDelayPause = Time.time;
					}
				}
				break;
			
			case 9:
				if (!TutorialsManager.Instance.InEvilPirateCamp()) {
					// Leaving the camp at step 9 adds 1000 to tutorialEventStep before
					// backtracking. IsComplete clears it once C1 is conquered.
					TutorialsManager.Instance.tutorialEventStep += 1000; //set our event
					BacktrackStep();
				} else {
					if (CurrentDisplayedStep < CurrentTutorialStep) {
                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
				}
				break;
		}
	}

	public override void OnComplete() {
		base.OnComplete();
		// Unlocks the unit and leader HUD elements and marks MissionLimit progress as full.
		HUDElement.Unlock(eHUDElement.LEADER_INFO);
		HUDElement.Unlock(eHUDElement.UNIT_LEADER);
		HUDElement.Unlock(eHUDElement.UNIT_SCOUNDRELL);
		HUDElement.Unlock(eHUDElement.UNIT_CLUBBER);
		HUDElement.Unlock(eHUDElement.UNIT_SEADOG);
		HUDElement.Unlock(eHUDElement.UNIT_ZEPPELIN);
		HUDElement.Unlock(eHUDElement.UNIT_CANNON);
		TutorialsManager.Instance.SetProgress(TutorialsManager.Tutorial.MissionLimit, 1.0f);
	}
}
