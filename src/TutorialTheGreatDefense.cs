/*
 * Runs the stronghold tutorial in which a guide introduces an enemy, the player names the
 * stronghold and places an archer tower, and a squad of spawned enemies attacks a turret. Run is
 * polled repeatedly. Each case waits for a click, a building state or squad death, shows its
 * dialogue once by comparing CurrentDisplayedStep with CurrentTutorialStep, and then advances.
 * Step values jump from 5 to 9, and an archer tower built early forces the step to 9. The
 * subroutines place the tower, spawn the squad and start its attack, sharing turretGameObject and
 * m_DefenderSquad across steps 7 to 9, and OnComplete saves progress and unlocks the HUD.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialTheGreatDefense : TutorialBase
{
    private enum Step
    {
        START = 0,
        CREEPY_GUY_1,
        CREEPY_GUY_1_5,
        CREEPY_GUY_2,
        CREEPY_GUY_3,
        CREEPY_GUY_4,
        /// <summary>
        /// CREEPY_GUY_5 is set to 9, so values 6 to 8 have no case and make Run do nothing;
        /// CREEPY_GUY_4 calls AdvanceStep(4), the same gap of four from its own value of 5.
        /// </summary>
        CREEPY_GUY_5 = 9,
        CREEPY_GUY_6,
        CREEPY_GUY_7,
        CREEPY_GUY_8,
        CREEPY_GUY_9,
        CREEPY_GUY_10,
        STEP_COUNT
    }

    /// <summary>
    /// 15 equals Step.STEP_COUNT, so IsComplete needs the STEP_COUNT case to have been reached and
    /// marked displayed.
    /// </summary>
    private enum StepsToShowMessageFor
    {
        STEP_COUNT = 15
    }

    /// <summary>
    /// Unit type spawned for the attacking squad in Step2_Spawn_Reinforcements.
    /// </summary>
    private UnitTypes unitType = UnitTypes.EVIL_SCALLYWAG;
	/// <summary>
	/// Upper bound on squad size: a spawn pass that finds no prefab, object or SquadMemberAI is
	/// skipped, so the squad can end up smaller.
	/// </summary>
	public int SpawnAmount = 5;
	/// <summary>
	/// Found by name in step 7 and used again in steps 8 and 9; it stays null if no object named
	/// buildTurret exists.
	/// </summary>
	private GameObject turretGameObject;
	/// <summary>
	/// Equals Step.CREEPY_GUY_5, the tower-placing step that Run jumps to once an archer tower
	/// exists.
	/// </summary>
	private int DEFENDERS_ARE_READY_STEP = 9;
	
	/// <summary>
	/// Created in Step2_Spawn_Reinforcements; step 8 moves on when it is null or when IsDead
	/// reports true.
	/// </summary>
	protected Squad m_DefenderSquad;

	public override int GetPriority()
	{
		return 10000;
	}

	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.TheGreatDefense;
	}
	
	public override bool IsReadyToStart()
	{
		if((TutorialsManager.Instance == null) || (GUIManager.Instance == null) || (UnitManager.Instance == null))
		{
			return false;
		}
		
		if(!TutorialsManager.Instance.InPlayerStronghold())
		{
			return false;
		}

		if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
		{
			return false;
		}

		// Starts only after TheGreatEscape is complete.
		if(!TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.TheGreatEscape))
		{
			return false;
		}

		// When UpgradingDistillery is already complete, this tutorial is recorded as done instead
		// of starting, and false is returned.
		if(TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.UpgradingDistillery))
		{
			TutorialsManager.Instance.InsertNewTutorialAsDone(this.GetTutorialType());
			return false;
		}
		
		// While a black screen is present, each poll asks it to tween out and returns false; the
		// tutorial can start only on a poll where GetBlackScreen yields nothing.
		if(TutorialsManager.Instance.GetBlackScreen())
		{
			TutorialsManager.Instance.GetBlackScreen().PleaseTweenOut();
			return false;
		}
		
		return true;
	}
	
	public override bool IsComplete()
	{
		// Missing managers count as not complete rather than failing.
		if(TutorialsManager.Instance == null || GameManager.Instance == null)
		{
			return false;
		}
		
		if((CurrentDisplayedStep >= (int)StepsToShowMessageFor.STEP_COUNT) 
		   && (CurrentTutorialStep >= (int)StepsToShowMessageFor.STEP_COUNT))
		{
			return true;
		}

		return false;
	}
	
    public override void PrepareFirstRun()
    {
        StartDelay = 0.5f;
        StartTime = Time.time;
        ShouldAbort = false;
        CurrentTutorialStep = (int)Step.START;

        // Unblocks the grid held by the first blocker before any step runs, registering it with
        // AddUnBlockedGrid first.
        GridBlocker gridBlocker = BlockerManager.Instance.GetFirstBlocker().GetComponent<GridBlocker>();
		BlockerManager.Instance.AddUnBlockedGrid(gridBlocker, false, true);
		gridBlocker.UnBlock();

        // Save progress (1 = Greedy Pete complete)
        TutorialsManager.Instance.SetProgress(1, 0f);
    }

	public override void Run()
	{   	  
		// Run has no AllowRunFromTime gate; CheckForAbort runs first, and the step work follows on
		// the same call.
		CheckForAbort();

      	// Worked case: if an archer tower is built while the step is CREEPY_GUY_2 (3), the step is
      	// set to 9, and the CREEPY_GUY_5 case below sees the tower constructed and advances on
      	// this same call, skipping the remaining speeches.
      	if( (CurrentTutorialStep < DEFENDERS_ARE_READY_STEP) &&
     		TutorialsManager.Instance.IsBuildingConstructed( eBuildingType.ARCHER_TOWER ) )
        {
     	   // Jump to defenders are ready step
     	   CurrentTutorialStep = DEFENDERS_ARE_READY_STEP;
     	}

	      switch(CurrentTutorialStep)
	      {
	        case (int)Step.START:
	        {
	            // make sure that this building is displayed even if the hq is a higher level
                TutorialsManager.Instance.handleBuildingsDictionary( eBuildingType.ARCHER_TOWER, 0);
                // Tops gold up to exactly the level-1 archer tower price. With a cost of 500 and
                // 320 gold, 180 is added; with 600 gold the difference is negative and nothing is
                // added.
                int cost = BuildingManager.Instance.GetPriceForLevel( eBuildingType.ARCHER_TOWER, 1);
               	int gold = GameManager.Instance.GetTotalGold();
               	int extraGold = cost - gold;
               	if (extraGold>0)
               	{
                   GameManager.Instance.AddGold( extraGold );

               	}
				AdvanceStep();
				break;
	        }	        
	        case (int)Step.CREEPY_GUY_1:
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				// A dismiss click advances, and if the guide is not yet ready for advancement it
				// is dismissed explicitly first. Leaving the stronghold steps back; otherwise the
				// speech is shown once for this step.
				if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
				{
                    if(!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY))
                    {
                        TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY);
                    }
                    AdvanceStep();
				}
				else if(!TutorialsManager.Instance.InPlayerStronghold())
				{
                    BacktrackStep();
				}
                else if(CurrentDisplayedStep < CurrentTutorialStep)
                {
                    TutorialsManager.Instance.ShowTutorialGuide(TutorialBase.CreepyPiratesSpeak1,false,TutorialBase.CreepyName);
                    CurrentDisplayedStep = CurrentTutorialStep;
                }

				break;

			case (int)Step.CREEPY_GUY_1_5:
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.NAME_STRONGHOLD_BUTTON;
				if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
				{
					// On a click of the naming button, an API event with id 301 carrying
					// TutorialBase.NamePlayer and CreepyPiratesSpeak1_1 is queued before
					// advancing.
					EventManager.Instance.AddAPIEvent( PirateEventCreator.FirstTimeExperience
						( 301, TutorialBase.NamePlayer, TutorialBase.CreepyPiratesSpeak1_1 ) );
					
					AdvanceStep();
				}
				else if(!TutorialsManager.Instance.InPlayerStronghold())
				{
					BacktrackStep();
				}
				else if(CurrentDisplayedStep < CurrentTutorialStep)
				{
					// The naming UI opens only once; after that the step just waits for
					// NAME_STRONGHOLD_BUTTON.
					GUIManager.Instance.ShowTutorialPlayerNaming();
					CurrentDisplayedStep = CurrentTutorialStep;
				}
				break;

	        case (int)Step.CREEPY_GUY_2:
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
				else if(!TutorialsManager.Instance.InPlayerStronghold())
				{
                    BacktrackStep();
				}
                else if(CurrentDisplayedStep < CurrentTutorialStep)
                {
                    TutorialsManager.Instance.ShowTutorialGuide(TutorialBase.CreepyPiratesSpeak2,false,TutorialBase.CreepyName);
                    CurrentDisplayedStep = CurrentTutorialStep;
                }
				break;

	        case (int)Step.CREEPY_GUY_3:
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
				{
					AdvanceStep();
				}
				else if(!TutorialsManager.Instance.InPlayerStronghold())
				{
                    BacktrackStep();
				}
                else if(CurrentDisplayedStep < CurrentTutorialStep)
                {
                		
					// The XP and player-name HUD elements are unlocked and shown when this
					// dialogue first appears, ahead of the full unlock in OnComplete.
					HUDElement.Unlock(eHUDElement.XP);
					HUDElement.ShowElement(eHUDElement.XP);
					HUDElement.Unlock(eHUDElement.PLAYER_NAME);
					HUDElement.ShowElement(eHUDElement.PLAYER_NAME);

                    TutorialsManager.Instance.ShowTutorialEnemy(TutorialBase.CreepyPiratesSpeak3, false, TutorialBase.EvilPirateSpeak1);
                    CurrentDisplayedStep = CurrentTutorialStep;
                }
				break;
				
			case (int)Step.CREEPY_GUY_4:
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
				{
                    if(!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.CREEPY_GUY))
                    {
                        TutorialsManager.Instance.DismissGuide(eTutorialGuide.CREEPY_GUY, false);
                    }
					// The 4 matches the gap from this step's value of 5 up to CREEPY_GUY_5 at 9.
					AdvanceStep(4);
				}
				else if(!TutorialsManager.Instance.InPlayerStronghold())
				{
                    BacktrackStep();
				}
                else if (CurrentDisplayedStep < CurrentTutorialStep)
                {
                    TutorialsManager.Instance.ShowTutorialGuide(TutorialBase.CreepyPiratesSpeak4_1, false, TutorialBase.EvilPirateSpeak3);
                    CurrentDisplayedStep = CurrentTutorialStep;
                }
				break;

	        case (int)Step.CREEPY_GUY_5:
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.PLACE_BUILDING_BUTTON;

				toCheckBackTrack.Clear();
				toCheckBackTrack.element = eHLElement.CANCEL_PLACING_BUTTON;

				// Lock construction buttons
				HUDElement.Lock(eHUDElement.CONSTRUCTION);
				HUDElement.HideElement(eHUDElement.CONSTRUCTION);

				// Any of three signals advances: the place button is clicked, or an archer tower
				// is being upgraded or is already constructed. The construction HUD is locked and
				// hidden on every poll of this step until OnComplete unlocks it.
				if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement)
				   || TutorialsManager.Instance.IsBuildingBeingUpgraded( eBuildingType.ARCHER_TOWER)
				   || TutorialsManager.Instance.IsBuildingConstructed( eBuildingType.ARCHER_TOWER))
				{
					AdvanceStep();		// next step
				}
	        	else if(TutorialsManager.Instance.IsElementClicked(ref toCheckBackTrack)
					&& BuildingManager.Instance.GetPlayerBuildingOfType( eBuildingType.ARCHER_TOWER) == null)
				{
					// The cancel click steps back only when the player owns no archer tower; if
					// one exists, the click is ignored.
					BacktrackStep();	// refused building of that type
				}
				else if(CurrentDisplayedStep < CurrentTutorialStep)
				{
					// The tower is placed and its move mode started only on the first poll of this
					// step, together with the API event with id 302.
					Step3_Place_A_Tower_Button();
		            EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience
			           	( 302, TutorialBase.PlaceTowerInitial, TutorialBase.PlaceTowerNext ) );                    
					CurrentDisplayedStep = CurrentTutorialStep;
				}
				break;

	        case (int)Step.CREEPY_GUY_6:
				// Waits for construction to finish. The removeBuildingFromBuildingsDictionary call
				// pairs with the handleBuildingsDictionary call in START for the same building
				// type.
				if(TutorialsManager.Instance.IsBuildingConstructed( eBuildingType.ARCHER_TOWER))
				{			
		            EventManager.Instance.AddAPIEvent( PirateEventCreator.FirstTimeExperience
			           	( 303, TutorialBase.PlaceTowerInitial, TutorialBase.PlaceTowerUpgrade ) );
					TutorialsManager.Instance.removeBuildingFromBuildingsDictionary( eBuildingType.ARCHER_TOWER);

			    	// The enemy dialogue is shown here as the step advances, not through the
			    	// displayed-step check.
			    	TutorialsManager.Instance.ShowTutorialEnemy(TutorialBase.EvilPirateSpeak5,false,TutorialBase.EvilPirateName);
					AdvanceStep();
				}
				break;
				
			case (int)Step.CREEPY_GUY_7:
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				// The spawn comes first and uses up the first poll, so a dismiss click is looked
				// at only from the next poll on.
				if(CurrentDisplayedStep < CurrentTutorialStep)
				{
					Step2_Spawn_Reinforcements();
					CurrentDisplayedStep = CurrentTutorialStep;
				}
				else if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
				{
                    // Here it is the EVIL_PIRATE guide that is checked and, if needed, dismissed.
                    if(!TutorialsManager.Instance.GuideReadyForAdvancement(eTutorialGuide.EVIL_PIRATE))
                    {
                        TutorialsManager.Instance.DismissGuide(eTutorialGuide.EVIL_PIRATE, false);
                    }
                    AdvanceStep();
				}
				break;
				
			case (int)Step.CREEPY_GUY_8:
				// Uses the squad made in step 7, moving on if none was made; the turret is set to
				// fire only on the first poll here.
				if(m_DefenderSquad == null || m_DefenderSquad.IsDead())
				{
		            EventManager.Instance.AddAPIEvent( PirateEventCreator.FirstTimeExperience
			           	( 304, TutorialBase.PlaceTowerInitial, TutorialBase.PlunderTutorial ) );

					AdvanceStep();
				}
				else if(CurrentDisplayedStep < CurrentTutorialStep)
				{
					// The manager's m_allowTurretToAttack flag is set before the squad's attack is
					// started, and both happen only on this step's first poll.
					TutorialsManager.Instance.m_allowTurretToAttack = true;
					Step6_Archer_Tower_Attacks();
					CurrentDisplayedStep = CurrentTutorialStep;
				}
				break;
				
			case (int)Step.CREEPY_GUY_9:
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
				{
					AdvanceStep();
				}
				else if(CurrentDisplayedStep < CurrentTutorialStep)
				{					
					// Removes the HideTurretScript that Step6_Archer_Tower_Attacks added to the
					// turret, once, before the guide speaks.
					if(turretGameObject)
					{
						turretGameObject.GetComponent<HideTurretScript>().Remove();
					}
                    TutorialsManager.Instance.ShowTutorialGuide(TutorialBase.CreepyPiratesSpeak6,true, TutorialBase.CreepyName);
					CurrentDisplayedStep = CurrentTutorialStep;
				}
				break;
				
			case (int)Step.CREEPY_GUY_10:
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
				{
                    AdvanceStep();
				}
				else if(CurrentDisplayedStep < CurrentTutorialStep)
				{
					// Both resources are topped up to storage capacity. With 800 space and 650
					// held, 150 is added; a full or overfull store adds nothing.
					int currGold = GameManager.Instance.GetTotalGold();
					int maxGold = BuildingManager.Instance.GetGoldStorageSpace();
					int missingGold = maxGold - currGold;
					if(missingGold > 0)
					{
                        GameManager.Instance.AddGold( missingGold );	//fill gold storage
					}
					int currRum = GameManager.Instance.GetTotalRum();
					int maxRum = BuildingManager.Instance.GetRumStorageSpace();
					int missingRum = maxRum - currRum;
					if(missingRum > 0)
					{
						GameManager.Instance.AddRum( missingRum );	//fill rum storage
					}
					
    				TutorialsManager.Instance.ShowTutorialGuide(TutorialBase.CreepyPiratesSpeak6_2, false, string.Empty);

					HUDElement.Unlock(eHUDElement.GOLD);
					HUDElement.ShowElement(eHUDElement.GOLD);
					HUDElement.Unlock(eHUDElement.RUM);
					HUDElement.ShowElement(eHUDElement.RUM);
					HUDElement.Unlock(eHUDElement.SKULLS);
					HUDElement.ShowElement(eHUDElement.SKULLS);
					HUDElement.Unlock(eHUDElement.CARPENTERS);
					HUDElement.ShowElement(eHUDElement.CARPENTERS);
					
					CurrentDisplayedStep = CurrentTutorialStep;
				}
				break;
				
			// Reached after CREEPY_GUY_10; it only marks this step displayed, so that both of
			// IsComplete's checks against 15 can hold.
			case (int)Step.STEP_COUNT:
				if(CurrentDisplayedStep < CurrentTutorialStep)
				{
					CurrentDisplayedStep = CurrentTutorialStep;
				}
				break;
		}
	}

	#region Sub Routines
	
	private void Step3_Place_A_Tower_Button()
	{
		// These starting values are passed by ref and filled in by GetDefaultTransformFor when a
		// default location exists.
		Vector3 position = Vector3.zero;
		Vector3 scale = Vector3.one;
		Quaternion rot = Quaternion.identity;
		if(DefaultBuildingLocation.GetDefaultTransformFor(eBuildingType.ARCHER_TOWER, ref position, ref rot, ref scale, false))
		{
			
			// The requested tower is put into move mode at the default spot. It is registered as
			// MovedBuilding and moved together with its grid, its saved data is synced to its
			// transform, and a placement effect prefab is attached at its origin as the
			// construction highlight.
			GameObject buildingObj = BuildingManager.Instance.RequestBuilding(eBuildingType.ARCHER_TOWER,ref position, ref rot, ref scale);
			Building building = (buildingObj != null) ? buildingObj.GetComponent<Building>() : null;
			if (building != null)
			{
				BuildingManager.Instance.MovedBuilding = buildingObj;
				building.Moving = true;
				building.MoveTo(position, false, true);	//move grid into position too
				
				building.Data.Position = building.gameObject.transform.position;
				building.Data.Rotation = building.gameObject.transform.rotation;
				building.UpdateData(false, false);
				GameObject g = (GameObject)(UnityEngine.Object.Instantiate(Resources.Load("Prefabs/vfx_PlantCircle_placebuilding")) as GameObject);
				g.transform.parent = building.transform;
				g.transform.localPosition = Vector3.zero;

				BuildingManager.Instance.MoveBuilding(true);
				building.ConstructionHighlight = g;
				
				// The camera jumps only when an RtsCamera instance exists.
				if(RtsCamera.instance)
				{
					RtsCamera.instance.JumpTo(position, false);
				}
			}
			
		}
		else
		{
			// Without a default location nothing is placed, and the step keeps waiting on its
			// advance conditions.
			Debug.LogWarning("DEFAULT LOCATION FOR " + eBuildingType.ARCHER_TOWER.ToString() + " NOT FOUND");
		}
	}
	
	private void Step6_Archer_Tower_Attacks()
	{
		// Points the whole squad at the turret, then starts each member's AI, which
		// Step2_Spawn_Reinforcements left off, and sets each member's hitpoints to 5.
		m_DefenderSquad.SetOverrideTarget(turretGameObject);
		
		foreach(SquadMemberAI member in m_DefenderSquad.m_Members)
		{
			member.StartAI();
			member.m_iHitpoints = 5;
		}
		
		if(turretGameObject)
		{
			// The turret may shoot again from here on, after Step2_Spawn_Reinforcements disabled
			// it.
			turretGameObject.AddComponent<HideTurretScript>();
			
			PistolTower lp = turretGameObject.GetComponentInChildren<PistolTower>();
			lp.canShoot = true;
		}
	}
	
	private void Step2_Spawn_Reinforcements()
	{			
		// Everything below depends on an object named buildTurret; without it no squad is made,
		// and step 8 moves straight on.
		turretGameObject = GameObject.Find("buildTurret");
		if(turretGameObject == null)
		{
			Debug.LogError("unable to find turret");
			return;
		}
		
		PistolTower tower = turretGameObject.GetComponentInChildren<PistolTower>();
		// The turret is held silent until Step6_Archer_Tower_Attacks turns shooting back on.
		tower.canShoot = false;


		// The squad is built only if the stronghold object is found, and the camera jumps to that
		// object first.
		GameObject stronghold = GameObject.Find("Stronghold/Base/0");
		if(stronghold != null && stronghold.transform != null)
		{
			if(Camera.main != null)
			{
				RtsCamera cam = Camera.main.GetComponent<RtsCamera>();
				if(cam)
				{
					cam.JumpTo(stronghold.transform.position);
				}
			}
	
	        m_DefenderSquad = new GameObject("DefenderSquad").AddComponent<Squad>();
            m_DefenderSquad.SetEnemy();
			
			int playerID = 1;
			int level = 1;
			Dictionary<UnitTypes,Dictionary<UpgradeType,int>> empty = null;
				// The spawn point defaults to the spawn zone's own position. With a turret it
				// becomes the zone's edge point toward the turret, falling back again if that
				// point compares equal to Vector3.zero.
				Vector3 spawnPoint = SpawnZone.instance.cachedTransform.position;
				if(turretGameObject)
				{
					spawnPoint = SpawnZone.instance.PointOnEdge(turretGameObject.transform.position);
					if(VectorExtensions.Compare(spawnPoint,Vector3.zero))
					{
						spawnPoint = SpawnZone.instance.cachedTransform.position;
					}
				}
				for(int i = 0; i < SpawnAmount; i++)
				{
					UnityEngine.Object prefab = UnitManager.Instance.GetPrefabForUnitType(unitType,level);
		            if(prefab == null)
		                continue;
						 	
					GameObject go = TutorialsManager.Instance.instantiateCulledPrefab(prefab, spawnPoint);
		            if(go == null)
		                continue;
					
		            SquadMemberAI member = go.GetComponent<SquadMemberAI>();
		            if(member == null)
		                continue;

		            // Members stay idle until Step6_Archer_Tower_Attacks starts them, and their
		            // base damage is set to 0.
		            member.m_AutoStartAI = false;
					member.LoadStats(unitType, empty, false);
			        member.baseDamage = 0;
		            m_DefenderSquad.AddMember(member);

					Attachment attach = member.transform.GetComponentInChildren<Attachment>();
					if(attach != null)
					{
			            attach.Attach();
					}

					// When replays are being recorded, each spawned unit is logged with its stats
					// and transform.
					if( ReplayManager.Instance.IsRecordOrReport())
			            ReplayManager.Instance.AddEvent( new SpawnUnitEvent( go,
				            unitType, ! GameManager.Instance.CurrentLevel.IsHostile(),
				            level, playerID, member.walkSpeed, member.maxHitpoints,
							go.transform.position, go.transform.rotation));
				}
				// MergeChildren runs once, after all members have been added.
				m_DefenderSquad.MergeChildren();
			
			Transform circleTransform = m_DefenderSquad.transform.FindChild("Circle");
			if(circleTransform != null)
			{
				// The squad's Circle child, if present, is tinted red through the _TintColor
				// property of its shared material.
				circleTransform.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", Color.red);
			}
	    }
	}
	
	#endregion
	
	public override void OnComplete()
	{
        // Save progress (2 = Creepy Pirate complete)
        TutorialsManager.Instance.SetProgress(2, 0f);

		// Unlocks and shows HUD elements, including CONSTRUCTION, which step CREEPY_GUY_5 locked
		// and hid on each poll.
		HUDElement.Unlock(eHUDElement.DEFENSIVE_POINTS);
		HUDElement.ShowElement(eHUDElement.DEFENSIVE_POINTS);
		HUDElement.Unlock(eHUDElement.SETTINGS);
		HUDElement.ShowElement(eHUDElement.SETTINGS);
		HUDElement.Unlock(eHUDElement.XP);
		HUDElement.ShowElement(eHUDElement.PLAYER_NAME);
		HUDElement.Unlock(eHUDElement.PLAYER_NAME);
		HUDElement.ShowElement(eHUDElement.XP);
		
		HUDElement.Unlock(eHUDElement.BUILDING_MOVE);
		HUDElement.ShowElement(eHUDElement.BUILDING_MOVE);
		
		HUDElement.Unlock(eHUDElement.GOLD);
		HUDElement.Unlock(eHUDElement.RUM);
		HUDElement.Unlock(eHUDElement.SKULLS);
		HUDElement.Unlock(eHUDElement.CARPENTERS);
		HUDElement.ShowElement(eHUDElement.GOLD);
		HUDElement.ShowElement(eHUDElement.RUM);
		HUDElement.ShowElement(eHUDElement.SKULLS);
		HUDElement.ShowElement(eHUDElement.CARPENTERS);

		HUDElement.Unlock(eHUDElement.SETTINGS);
		HUDElement.ShowElement(eHUDElement.SETTINGS);
		
		HUDElement.Unlock(eHUDElement.CONSTRUCTION);
		HUDElement.ShowElement(eHUDElement.CONSTRUCTION);
	}
}
