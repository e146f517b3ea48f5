/*
 * Guides a player in their stronghold to open the Lighthouse's radial menu and upgrade it to level
 * 2. Each call to Run handles the step in CurrentTutorialStep: it advances, backtracks, or shows
 * that step's guide, reminder or highlight. Before showing anything it checks that
 * CurrentDisplayedStep is behind CurrentTutorialStep, then sets the two equal, so each prompt is
 * shown once per step. IsReadyToStart decides when the tutorial may begin and can skip straight to
 * the last step. IsComplete needs the upgrade and both counters at 6 or more.
 */
using UnityEngine;

public class TutorialRepairingLighthouse : TutorialBase {

	public override int GetPriority() {
		return 9000;
	}

	public override TutorialsManager.Tutorial GetTutorialType() {
		return TutorialsManager.Tutorial.RepairingLighthouse;
	}

	public override bool IsReadyToStart() {
		// Neither manager exists yet, so the tutorial cannot start or be checked.
		if (TutorialsManager.Instance == null || GUIManager.Instance == null)
			return false;
		
		// The tutorial only starts while no in-game panel is open.
		if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE) {
			return false;
		}
		
		if (!TutorialsManager.Instance.InPlayerStronghold() || !TutorialsManager.Instance.ReadyToStartBuildingBase()) {
			return false;
		}
		
		//make sure player has the lighthouse, if the lighthouse is lvl 2 we can assume this tut has already been done before
		if (TutorialsManager.Instance.IsBuildingUpgraded(eBuildingType.LIGHTHOUSE,2)) {
			// Both counters set to 6 already meet IsComplete's step condition, so a player who has
			// upgraded the lighthouse skips every prompt.
			CurrentTutorialStep = 6;
			CurrentDisplayedStep = 6;
			return true;
		}
		
		// Apart from the skip above, starting needs either the RifleTower or the Missions tutorial
		// to be complete.
		if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.RifleTower)) {
			return true;
		}
		
		if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.Missions)) {
			return true;
		}
		
		return false;
	}

	public override bool IsComplete() {
		//this tutorial is complete if the player upgraded the building
		if (TutorialsManager.Instance == null)
			return false;
		
		// Step 6 in Run only syncs CurrentDisplayedStep, so reaching it plus having the level-2
		// upgrade is what ends the tutorial.
		if (TutorialsManager.Instance.InPlayerStronghold() && TutorialsManager.Instance.IsBuildingUpgraded(eBuildingType.LIGHTHOUSE,2) && CurrentTutorialStep >= 6 && CurrentDisplayedStep >= 6) {
			return true;
		}
		
		return false;
	}

	public override void PrepareFirstRun() {
		StartDelay = 0.0f; //it is really picky about timing
		StartTime = Time.time;
		ShouldAbort = false;
		// Only the step counter is reset here. CurrentDisplayedStep keeps its value.
		CurrentTutorialStep = 0;
	}

	public override void CheckForAbort() {
		// Leaving the stronghold sets ShouldAbort directly and clears any reminder text left on
		// screen.
		if (!TutorialsManager.Instance.InPlayerStronghold()) {
			ShouldAbort = true;
			GUIManager.Instance.HideReminderMessage();
		}
	}

	public override void Run() {
		CheckForAbort();
		
		//make sure we are in 'runtime'
		if (Time.time < AllowRunFromTime)
			return;
		
		// Steps run in order: 0 setup, 1 and 2 guide messages, 3 wait for panels to close, 4 open
		// the lighthouse menu, 5 upgrade, 6 finished.
		switch (CurrentTutorialStep) {
			case 0:
				TutorialsManager.Instance.handleBuildingsDictionary(eBuildingType.LIGHTHOUSE,2);
				
				//focus on light house
				if (RtsCamera.instance) {
					Building lighthouse = Building.GetBuilding(eBuildingType.LIGHTHOUSE);
					if (lighthouse) {
						RtsCamera.instance.JumpTo(lighthouse.transform.position, false);
					}						
				}
				
				// Locks the listed HUD elements and then hides all of them, so only the tutorial's
				// own prompts stay usable.
				HUDElement.Lock(eHUDElement.BLACK_MARKET);
				HUDElement.Lock(eHUDElement.CONSTRUCTION);
				HUDElement.Lock(eHUDElement.TOPLIST);
				HUDElement.Lock(eHUDElement.MAP);
				HUDElement.Lock(eHUDElement.BATTLE_LOG);
				HUDElement.Lock(eHUDElement.BATTLE_MENU);
				HUDElement.Lock(eHUDElement.SETTINGS);
				HUDElement.Lock(eHUDElement.CHAT);
				HUDElement.Lock(eHUDElement.PEARL_SHOP);
				HUDElement.Lock(eHUDElement.GOLD);
				HUDElement.Lock(eHUDElement.RUM);
				HUDElement.Lock(eHUDElement.SKULLS);
				HUDElement.Lock(eHUDElement.CARPENTERS);
				HUDElement.Lock(eHUDElement.CONSTRUCTION);
				HUDElement.Lock(eHUDElement.SHOW_ME_HOW);
				HUDElement.Lock(eHUDElement.DEFENSIVE_POINTS);
				HUDElement.Lock(eHUDElement.IMMUNITY);
				HUDElement.Lock(eHUDElement.LEADER_XP);
				HUDElement.Lock(eHUDElement.NOTORIETY);
				HUDElement.Lock(eHUDElement.POPULATION);
				HUDElement.Lock(eHUDElement.XP);
				HUDElement.Lock(eHUDElement.PLAYER_NAME);
				HUDElement.Lock(eHUDElement.SOCIAL_HUB);
				
				HUDElement.HideElement(eHUDElement.ALL);
				
				// Step 0 finishes in a single call.
				AdvanceStep(); //done
				break;
				
				
			case 1:
				toCheckAdvancement.Clear();
				// Steps 1 and 2 each wait for the guide's dismiss button. The message is shown
				// only on the first call of the step.
				toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				
				if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement)) {
					AdvanceStep(); //manually
				} else {
					if (CurrentDisplayedStep < CurrentTutorialStep) {
						TutorialsManager.Instance.ShowTutorialGuide("This is the heart of your Stronghold; the Lighthouse",true, string.Empty);
						CurrentDisplayedStep = CurrentTutorialStep;
					}
				}
				break;
				
			case 2:
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				
				if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement)) {
					AdvanceStep(); //manually
				} else {
					if (CurrentDisplayedStep < CurrentTutorialStep) {
						TutorialsManager.Instance.ShowTutorialGuide("Here you can take a look at your illustrious Lighthouse...",false, string.Empty);
						CurrentDisplayedStep = CurrentTutorialStep;
					}
				}
				break;
				
			case 3:
				// Step 3 advances on the first call where no in-game panel is open. Until then it
				// only syncs the displayed counter, because it has nothing of its own to show.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.NONE) {
					AdvanceStep(); //step after this we are awaiting the upgrade menu
                } else {
                    if (CurrentDisplayedStep < CurrentTutorialStep) {
                        CurrentDisplayedStep = CurrentTutorialStep;
                    }
				}
				break;
			
			case 4:
			{
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.UPGRADE_BUILDING_BUTTON;
				
				// The radial menu is found by this fixed scene path. If the path does not resolve,
				// rm stays null and the wrong-building check below is skipped.
				GameObject go = GameObject.Find("guiPanelBuildings(Clone)/Center/Scaler/InfoPanelLocationPoint/guiPanelRadialMenu/Slices");
				RadialMenu rm = null;
				
				if (go != null) {
					rm = go.GetComponent<RadialMenu>();
				}
				
				// An open radial menu whose building name lacks "LIGHTHOUSE" means the player
				// opened another building's menu, so the tutorial backtracks.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU && rm != null && !rm.Building.name.Contains("LIGHTHOUSE")) {
					GUIManager.Instance.HideReminderMessage();
                    
                    BacktrackStep(); //start this tutorial off again, we upgraded the wrong menu
                } else if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU) {
					GUIManager.Instance.HideReminderMessage();
					
					AdvanceStep();
				} else {
					// The reminder and lighthouse highlight appear only when no panel is open.
					// While some other panel is open, this branch waits without marking the step
					// as shown.
					if (CurrentDisplayedStep < CurrentTutorialStep) {
						if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.NONE)
						{
							string txt = Language.Get("S_LIGHTHOUSE", "tutorial");
							GUIManager.Instance.ShowReminderMessage(ref txt);
							
							toHighlight.Clear();
							toHighlight.element = eHLElement.BUILDING;
							toHighlight.buildingType = eBuildingType.LIGHTHOUSE;
							TutorialsManager.Instance.HighlightElement(ref toHighlight,true);
							CurrentDisplayedStep = CurrentTutorialStep;
						}

                    } else if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE){
                        // The prompt was shown but another panel has since opened. Setting the
                        // displayed counter one below the step re-arms the prompt: for example, at
                        // step 4 it drops to 3, and the next call with no panel open shows the
                        // reminder again.
                        GUIManager.Instance.HideReminderMessage();
                        CurrentDisplayedStep = CurrentTutorialStep - 1;
                    }
				}
				break;
			}
			
			case 5:
				// Step 5 advances once the lighthouse is level 2. If the menu is closed and no
				// upgrade is in progress, it backtracks. Otherwise it highlights the upgrade
				// button once.
				if (TutorialsManager.Instance.IsBuildingUpgraded(eBuildingType.LIGHTHOUSE,2)) {
					AdvanceStep();
				} else {
					if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.NONE && !TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.LIGHTHOUSE)) {
						BacktrackStep(); //player did not upgrade the light house let's try this again
					} else {
						if (CurrentDisplayedStep < CurrentTutorialStep) {
							toHighlight.Clear();
							toHighlight.element = eHLElement.UPGRADE_BUILDING_BUTTON;
							TutorialsManager.Instance.HighlightElement(ref toHighlight,true);
							CurrentDisplayedStep = CurrentTutorialStep;
						}
					}
				}
				break;
			
			case 6:
				// Step 6 is terminal. Syncing the counter lets IsComplete's check on both counters
				// pass.
				if (CurrentDisplayedStep < CurrentTutorialStep) {
				    CurrentDisplayedStep = CurrentTutorialStep;
				}
				break;
		}
	}
	
	public override void OnComplete() {
		base.OnComplete();
	}
}
