/*
 * Runs a tutorial in camp "C2" that grants one grenade consumable and has a guide character
 * appear, speak twice and walk to the grenade's item. A burst of effects then refills the grenade
 * to 3, and a closing message follows. Step 0 unlocks deployment, which PrepareFirstRun had
 * locked. Step 1 spawns the guide prefab and waits for its appear animation. Steps 2, 3 and 7 wait
 * for guide dismissal, step 5 moves the guide, step 6 plays effects and refills, and step 8 resets
 * deployment. The tutorial is complete when C2 is conquered, or when both counters reach 8 inside
 * the camp.
 */
using UnityEngine;

public class TutorialSea4Consumable : TutorialBase {

	/// <summary>
	/// The guide character's component. It is set in step 1, and step 5 relies on it.
	/// </summary>
	private ConsumableTutorial CreepyGuy;
	private Transform myTutorialGrenadePosition;
	/// <summary>
	/// The grenade's placeable item and its transform, found in step 5 and used in step 6 for the
	/// effect and the refill.
	/// </summary>
	private PlaceableItem myTutorialGrenade;
    /// <summary>
    /// The two timed effect objects from step 6. Step 6 advances only after both are gone.
    /// </summary>
    private GameObject guideCreepyGuy;
    private GameObject effectObject;
    private GameObject guideCreepyGuyParticle;

	public override int GetPriority() {
		return 9000;
	}

	public override TutorialsManager.Tutorial GetTutorialType() {
		return TutorialsManager.Tutorial.Sea4Consumable;
	}

	public override bool IsReadyToStart() {
		if (TutorialsManager.Instance == null || GUIManager.Instance == null || UnitManager.Instance == null)
			return false;
		
		if (TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
			return false;
		
		if (!TutorialsManager.Instance.InEvilPirateCamp())
			return false;
		
		if (TutorialsManager.Instance.currentPvELevelID != "C2")
			return false;
		
		if (UnitManager.Instance.GetUnitCount() <= 0)
			return false; //player needs units to fight
		
		//only do this tutorial if the camp has not been done yet
		if (!GameManager.Instance.IsColonyConquered("C2")) {
			return true;
		} 
		return false;
	}

	public override bool IsComplete() {
		if (TutorialsManager.Instance == null || GameManager.Instance == null)
			return false;
		
		//aborted or already played
		if (GameManager.Instance.IsColonyConquered("C2")) {
			return true;
		}
		
		//finished
		if (TutorialsManager.Instance.InEvilPirateCamp() && CurrentDisplayedStep >= 8 && CurrentTutorialStep >= 8) {
			return true;
		}
		
		return false;
	}

	public override void PrepareFirstRun() {
		StartDelay = 0.0f;
		StartTime = Time.time;
		ShouldAbort = false;
		CurrentTutorialStep = 0;
		
		//give the user a consumable
		UnitManager.Instance.UnlockConsumable(PowerupType.GrenadeBomb,1);
		
		if (BattleControl.Instance) {
			// Adds this tutorial's buttons and hides the battle panel. Step 5 shows the panel
			// again.
			BattleControl.Instance.AddTutorialButtons(TutorialsManager.Tutorial.Sea4Consumable);
			BattleControl.Instance.ShowPanel(false);
		}
		
		if (RaidManager.Instance != null) {
			// Unit deployment stays locked until step 0 runs.
			RaidManager.Instance.SetLockUnitDeployment();
		}
	}

	public override void CheckForAbort() {
	}
    
	public override void Run() {
		CheckForAbort();
		
		//make sure we are in 'runtime'
		if (Time.time < AllowRunFromTime)
			return;
		
		switch (CurrentTutorialStep) {
		case 0:
			if (RaidManager.Instance) {
				RaidManager.Instance.SetUnlockUnitDeployment();
			}
            AdvanceStep();
            break;

        case 1:
			// The prefab is loaded on the first call of step 1 only, because the displayed counter
			// is synced even if loading fails. The step advances only after the spawned
			// ConsumableTutorial reports appearComplete.
			if (CreepyGuy != null && CreepyGuy.appearComplete) {
				AdvanceStep();
			} else {
				if (CurrentDisplayedStep < CurrentTutorialStep) {
					Object obj = Resources.Load("Prefabs/Tutorial/CreepyGuyCheat");
					if (obj) {
						GameObject dupe = Object.Instantiate(obj) as GameObject;
						
						if (dupe) {
							CreepyGuy = dupe.GetComponent<ConsumableTutorial>();	
							if (CreepyGuy) {
								CreepyGuy.transform.position = Vector3.zero;
								CreepyGuy.transform.localScale = Vector3.one;
								CreepyGuy.StartAppear();
							}
						}
					}
					CurrentDisplayedStep = CurrentTutorialStep;
				}
			}
			break;
		case 2:
			//just give a little welcoming message
			toCheckAdvancement.Clear();
			toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

			if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement)) {
				// On dismissal, a guide that is not ready for advancement is dismissed explicitly
				// before moving on.
				if (!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY)) {
					TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY, false);
				}
				AdvanceStep();
			} else {
				if (CurrentDisplayedStep < CurrentTutorialStep) {
					TutorialsManager.Instance.ShowTutorialGuide("Welcome Back Captain! I just heard a rune trigger... we should see what we find up ahead!",true, "Don't call me Captain!");
					CurrentDisplayedStep = CurrentTutorialStep;
				}
			}
			break;

		case 3:
			toCheckAdvancement.Clear();
			toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

			if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement)) {
				if (!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY)) {
					TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY, false);
				}
				// This advances by 2 rather than 1. There is no case for step 4.
				AdvanceStep(2);
			} else {
				if (CurrentDisplayedStep < CurrentTutorialStep) {
					TutorialsManager.Instance.ShowTutorialGuide("I Found hidden spawner! Shh these are a mystery, anything can spawn, drag a troop to the highlighted spawner to drop a unit.",false, "Let me help you....");
					CurrentDisplayedStep = CurrentTutorialStep;
				}
			}
			break;
		case 5:
			// Step 5 waits for the guide's moveComplete. On its first call it shows the battle
			// panel and starts the guide moving toward the grenade item, but only if that item is
			// found.
			if (CreepyGuy.moveComplete) {
				AdvanceStep();
			} else {
				if (CurrentDisplayedStep < CurrentTutorialStep) {
					toHighlight.Clear();
				    if (BattleControl.Instance) {
				        BattleControl.Instance.ShowPanel(true);
				    }
				    myTutorialGrenade = PlaceableItem.GetItemByType(PowerupType.GrenadeBomb);
				    if (myTutorialGrenade) {
				        myTutorialGrenadePosition = myTutorialGrenade.transform;
				        CreepyGuy.StartMovement(myTutorialGrenadePosition);
				    }

				    CurrentDisplayedStep = CurrentTutorialStep;
				}
			}
			break;
		case 6:
		    if (CurrentDisplayedStep < CurrentTutorialStep)
		    {
		        Object effect = Resources.Load("Prefabs/Tutorial/HealthRefillEffect");
		        if (effect)
		        {
                    // The refill effect spawns at the guide's position and is destroyed after 2
                    // seconds. The guide object itself is destroyed at once.
                    guideCreepyGuy = Object.Instantiate(effect, Vector3.zero, Quaternion.identity) as GameObject;
                    if(guideCreepyGuy)
                    {
                        guideCreepyGuy.transform.localScale = Vector3.one;
                        guideCreepyGuy.transform.localPosition = CreepyGuy.transform.position;
                        Object.Destroy(guideCreepyGuy, 2.0f);
                    }
		        }

                if (CreepyGuy) {
                    Object.Destroy(CreepyGuy.gameObject);
                }

		        // A hit effect is parented to the grenade item and also destroyed after 2 seconds.
		        if(myTutorialGrenadePosition)
		        {
		            Object effect_1 = Resources.Load("Effects/AmmoHit");
		            if (effect_1)
		            {
		                effectObject = Object.Instantiate(effect_1, Vector3.zero, Quaternion.identity) as GameObject;
		                if (effectObject)
		                {
		                    effectObject.transform.parent = myTutorialGrenadePosition;
		                    effectObject.transform.localScale = Vector3.one;
		                    effectObject.transform.localPosition = Vector3.zero;
		                    Object.Destroy(effectObject, 2.0f);
		                }
		            }
		        }

                UnitManager.Instance.AddConsumable(PowerupType.GrenadeBomb, 3); // set the max and refill
                    
		        if (myTutorialGrenade) {
		            myTutorialGrenade.SetAmount(3);
		            myTutorialGrenade.SetEnabled(true, true);
		        }

                AudioManager.sharedInstance.playSfx("SFX_UI_Rune_Gift");
                CurrentDisplayedStep = CurrentTutorialStep;
            }
            else if (guideCreepyGuy == null && effectObject == null)
		    {
		        AdvanceStep();
		    }
			break;
		case 7:
		    toCheckAdvancement.Clear();
            toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;

            if (TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement)) {
			    if (!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY)) {
				    TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY, false);
			    }
			    AdvanceStep();
		    } else {
			    if (CurrentDisplayedStep < CurrentTutorialStep) {
				    TutorialsManager.Instance.ShowTutorialGuide("Use these to defend your camps, or attack an enemy camp.",false, "What are you talking about.");
				    CurrentDisplayedStep = CurrentTutorialStep;
			    }
		    }
		    break;

		case 8:
			// Step 8 resets deployment and syncs the counter on every call until completion is
			// detected.
			if (RaidManager.Instance) {
				RaidManager.Instance.ResetUnitDeployment();
			}
			CurrentDisplayedStep = CurrentTutorialStep;
			break;
		}
	}

	public override void OnComplete() {
		base.OnComplete();
	}
}
