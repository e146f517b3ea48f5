/*
 * Runs one squad soldier, player or enemy by m_Enemy, through a finite state machine that a
 * coroutine ticks every 0.05 seconds while the unit is alive. StartAI builds the machine once,
 * with an offensive or a defensive set of states, and creates a squad if the unit has none. The
 * squad's TargetObjective drives range checks, target validity and attacks. InitAttack runs
 * StartAttack inside a Task, and each swing sends damage to a building or a soldier through damage
 * events, projectile events or a direct hit. Incoming hits and heals refresh the squad's HP, and a
 * hit may retarget the squad onto the attacker.
 */
using System ;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------------------
public class SquadMemberAI : BaseSoldierAI // This is both a player and an enemy unit
{
	/// <summary>
	/// Keys passed to the state machine; Idle is also what the state getters return before any
	/// machine exists.
	/// </summary>
	public enum States
	{
		Idle          = 0,
		FindPath      = 1,
		Move          = 2,
		Attack        = 3,
		Retreat       = 4,
		SpecialAttack = 5,
		WaitForOrders = 6,
	}

	/// <summary>
	/// Owning squad, set through SetSquad or by InitFSM; NearTarget, IsTargetValid, StartCheering,
	/// InitAttack and Attack dereference it without a null check.
	/// </summary>
	protected Squad              m_Squad = null;
	public    float              m_SpecialRange = 10f;
	public    GameObject         m_SpecialRangeIndicator = null;
	protected FiniteStateMachine<SquadMemberAI,SquadMemberAI.States> FSM = null;
	/// <summary>
	/// Center of the explosions that StunHitsCo spawns.
	/// </summary>
	private   Vector3            m_SpecialRangeCenter = Vector3.zero;
	/// <summary>
	/// When false, Start skips StartAI, so the unit does not think until something else calls
	/// StartAI.
	/// </summary>
	public    bool               m_AutoStartAI = true;
	public    GameObject         extractionPoint = null;
	public    Vector3            extractionPos = Vector3.zero;
	/// <summary>
	/// StartAttack begins a swing only once Time.time has reached this value.
	/// </summary>
	protected float              NextAttackTime = 0f;
	/// <summary>
	/// Set by Retreat and not cleared in this class; it gates extraction readiness in Idle, the
	/// state restore in StopSpecialAttack, and the gizmos.
	/// </summary>
	protected bool               m_bRetreat = false;
	private   WaitForSeconds     m_Repath = new WaitForSeconds(0.1f); // Every tenth of a second at the high end
	/// <summary>
	/// ReplayStateChange stores the previous agent speed here, or 2 while attacking, so a walk or
	/// idle switch needs two samples in a row that agree.
	/// </summary>
	private   float              m_CalcedAttackSpeed = 1f;
	public    string             ResponseSounds;
	public string AttackOrderSound = string.Empty;
	public string ActivationSounds;

	/// <summary>
	/// One last-played list per sound category, each handed to PlaySound by ref.
	/// </summary>
	private List<string> m_LastActivationSound = null;
	private List<string> m_LastResponseSound = null;
	private List<string> m_LastAttackOrderSound = null;
	private bool m_ReadyForExtraction = false;
	/// <summary>
	/// Task that runs StartAttack; InitAttack and StopAttack stop it before replacing or clearing
	/// it, so this field tracks a single attack loop.
	/// </summary>
	private Task m_UpdatePathTask;

	// PROPERTIES
	//-----------
	public void SetSquad(Squad a)
	{
		m_Squad = a;
	}

	//-----------
	public Squad GetSquad()
	{
		return m_Squad;
	}


	//-----------
	public override void Remove()
	{
		// Unregisters from the global list for this unit's side, then leaves the squad, before the
		// base teardown; Revive undoes these steps in the same order.
		if ( m_Enemy )
			BaseSoldierAI.RemoveEnemyInstance(this);
		else
			BaseSoldierAI.RemovePlayerInstance(this);

		if ( m_Squad )
			m_Squad.RemoveMember(this);

		base.Remove();
	}


	//-----------
	public override void Revive()
	{
		if ( m_Enemy )
			BaseSoldierAI.AddEnemyInstance(this);
		else
			BaseSoldierAI.AddPlayerInstance(this);

		if ( m_Squad )
			m_Squad.AddMember(this);

		base.Revive();

		m_bAttacking = false;
		// The update coroutine exits when isAlive turns false, so it is restarted here, but only
		// if StartAI already built the machine.
		if ( FSM != null )
			StartCoroutine(UpdateAI_RoutineCo());
		
	}

	//-----------
	public void ChangeState( States i )
	{
		// Changing state is a no-op until StartAI has built the machine.
		if ( FSM == null ) return;
		FSM.ChangeState(i);
	}
	
	//-----------
	public States GetPreviousState()
	{
		if ( FSM == null ) return States.Idle;
		return FSM.GetPreviousState();
	}
	
	//-----------
	public States GetCurrentState()
	{
		if ( FSM == null ) return States.Idle;
		return FSM.GetCurrentState();
	}
	
	//-----------
	public virtual void StartAI()
	{
		// This guard means repeated calls do nothing, so the update coroutine is started from here
		// only once.
		if ( FSM == null ) {
			InitFSM();
			ChangeState(States.Idle); 
			// This is used to update the AI 's think from the FSM
			StartCoroutine(UpdateAI_RoutineCo());
		}
	}

	//-----------
	//-----------
	public bool ReadyForExtraction
	{
		get { return m_ReadyForExtraction; }
		set { m_ReadyForExtraction = value; }
	}
	
	//-----------
	//-----------
	public bool IsRetreating() { return m_bRetreat; }
	
	//-----------
	// LIFE CYCLE
	//-----------
	//-----------
	//-----------
	public override void Awake()
	{
		base.Awake();

		// A leader with an active talent takes its range from the talent's RANGE modifier, and a
		// negative result falls back to 10.
		if ( IsLeader() && LeaderManager.Instance.Active_Talent != TalentTypes.NONE )
		{
		 	m_SpecialRange 			= LeaderManager.Instance.GetTalentModifier( unitType, LeaderManager.SkillModifierCategorys.RANGE );
			if(m_SpecialRange < 0)
			{
				Debug.LogWarning("AttackRange for Leader is less than 0!!!  Using 10 instead");
				m_SpecialRange = 10f;
			}
		}
	}

	//-----------
	public override void Start()
	{
		base.Start();
		if ( anims )
			anims.PlayIdle();


		// Starting the AI can create a squad for an orphan unit, so the squad HP refresh below
		// comes after it.
		if ( m_AutoStartAI ) StartAI();

		//This should initialize hp
		if(m_Squad != null)
			m_Squad.UpdateHP();
	}

	//-----------
	public void EnableNavAgent( bool bFlag )
	{
		// Writes enabled only when it differs from the requested value.
		if ( navAgent != null && navAgent.enabled != bFlag) navAgent.enabled = bFlag;
	}
	
	public void DisableObstacleAvoidance( bool bFlag = true )
	{
		if ( !navAgent ) return;
		// With the default argument the agent is also disabled; passing false keeps it running
		// with avoidance off.
		navAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		if ( bFlag ) EnableNavAgent(false);
	}

	//-----------
	public void UseBetterObstacleAvoidance()
	{
		if ( !navAgent ) return;
		navAgent.obstacleAvoidanceType = ObstacleAvoidanceType.GoodQualityObstacleAvoidance;
		// keep this on ... AI behaivor requires it...
		EnableNavAgent(true);
	}
	
	//-----------
	public void UseLowObstacleAvoidance()
	{
		if ( !navAgent ) return;
		navAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
		EnableNavAgent(true);
	}
	
	//-----------
	public void ResetObstacleAvoidance()
	{
		if ( !navAgent ) return;
		// Medium quality serves as the level this method returns the agent to.
		navAgent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
		EnableNavAgent(true);
	}

	protected virtual void InitFSM()
	{
		FSM = new FiniteStateMachine<SquadMemberAI,SquadMemberAI.States>(this);
		// Defensive units register their own four state classes; other units get the seven
		// standard ones.
		if ( !isDefensiveUnit ) {
			FSM.RegisterState( new StateIdle() );
			FSM.RegisterState( new StateAttack() );
			FSM.RegisterState( new StateFindPath() );
			FSM.RegisterState( new StateMove() );
			FSM.RegisterState( new StateRetreat() );
			FSM.RegisterState( new StateSpecialAttack() );
			FSM.RegisterState( new StateWaitForOrders() );
		}
		else {
			FSM.RegisterState( new DefensiveStateWaitForTarget() );
			FSM.RegisterState( new DefensiveStateFindPath() );
			FSM.RegisterState( new DefensiveStateAttack() );
			FSM.RegisterState( new DefensiveStateMove() );
		}
		// We don't have a Squad, so we'll create one.
		if ( m_Squad == null ) {
			Debug.LogWarning("This unit does not belong to a squad; creating a new squad for it: ");
			GameObject     newSquad = new GameObject("Squad_for_");
			Squad          sq       = newSquad.AddComponent<Squad>();
			if ( m_Enemy ) sq.SetEnemy();
			sq.AddMember(this);
			SquadManager.Instance.AddDynamicSquad(sq);
		}
	}
	
	//-----------
	protected override void OnDestroy()
	{
		// Same teardown as Remove, for when the object itself is destroyed.
		if ( m_Enemy )
			BaseSoldierAI.RemoveEnemyInstance(this);
		else
			BaseSoldierAI.RemovePlayerInstance(this);
		
		if ( GetSquad() != null )
			GetSquad().RemoveMember(this);

		base.OnDestroy();
	}
	
	//-----------
	private IEnumerator UpdateAI_RoutineCo()
	{
		// The fixed step goes to UpdateAI whatever time actually passed, and the loop ends on
		// death, which is why Revive restarts it.
		float   deltaTime = 0.05f; // No faster than 20 times per sec.
		while ( isAlive ) {
			UpdateAI(deltaTime);
			yield return new WaitForSeconds(deltaTime);
		}
	}

	//-----------
	// Virtual Functions to override
	protected virtual void UpdateAI( float deltaTime )
	{
		// Update the FSM
		if ( FSM == null )         return;
		if ( isAlive == false    ) return;
		// A stunned unit skips both the state update and the special attack timer for this tick.
		if ( stunned             ) return;
		if ( ReplayManager.Instance.IsPlayingPlayback() )
		{
			// During playback, animations are corrected from agent velocity before the state
			// machine runs.
			ReplayStateChange();
		}
		FSM.Update( deltaTime );
		
		UpdateSpecialAttackTimer();
	}
	
	public void ReplayStateChange()
	{
		if ( !anims || !navAgent || IsCheering() )
			return;

		// Example: while walking, samples of 0.08 and then 0.05 switch to idle on the second, and
		// while idle, two samples above 1 (such as 1.5 and 1.5) switch to walk; after an attack
		// the stored 2 blocks an idle switch for one tick.
		float cMag = navAgent.velocity.magnitude;
		if ( IsAttack() || IsSpecialAttack() )
			m_CalcedAttackSpeed = 2f;
		else if ( IsWalk() )
		{
			if ( cMag < 0.1f && m_CalcedAttackSpeed < 0.1f )
				anims.PlayIdle();
			m_CalcedAttackSpeed = cMag;
		}
		else if ( IsIdle() )
		{
			if ( cMag > 1f && m_CalcedAttackSpeed > 1f )
				anims.PlayWalk();
			m_CalcedAttackSpeed = cMag;
		}
	}

	//-----------
	public virtual bool IsInAttackRange()
	{
		// With no squad there is no target, so the unit is never in range.
		if ( m_Squad == null ) 
			return false;
		
		return IsInAttackRange(m_Squad.GetTarget());
	}
	
	//-----------
	internal bool IsInAttackRange( Squad.TargetObjective target )
	{
		if ( target == null )
			return false;
		
		// we may need to stop attacking, go somewhere else?
		if ( SquadManager.Instance.RetreatOrderGiven == true )
			return false;

		GameObject currentTargetObj = target.TargetGameObject;
		if ( currentTargetObj  == null ) return false;

		float attackRange = AttackRange;
		// Melee reach (1 or less) is widened to 2 against walls and wall corners; for example,
		// range 0.8 against a wall is checked as squared distance under 4.
		if ( attackRange <= 1f && target.building != null ){
			Building building = target.building;
			if ( building.buildingType == eBuildingType.WALL || building.buildingType == eBuildingType.WALL_CORNER ){
				attackRange = 2f;
			}
		}
		// Squared values avoid a square root, and the strict comparison puts a target exactly at
		// range outside it.
		float rangeSqr = attackRange * attackRange;
		
		float distToSqr = target.GetSqrDistanceToTarget(cachedTransform.position);

		return (distToSqr < rangeSqr );
	}
	
	//-----------
	public override void Takehit( int amount, eWeaponTypes weaponType, GameObject hitBy=null, float KnockBackForce=0f, bool isRadialDamage = false )
	{
		// Hits are ignored while a raid replay plays.
		if (RaidManager.Instance.GetInRaidReplay())
			return;

		// No notification needed 
		if ( m_bDead == true ) return;
		
		base.Takehit(amount,weaponType,hitBy,KnockBackForce, isRadialDamage);

		// When a leader dies outside a replay level, the leader respawn timer starts.
		if ( m_bDead && IsLeader() && GameManager.Instance.CurrentLevel.LevelType != LevelType.REPLAY )
			LeaderManager.Instance.SetLeaderRespawnTime();
		//Change the hitpoints of the squad
		if(m_Squad != null){
			m_Squad.UpdateHP();
			// is there another attacker?
			bool setNewTarget = false;
			// Attacked by a non unit do NOT Switch Targets
			// Compensating for methods of attacking that do not have an origin like artnery or special weapon tower attacks
			if(hitBy == null){
				setNewTarget = false;
			} 
			
			// Always switch targets if we are waiting for orders and have an attacker!!
			else if (GetCurrentState() == SquadMemberAI.States.WaitForOrders)
			{
				setNewTarget = true;
			}
			// if no user selected target, switch to defender
			else if ( m_Squad.userTarget == null ) {
				Squad.TargetObjective targetObj = m_Squad.GetTarget();
				GameObject   currentTargetObj = (( targetObj == null ) || (! targetObj.IsValid ) )
					? null
					: targetObj.TargetGameObject;
				if ( (currentTargetObj == null)
				    || ((currentTargetObj.GetComponentInChildren<BaseTower>() == null ) 
				     && (targetObj.soldier == null))
				    ) {
					setNewTarget = true;
				}
			}

			if ( setNewTarget ) {
				// Player units make the attacker the squad's user target; enemy units set an
				// override target only when none exists or the current one is invalid.
				if ( m_Enemy == false ) {
					m_Squad.SetUserTarget(hitBy);	
				}
				else if ( (m_Squad.overrideTarget == null) || ! m_Squad.overrideTarget.IsValid)
					m_Squad.SetOverrideTarget(hitBy);
			}
		}
	}
	
	//-----------
	public override void Heal( int amount, GameObject healer = null, bool crit = false )
	{
		base.Heal(amount,healer,crit);
		if ( m_Squad != null ) m_Squad.UpdateHP();
	}
	
	//-----------
	public override void AddHitpoints( int amount, bool showParticle = false )
	{
		// The base call always gets false for showParticle, and the squad HP is refreshed
		// afterwards.
		base.AddHitpoints(amount,false);
		if ( m_Squad != null ) m_Squad.UpdateHP();
	}


	/// <summary>
	/// Uses GetClosestTarget's default, which includes out-of-range objects.
	/// </summary>
	public GameObject GetPotentialTarget()
	{
		GameObject closestTarget = GetClosestTarget();
		return closestTarget;	
	}


	/// <summary>
	/// returns the closest target
	/// </summary>
	public GameObject GetClosestTarget(bool useOutOfRangeObjects = true)
	{
		//get nearest tower
		Building building = GetClosestBuilding(!useOutOfRangeObjects, false, m_Enemy, !m_Enemy);

		//get nearest unit
		BaseSoldierAI soldier = GetClosestUnit(m_Enemy);

		// There are no targets available
		if ( building == null && soldier == null ) 
			return null;

		GameObject closestTarget = null;

		if ( soldier != null && building != null )
		{
			float distToSoldier = ToolKit.SqrDistance2D(cachedTransform.position, soldier.cachedTransform.position);
			// Squared 2D distances are compared, and on a tie the soldier wins.
			float distToBuilding = ToolKit.SqrDistance2D(cachedTransform.position, building.cachedTransform.position);
			// the building is closer than the enemy...
			if ( distToBuilding < distToSoldier)
				closestTarget = building.cachedGameObject;
			else
				closestTarget = soldier.cachedGameObject;
		}
		else if ( soldier != null )
		{
			closestTarget = soldier.cachedGameObject;
		}
		else if ( building != null )
		{
			closestTarget = building.cachedGameObject;
		}

		return closestTarget;
	}
	
	//-----------
	public void Idle()
	{
		if ( anims ) anims.PlayIdle();

		m_bAttacking = false;
		// The path is reset and stopped only on an enabled agent.
		if ( navAgent != null && navAgent.enabled ) {
			navAgent.ResetPath();
			navAgent.Stop();
		}
		
		// A retreating unit that reaches idle becomes ready for extraction; this method never
		// clears the flag.
		if ( m_bRetreat && !m_ReadyForExtraction ) {
			m_ReadyForExtraction = true;
		} 
	}
	
	//-----------
	public void StartSpecialAttack()
	{
		if ( navAgent != null && navAgent.enabled ) {
			navAgent.ResetPath();
			navAgent.Stop();
		}
		// The flag is set before the state change so UpdateSpecialAttackTimer sees it on the next
		// tick.
		m_bSpecialAttacking = true;
		
		ChangeState( States.SpecialAttack );
		
		HideSpecialRange();
	}
	
	//-----------
	private void UpdateSpecialAttackTimer()
	{
		// Doing a special attack OR 
		// Not doing a special attack at all ... no more code...
		if ( m_bSpecialAttacking == false )
			return;
		
		// Only logs while the special attack animation plays.
		if ( anims && anims.IsSpecialAttack() )
			Debug.Log( name + " Special Attack: " );
	}
	
	//-----------
	public void StopSpecialAttack()
	{
		Debug.LogWarning( " STOPPING SPECIAL ATTACK." );
		// Returns to the previous state, or waits for orders when there is none...
		m_bSpecialAttacking = false;
		// A retreating unit stays in Retreat; otherwise it returns to the previous state, or goes
		// to WaitForOrders when that state was Idle.
		if (!IsRetreating()) {
			if ( FSM != null ) {
				if ( FSM.GetPreviousState() != States.Idle )
					FSM.RevertToPreviousState();
				else
					FSM.ChangeState( States.WaitForOrders );
			}
			else {
				Debug.LogError( "StopSpecialAttack: no state machine." );
			}
		}
	}
	
	//-----------
	IEnumerator StunHitsCo( int numHits )
	{
		float kCycleTime = 0.3f;
		
		// The post-decrement runs the loop numHits times; for example, 3 hits pass 2, 1 and 0 to
		// ExplosiveDamage.
		while ( numHits-- > 0 ) {
			
			// Do the damage...
			
			float mag = 1.8f;
			new ExplosiveDamage( this.cachedGameObject, m_SpecialRangeCenter, mag, numHits, null, 
			                    (mag * 2.4f),
			                    "HurtSparks",
			                    1000f,			
			                    true,
			                    true
				);
			
			// Each pause is random, between 0.198 and 0.399 seconds.
			yield return new WaitForSeconds(UnityEngine.Random.Range(kCycleTime*0.66f,kCycleTime*1.33f)); // this makes it look less uniform...
		}
	}
	
	//-----------
	public void ShowSpecialRange()
	{
		// The quad is built once and reused, parented one unit above the soldier, laid flat, and
		// sized to a diameter of AttackRange times 2 at creation; later changes to AttackRange do
		// not resize it.
		if ( m_SpecialRangeIndicator == null ) {
			m_SpecialRangeIndicator = GameObject.CreatePrimitive(PrimitiveType.Quad);
			m_SpecialRangeIndicator.name = "SpecialRange";

			m_SpecialRangeIndicator.GetComponent<Renderer>().material = Resources.Load("Materials/Displays/SpecialRange", typeof(Material)) as Material;
			m_SpecialRangeIndicator.transform.parent          = this.cachedTransform;
			m_SpecialRangeIndicator.transform.localPosition   = new Vector3(0f,1f,0f);
			m_SpecialRangeIndicator.transform.localScale      = Vector3.one * AttackRange * 2f;
			m_SpecialRangeIndicator.transform.Rotate( new Vector3(90f,0f,0f) );
		}
		Debug.LogWarning( " Showing Special Range." );
		m_SpecialRangeIndicator.SetActive(true);
	}
	
	//-----------
	public void HideSpecialRange()
	{
		Debug.LogWarning( " HiDING Special Range." );
		if (m_SpecialRangeIndicator) {
			m_SpecialRangeIndicator.SetActive(false);
		}
	}
	
	//-----------
	public void Retreat()
	{
		// The flag is set before the state change so the Retreat state and Idle can already see
		// it.
		m_bRetreat = true;
		ChangeState( States.Retreat );
	}
	
	//-----------
	// DEBUG CODE
	//-----------
	public void OnDrawGizmos()
	{
		// Red marks a retreating unit, green one ready for extraction, and blue the extraction
		// position.
		if ( m_bRetreat ) {
			if ( ReadyForExtraction ) {
				Gizmos.color = Color.green;
				Gizmos.DrawSphere( cachedTransform.position, 1f); 
			} else {
				Gizmos.color = Color.red;
				Gizmos.DrawSphere( cachedTransform.position, 1f); 
			}
			
			Gizmos.color = Color.blue;
			Gizmos.DrawSphere(extractionPos, 1f);
		}

	}
	
	//-----------
	//-----------
	public bool IsPathPartial()
	{
		// Each guard returns false before pathStatus is read, so a missing, disabled or pathless
		// agent counts as not partial.
		if (!navAgent) return false;
		if (!navAgent.enabled) return false;
		if (!navAgent.hasPath) return false;
		
		return (NavMeshPathStatus.PathPartial == navAgent.pathStatus);
	}
	
	//-----------
	//-----------
	public virtual bool NearTarget(float minDistToTarget = 1.0f)
	{
		// A missing or invalid target counts as arrived, so callers stop moving; otherwise the
		// distance is measured to the closest point on the target's bounds.
		var target = m_Squad.GetTarget();
		if (target == null
		    || (!target.IsValid)) {
			Debug.LogWarning("Failed to locate valid target!", this);
			return true;
		}
		var pos = target.GetClosestTargetPositionOnBounds (cachedTransform.position);
		return NearTarget (pos, minDistToTarget);
	}
	
	public virtual bool NearTarget( Vector3 pos, float minDistToTarget = 1.0f )
	{
		float dist = ToolKit.Distance2D( cachedTransform.position, pos);

		// Modification: don't stop when within stop distance of an partially blocked route.
		float checkDist = Mathf.Min(minDistToTarget, AttackRange * 0.9f);
		return (dist <= checkDist);
	}

	public override void StartCheering ()
	{
		// Cheering parks the state machine in WaitForOrders, halts and disables the agent, and
		// disables the squad component, so m_Squad must be set.
		if (FSM != null)
			FSM.ChangeState (States.WaitForOrders);
		base.StartCheering ();
		if (navAgent != null && navAgent.enabled)
		{
			navAgent.Stop();
			navAgent.enabled = false;
		}
		m_Squad.enabled = false;
	}
	
	//-----------
	public void StopAttack()
	{
		m_bAttacking = false;
		// Clearing the flag ends StartAttack's loop at its next check; pending damage events are
		// reset, or projectile events when damage events are not used.
		if(m_UpdatePathTask != null){
			m_UpdatePathTask.Stop();
		}
		m_UpdatePathTask = null;

		if( bUseDamageEvents ) {
			for( int i = 0; i < DamageEvent.Length; i++ ) {
				if( DamageEvent[ i ] ) DamageEvent[ i ].ResetValue();
			}
		}
		else if( bUseProjectileEvents ) {
			for( int i = 0; i < ProjectileEvent.Length; i++ ) {
				if( ProjectileEvent[ i ] != null ) ProjectileEvent[ i ].ResetValue();
			}
		}
		
	}

	//-----------
	public void InitAttack()
	{
		// A new attack loop starts only when none is running, but the replay event is recorded on
		// every call that has a target.
		if ( m_bAttacking == false ) {
			if(m_UpdatePathTask != null){
				m_UpdatePathTask.Stop();
			}
			m_UpdatePathTask = new Task(StartAttack(), true);
		}
		
		if (ReplayManager.Instance.IsPlayingPlayback() && m_Squad.GetTarget() != null)
		{
			ReplayManager.Instance.AddEvent(new AttackUnitEvent(this.cachedGameObject, m_Squad.GetTarget().TargetGameObject));
		}
	}
	
	//-----------
	public void PlayIdle()
	{
		if ( anims )  anims.PlayIdle();
	}
	
	//-----------
	public bool IsIdle() 
	{
		// Each Is* check returns false when there is no animation component.
		return (anims && anims.IsIdle());
	}

	protected void PlayAttack()
	{
		if ( anims ) anims.PlayAttack();
	}

	public bool IsAttack() 
	{
		return (anims && anims.IsAttack());
	}
	
	public virtual void PlayWalk()
	{
		if ( anims ) anims.PlayWalk();
	}
	
	public bool IsWalk() 
	{
		return (anims && anims.IsWalk());
	}
	
	//-----------
	public void PlaySpecialAttack()
	{
		if ( anims )  anims.PlaySpecialAttack();
	}
	
	//-----------
	public bool IsSpecialAttack() 
	{
		return (anims && anims.IsSpecialAttack());
	}



	//-----------
	// PROTECTED
	//-----------

	//-----------
	public virtual bool IsTargetValid()	
	{
		// Checks run in order: no objective or None is invalid, a Position target is always valid,
		// a missing object is invalid, a soldier must be alive, and a building must not be
		// destroyed; for enemy units it must also still be controlled, except during
		// TheGreatDefense tutorial.
		Squad.TargetObjective target = m_Squad.GetTarget();
		if ( target == null ) return false;
		
		if ( target.TargetObjectiveType == Squad.TargetObjective.ObjectiveType.None )
			return false;
		
		if(target.TargetObjectiveType == Squad.TargetObjective.ObjectiveType.Position)
			return true;
		
		if (target.TargetGameObject == null )
			return false;
		
		if (target.soldier != null) {
			return target.soldier.isAlive;
		}
		else if ( target.building != null ) {
			// target must still be controlled by the player
			if ( m_Enemy && target.building.IsControlled == false && TutorialsManager.Instance.GetCurrentRunningTutorial() != TutorialsManager.Tutorial.TheGreatDefense)
				return false;
			
			// target must not be destroyed
			if ( target.building.Destroyed == true ) 
				return false;
		}
		
		return true;
	}

	public virtual IEnumerator StartAttack()
	{
		// Example: attackSpeed 2 and attacksPerCycle 1 give a 0.5 second wind-up before Attack;
		// the range check comes after the swing, so a started hit still lands.
		m_bAttacking = true;
		while(m_bAttacking){
			if(Time.time >= NextAttackTime){
				PlayAttack();
				yield return new WaitForSeconds(1f/attackSpeed/attacksPerCycle);
				var target = m_Squad.GetTarget();
				if(target != null){
					Attack();

				}
			}
			
			if(IsInAttackRange() == false)
				m_bAttacking = false;
			
			yield return new WaitForEndOfFrame();
		}
	}

	//-----------
	public virtual void Attack()
	{
		Squad.TargetObjective target = m_Squad.GetTarget();

		// A stunned unit can still play the swing, but it deals nothing.
		if( stunned || target == null ) return;

		// If both are set, the building is attacked.
		if ( target.building ) AttackBuilding( target.building );
		else if ( target.soldier )  AttackSoldier( target.soldier );
	}

	//-----------
	void AttackBuilding( Building building )
	{
		if ( !building ) return;
		if ( building.Destroyed == true ) return;

		// PERHAPS status effects?? Burn ice etc...
		float slotMultiplier = 1f;
		// Building classes not listed keep a multiplier of 1.
		switch ( building.buildingClass ) 
		{
		case eBuildingClass.GENERIC        : slotMultiplier = militaryMul; break;
		case eBuildingClass.RESOURCE       : slotMultiplier = economyMul; break;
		case eBuildingClass.DEFENCE        : slotMultiplier = defensiveMul; break;
		case eBuildingClass.WALL           : slotMultiplier = wallMul; break;
		case eBuildingClass.CONSTRUCTION   : slotMultiplier = constructionMul; break;
		case eBuildingClass.IMPORTANT      : slotMultiplier = importantMul; break;
		}

		// Example: militaryMul 1.5, enrage 0.2, enrage add 0 and sharpen 1.1 give 1.8, so
		// baseDamage 10 deals CeilToInt(18) = 18; the hit counts as critical only when the
		// multiplier is above 1.
		slotMultiplier = slotMultiplier + this.EnrageDamageInc + EnrageDamageIncAdd + (SharpenSwordsDamageInc - 1f); // assumes its initialized to 1
		
		int dmgAmt = Mathf.CeilToInt( baseDamage * slotMultiplier );
		bool crit = slotMultiplier > 1;
		for( int i = 0; i < AttackParticleEvents.Length; i++ ) {
			if( AttackParticleEvents[ i ] ) AttackParticleEvents[ i ].SetCritical( crit );
		}
		
		// CALICO_KONG deals area damage; every other type hits the single building, and only
		// SCALLYWAG gets SWORD as its weapon type here.
		if ( unitType != UnitTypes.CALICO_KONG ) {
		
			eWeaponTypes weaponType = eWeaponTypes.NONE;
			
			switch ( unitType ) {
			case UnitTypes.SCALLYWAG    :  weaponType = eWeaponTypes.SWORD; break;
			}
			
			if(bUseDamageEvents){
				for( int i = 0; i < DamageEvent.Length; i++ ){
					if( DamageEvent[ i ] ) DamageEvent[ i ].SetValues( building, dmgAmt, weaponType);
				}
			} else if( bUseProjectileEvents ) {
				for( int i = 0; i < ProjectileEvent.Length; i++ ) {
					// Projectile events receive baseDamage and area rather than the multiplied
					// dmgAmt.
					if( ProjectileEvent[ i ] != null ) ProjectileEvent[ i ].SetValues( building.cachedGameObject, this, baseDamage, area);
				}
			} else {
				building.Takehit(dmgAmt,this.cachedGameObject, weaponType);
			}
		} 
		else 
		{	
			if( bUseDamageEvents ) {
				for( int i = 0; i < DamageEvent.Length; i++ ) {
					if( DamageEvent[ i ] ) DamageEvent[ i ].SetValues( building.cachedGameObject, cachedTransform.position, baseDamage, area, eWeaponTypes.CANNON);
				}
			}
			else {
				new KongSmash( this.cachedGameObject, building.cachedTransform.position, area, baseDamage, "HurtSparks", 375f, true, true);
			}
		}
	}

	//-----------
	void AttackSoldier( BaseSoldierAI soldier )
	{
		if ( !soldier || soldier.isAlive == false ) return;

		// Knockback is 200, or 500 for CLUBBER.
		float kKnockBackUnits = 200f;
		if ( unitType == UnitTypes.CLUBBER ) kKnockBackUnits = 500f;

		if ( unitType == UnitTypes.CALICO_KONG  ) 
		{
			if( bUseDamageEvents ) {
				for( int i = 0; i < DamageEvent.Length; i++ ) {
					// Damage against soldiers is baseDamage times SharpenSwordsDamageInc,
					// truncated by the int cast; for example, 10 times 1.15 gives 11, and
					// building-class multipliers do not apply.
					if( DamageEvent[ i ] ) DamageEvent[ i ].SetValues( soldier.cachedGameObject, cachedTransform.position, (int)(baseDamage * SharpenSwordsDamageInc), area, eWeaponTypes.CANNON, kKnockBackUnits);
				}
			}
			else {
				new KongSmash( this.cachedGameObject, soldier.cachedTransform.position, area, baseDamage, "HurtSparks", 375f, true, true);
			}
		} 
		else 
		{
			eWeaponTypes meleeGunBasedOnType = eWeaponTypes.NONE;
			// COLONIAL_MELEE and SCALLYWAG hit soldiers with SWORD; other types use NONE.
			if ( unitType == UnitTypes.COLONIAL_MELEE || unitType == UnitTypes.SCALLYWAG ) {
				meleeGunBasedOnType = eWeaponTypes.SWORD;
			} 

			if( bUseDamageEvents ) {
				for( int i = 0; i < DamageEvent.Length; i++ ) {
					if( DamageEvent[ i ] ) DamageEvent[ i ].SetValues( soldier, (int)(baseDamage*SharpenSwordsDamageInc), meleeGunBasedOnType, kKnockBackUnits, false);
				}
			} else if( bUseProjectileEvents ) {
				for( int i = 0; i < ProjectileEvent.Length; i++ ) {
					if( ProjectileEvent[ i ] != null ) ProjectileEvent[ i ].SetValues( soldier.cachedGameObject, this, (int)(baseDamage * SharpenSwordsDamageInc), area, duration);
				}
			} else {
				soldier.Takehit( (int)(baseDamage * SharpenSwordsDamageInc), meleeGunBasedOnType,cachedGameObject, kKnockBackUnits);
			}
		}
	}

	//-----------
	//-----------
	public void PlayResponseSound()
	{
		// Every sound category passes its own last-played list by ref.
		PlaySound(ResponseSounds, ref m_LastResponseSound, SoundInterruptType.DontCare);
	}
	
	//-----------
	//-----------
	public void PlayAttackOrderSound()
	{
		PlaySound(AttackOrderSound, ref m_LastAttackOrderSound, SoundInterruptType.DontCare);
	}
	
	//-----------
	//-----------
	public void PlayActivationSound()
	{
		PlaySound(ActivationSounds, ref m_LastActivationSound, SoundInterruptType.DontCare);
	}
}
