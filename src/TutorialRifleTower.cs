/*
 * Runs a battle tutorial in the evil pirate camp level "C1". On first run it gives the player ten
 * Scallywags, then shows a guide message. Next it asks for a squad plan of RequestedAmount units,
 * keeping spawning disabled until the plan is full. Finally it waits for a squad to exist while
 * highlighting the archer tower. Run follows the same once-per-step display pattern, using
 * CurrentDisplayedStep and CurrentTutorialStep. The tutorial ends when both counters reach 4
 * inside the camp, or when C1 has been attempted and the player is outside the camp.
 */
using UnityEngine;

public class TutorialRifleTower : TutorialBase {

	/// <summary>
	/// Spawner taken from TouchManager. Steps 2 and 3 fetch it again if it is still null.
	/// </summary>
	private Spawner MySpawner;
	/// <summary>
	/// The plan size required in steps 2 and 3 and passed to the highlight.
	/// </summary>
	private int RequestedAmount = 10;

	public override int GetPriority() {
		return 9000;
	}

	public override TutorialsManager.Tutorial GetTutorialType() {
		return TutorialsManager.Tutorial.RifleTower;
	}

	public override bool IsReadyToStart() {
		if (TutorialsManager.Instance == null || GUIManager.Instance == null || UnitManager.Instance == null)
			return false;

		// The tutorial waits until no main tutorials remain.
		if (TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
			return false;
		
		if (!TutorialsManager.Instance.InEvilPirateCamp())
			return false;
		
		if (TutorialsManager.Instance.currentPvELevelID != "C1")
			return false;
		
		if (UnitManager.Instance.GetUnitCount() <= 0)
			return false; //player needs units to fight
		
		//only do this tutorial if the first rune encounter has not been done yet
		if (!GameManager.Instance.IsColonyAttempted("C1")) {
			return true;
			
		} 
		
		return false;
	}

	public override bool IsComplete() {
		if (TutorialsManager.Instance == null || GameManager.Instance == null)
			return false;
		
		//aborted or already played
		if (GameManager.Instance.IsColonyAttempted("C1") && !TutorialsManager.Instance.InEvilPirateCamp()) {
			return true;
		}
		
		//finished
		if (TutorialsManager.Instance.InEvilPirateCamp() && CurrentDisplayedStep >= 4 && CurrentTutorialStep >= 4) {
			return true;
		}
		
		return false;
	}

	public override void PrepareFirstRun() {
		StartDelay = 0.0f;
		StartTime = Time.time;
		ShouldAbort = false;
		CurrentTutorialStep = 0;

		MySpawner = TouchManager.Instance.GetComponent<Spawner>();
		
		if (RaidManager.Instance != null) {
			RaidManager.Instance.SetLockUnitDeployment();
		}
		
		//add in some units for the user
		UnitManager.Instance.CheatUnit(UnitTypes.SCALLYWAG,10,true);

		if (BattleControl.Instance) {
			BattleControl.Instance.RefreshUnits();
		}
	}

	public override void CheckForAbort() {
		// Both checks run on every call, so leaving the camp and a failed raid can each call Abort
		// in the same pass.
		if (!TutorialsManager.Instance.InEvilPirateCamp()) {
			Abort();
			GUIManager.Instance.HideReminderMessage();
        }


		//if he failed the raid we should just abort
		if (RaidManager.Instance.IsLocalUserFailure()) {
			Abort();
			GUIManager.Instance.HideReminderMessage();
        }
	}

	public override void Run() {
		CheckForAbort();
		
		switch (CurrentTutorialStep) {
			case 0:
				AdvanceStep(); //just go to the next step
				break;

			case 1:
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				
				if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement)) {
					AdvanceStep(); //manually
				} else {
					if (CurrentDisplayedStep < CurrentTutorialStep) {
						TutorialsManager.Instance.ShowTutorialScallywag("Meet your Scallywag! Scallywags are agile attackers, and they make excellent Archer Towers. They'll resist long range attacks from enemy ships.",false, "I'll make you sorry, you stupid CAPTAIN!");
						CurrentDisplayedStep = CurrentTutorialStep;
					}
				}
				break;
			
			case 2:
				// Step 2 advances once the squad plan holds at least RequestedAmount units.
				// Spawning, which was disabled while prompting, is enabled again here.
				if (TutorialsManager.Instance.InEvilPirateCamp() && SquadBuilder.UnitCountInPlans() >= RequestedAmount) {
					GUIManager.Instance.HideReminderMessage();
					
					if (MySpawner == null) {
						MySpawner = TouchManager.Instance.GetComponent<Spawner>();	
					}
					
					if (MySpawner) {
						MySpawner.DisableSpawn(false);
					}

					AdvanceStep();
				} else {
					if (CurrentDisplayedStep < CurrentTutorialStep) {
						string txt = Language.Get("S_MAKE_SQUAD", "tutorial");
						GUIManager.Instance.ShowReminderMessage(ref txt);
						
						toHighlight.Clear();
						toHighlight.element = eHLElement.SELECT_UNIT_TO_SQUAD;
						toHighlight.unitType = UnitTypes.SCALLYWAG;
						toHighlight.requiredAmount = RequestedAmount;
						TutorialsManager.Instance.HighlightElement(ref toHighlight,true);
						
						if (MySpawner == null) {
							MySpawner = TouchManager.Instance.GetComponent<Spawner>();	
						}
						if (MySpawner) {
							MySpawner.DisableSpawn(true);
						}
						
						CurrentDisplayedStep = CurrentTutorialStep;
					}
				}
				break;
			
			case 3:
				// Step 3 advances once any squad exists. With no squad and a plan that has dropped
				// below RequestedAmount, it backtracks so the planning prompt appears again.
				if (SquadManager.Instance.GetSquadCount() > 0) {
					GUIManager.Instance.HideReminderMessage();
					AdvanceStep();
				} else if (SquadManager.Instance.GetSquadCount() <= 0 && SquadBuilder.UnitCountInPlans() < RequestedAmount) {
					GUIManager.Instance.HideReminderMessage();
					BacktrackStep(); //something went wrong, he lost his amount in the squad before deploying them (or deleted deployment without replacement!)
				} else {
					if (CurrentDisplayedStep < CurrentTutorialStep) {
						//highlight the building
						toHighlight.Clear();
						toHighlight.element = eHLElement.BUILDING;
						toHighlight.buildingType = eBuildingType.ARCHER_TOWER;
						TutorialsManager.Instance.HighlightElement(ref toHighlight,true);
						
						string txt = Language.Get("S_SQUAD_SELECT", "tutorial");
						GUIManager.Instance.ShowReminderMessage(ref txt);
						
						CurrentDisplayedStep = CurrentTutorialStep;
					}
				}
				break;

			case 4:
				// Step 4 is terminal. It clears the reminder and syncs the counter so IsComplete
				// can pass.
				if (CurrentDisplayedStep < CurrentTutorialStep) {
					GUIManager.Instance.HideReminderMessage();
					CurrentDisplayedStep = CurrentTutorialStep;
				}
				break;
		}
	}

	public override void OnComplete() {
		base.OnComplete();
	}
}
