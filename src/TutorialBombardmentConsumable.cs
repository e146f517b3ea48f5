/*
 * Runs the bombardment consumable tutorial in the "tut" Evil Pirate Camp once every main tutorial
 * is done, the player has units and that camp's consumable is unused. PrepareFirstRun unlocks one
 * ship-support consumable and hides the battle panel. Run then walks steps 0 to 8: a poster
 * appears and three guide dialogs must be dismissed. The poster moves to the ship-support item,
 * which gets three charges, and the next boss wave starts. The poster, item and particle fields
 * carry state between Run passes, and completion is reported once step 8 is displayed or the
 * consumable is marked used.
 */
using UnityEngine;

public class TutorialBombardmentConsumable : TutorialBase
{
	ConsumableTutorial _consumablePoster;
	Transform sphere;
	PlaceableItem item;
	private GameObject shipSupportPlaceItemParticle;
	private GameObject bottlePlaceItemParticle;
	private GameObject hitParticleToDelete;
	
	public TutorialBombardmentConsumable()
		: base()
	{
	}

	public override int GetPriority()
	{
		return 9000;
	}
	
	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.BombardmentConsumable;
	}
	
	public override bool IsReadyToStart()
	{
		if(TutorialsManager.Instance == null || GUIManager.Instance == null || UnitManager.Instance == null)
		{
			//need our manager to exist
			return false;
		}

		if(TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
		{
			//wait until all main tutorials complete
			return false;
		}
				
		if(!TutorialsManager.Instance.InEvilPirateCamp())
		{
			return false;
		}
		
		if(TutorialsManager.Instance.currentPvELevelID != "tut")
		{
			//only allow the "tut" EPC
			return false;
		}

		// Requires at least one unit.
		if(UnitManager.Instance.GetUnitCount() <= 0)
		{
			return false;
		}

		if(!GameManager.Instance.isConsumableUsed("tut"))
		{
			return true;
		}

		return false;
	}
	
	public override bool IsComplete()
	{
		if(TutorialsManager.Instance == null || GameManager.Instance == null)
		{
			return false;
		}
		
		//check to see if the player has entered the EPC before with consumables
		if(GameManager.Instance.isConsumableUsed("tut"))
		{
			return true;
		}		
		else if(TutorialsManager.Instance.InEvilPirateCamp())
		{
			// Both counters reach 8 only after case 8 has run once, since advancing from 7 leaves
			// the displayed step at 7.
			if(CurrentDisplayedStep >= 8 && CurrentTutorialStep >= 8)
			{
				return true;
			}
		}
		
		return false;
	}

	public override void PrepareFirstRun()
	{
		StartDelay = 0f;
		StartTime = Time.time;
		ShouldAbort = false;
		// Zero also resets the displayed step, so step 0 acts on the first pass.
		CurrentTutorialStep = 0;
		
		UnitManager.Instance.UnlockConsumable(PowerupType.ShipSupport, 1);
		if(BattleControl.Instance)
		{
			BattleControl.Instance.AddTutorialButtons(TutorialsManager.Tutorial.BombardmentConsumable);
			// The panel stays hidden until step 5 shows it again beside the item.
			BattleControl.Instance.ShowPanel(false);
		}
		
		if(RaidManager.Instance != null)
		{
			RaidManager.Instance.OnLoadTutorialLevel02();
		}
	}
	
	public override void CheckForAbort()
	{
	}
	
	public override void Run()
	{
		CheckForAbort();		
		// StartDelay is zero in PrepareFirstRun, so this gate passes from the first pass after it.
		if(Time.time < AllowRunFromTime)
		{
			return;
		}
		
		switch(CurrentTutorialStep)
		{
		case 0: //INTRO
			if(RaidManager.Instance)
			{
				RaidManager.Instance.OnLoadedTutorialLevel02();
			}
			AdvanceStep();
			break;

		case 1: //show text popup
			//end the step if the consumable has appeared
			if(_consumablePoster != null && _consumablePoster.appearComplete)
			{
				AdvanceStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				Object load = Resources.Load("Tut_ConsumablePopup");
				if(load)
				{
					GameObject go = Object.Instantiate(load) as GameObject;
					if(go)
					{
						_consumablePoster = go.GetComponent<ConsumableTutorial>();
						if(_consumablePoster)
						{
							_consumablePoster.transform.position = Vector3.zero;
							_consumablePoster.transform.localScale = Vector3.one;
							_consumablePoster.StartAppear();
						}
					}
				}
				// Marked as displayed even when the resource or component is missing, so the load
				// is not repeated.
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
			
		case 2: //click the "Okay" button on the Tikitoki guide text
			toCheckAdvancement.Clear();
			toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
			
			if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
			{
				// A click while the guide is not yet ready to advance dismisses it explicitly
				// before moving on.
				if(!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY))
				{
					TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY);
				}
				AdvanceStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				TutorialsManager.Instance.ShowTutorialGuide("TutorialText_15", true, "TutorialText_16");
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		
		case 3: //click the 'ok' button on the second set of Tikitoki text
			toCheckAdvancement.Clear();
			toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
			
			if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
			{
				if(!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY))
				{
					TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY);
				}
				// Jumps to step 5 (step 4 has no case); the setter leaves the displayed step at 4,
				// so step 5's setup runs once.
				AdvanceStep(2);
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				TutorialsManager.Instance.ShowTutorialGuide("TutorialText_17", false, "TutorialText_18");
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;

		case 5: //wait for the pirate to see the item
			// The poster's movement toward the item starts in this step's setup below.
			if(_consumablePoster.moveComplete)
			{
				AdvanceStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				toHighlight.Clear();
				if(BattleControl.Instance)
				{
					BattleControl.Instance.ShowPanel(true);
				}
				item = PlaceableItem.GetItemByType(PowerupType.ShipSupport);
				if(item)
				{
					sphere = item.transform;
					_consumablePoster.StartMovement(sphere);
				}
				
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
			
		case 6: //move the pirate to the item
			// The first pass plays the effects, removes the poster and grants three charges; later
			// passes only wait.
			if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				Object loadPlaceHit = Resources.Load("TutorialPlaceHitEffect");
				if(loadPlaceHit)
				{
					hitParticleToDelete = Object.Instantiate(loadPlaceHit, Vector3.zero, Quaternion.identity) as GameObject;
					if(hitParticleToDelete)
					{
						hitParticleToDelete.transform.localScale = Vector3.one;
						hitParticleToDelete.transform.localPosition = _consumablePoster.transform.position;
						Object.Destroy(hitParticleToDelete, 2.0f);
					}
				}				
				if(_consumablePoster)
				{
					Object.Destroy(_consumablePoster.gameObject);
				}
				if(sphere)
				{
					Object load = Resources.Load("TutorialPlaceItemEffects");
					if(load)
					{
						shipSupportPlaceItemParticle = Object.Instantiate(load, Vector3.zero, Quaternion.identity) as GameObject;
						if(shipSupportPlaceItemParticle)
						{
							shipSupportPlaceItemParticle.transform.parent = sphere;
							shipSupportPlaceItemParticle.transform.localScale = Vector3.one;
							shipSupportPlaceItemParticle.transform.localPosition = Vector3.zero;
							Object.Destroy(shipSupportPlaceItemParticle, 2.0f);
						}
					}
				}
				
				UnitManager.Instance.AddConsumable(PowerupType.ShipSupport, 3);
				if(item)
				{
					item.SetAmount(3);
					item.SetEnabled(true, true);
				}
				
				AudioManager.sharedInstance.playSfx("place_uni_1");

				CurrentDisplayedStep = CurrentTutorialStep;
			}
			else if(hitParticleToDelete == null && shipSupportPlaceItemParticle == null) //wait for the move to end before advancing
			{
				AdvanceStep();
			}
			break;

		case 7: //click ok
			toCheckAdvancement.Clear();
			toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
			
			if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
			{
				if(!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY))
				{
					TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY);
				}
				AdvanceStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				TutorialsManager.Instance.ShowTutorialGuide("TutorialText_23", false, "TutorialText_18");
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;

		case 8:
			// Called on every Run pass at this step. Setting the displayed step to 8 is what lets
			// IsComplete report true.
			if(RaidManager.Instance)
			{
				RaidManager.Instance.OnNextBossWaveStart();
			}
			CurrentDisplayedStep = CurrentTutorialStep;
			break;
		}
		
	}
	
	public override void OnComplete()
	{
		base.OnComplete();
	}
}
