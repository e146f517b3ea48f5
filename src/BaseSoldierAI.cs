/*
 * Base Unity component for combat units. It keeps static registries of player and enemy units,
 * loads stats from the unit, upgrade, buff, building and leader managers, and applies damage and
 * healing, which it records for replays or gates during playback. It also runs timed slowdown,
 * enrage and stun effects that rewrite walkSpeed and push it to the NavMeshAgent, picks targets
 * (the nearest unit in sight, or the building with the shortest navmesh path), and plays sounds.
 * Awake configures the agent and subscribes to BuffManager, and Start registers the unit and loads
 * enemy stats. Update expires timed effects, a lethal Takehit calls Remove to park and deactivate
 * the object, and OnDestroy undoes the subscription.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BaseSoldierAI : MonoBehaviour
{
    /// <summary>
    /// Bitmask of NavMesh areas units may walk on. The value -1 means not yet computed; the first
    /// Awake fills it and every instance shares it.
    /// </summary>
    public static int m_NavMeshLayer = -1;
    /// <summary>
    /// Walkable mask plus the Building area. IgnoreWalls swaps the agent to this mask so paths may
    /// cross building areas.
    /// </summary>
    public static int m_NavMeshLayerWithWalls = -1;

    private Transform _transform;
    /// <summary>
    /// Caches the Transform on first access. The `!_transform` test uses Unity's object bool, so a
    /// destroyed or unset reference triggers a fresh fetch.
    /// </summary>
    public Transform cachedTransform
    {
        get
        {
            if (!_transform)
            {
                _transform = transform;
            }

            return _transform;
        }
    }
    
    private GameObject _gameObject;
    public GameObject cachedGameObject
    {
        get
        {
            if (!_gameObject)
            {
                _gameObject = gameObject;
            }

            return _gameObject;
        }
    }

    /// <summary>
    /// Start fills this from child components and sets bUseDamageEvents when it finds at least one.
    /// </summary>
    public ActionDoDamage[] DamageEvent;
    protected ActionSpawnParticle[] AttackParticleEvents;
    public ActionFireProjectile[] ProjectileEvent;
    
    /// <summary>
    /// Start sets these to true when matching child action components exist; nothing in this class
    /// sets them back to false.
    /// </summary>
    protected bool bUseDamageEvents;
    protected bool bUseProjectileEvents;

    public int attacksPerCycle = 1;
    /// <summary>
    /// Start and LoadStats reset this to maxHitpoints. isAlive reads it as greater than zero, and
    /// every change to it is clamped to 0..maxHitpoints.
    /// </summary>
    public int m_iHitpoints = 100;  //current hitpoints
    public float AttackRange = 2.0f;

    //Stats
    public int maxHitpoints = 100;
    public int baseDamage = 10;
    public float attackSpeed = 1.0f;
    public float walkSpeed = 1.0f;
    /// <summary>
    /// LoadStats and LoadLeaderStats copy these multipliers from UnitStat; this class only stores
    /// them.
    /// </summary>
    public float militaryMul = 1.0f;
    public float economyMul = 1.0f;
    public float defensiveMul = 1.0f;
    public float wallMul = 1.0f;
    public float constructionMul = 1.0f;
    public float importantMul = 1.0f;
    public float duration = 1.0f;
    public float area = 1.0f;
    /// <summary>
    /// Incoming damage is multiplied by this only while mitigate is true. SetMitigate writes both,
    /// and 1.0 means no reduction.
    /// </summary>
    public float mitigation = 1.0f;
    /// <summary>
    /// Radius for unit and building targeting. It is compared squared against squared 2D distances,
    /// so 20 becomes 400.
    /// </summary>
    public float TargetingRange = 20.0f;
    public UnitTypes unitType = UnitTypes.SCOUNDRELL;
    /// <summary>
    /// The vest buff arrives as a multiplier, and the Amount field keeps the extra hit points it
    /// added to the stat value so OnApplyBuff can subtract them again.
    /// </summary>
    protected float KelpLarVestsHealthInc = 1.0f;
    protected int KelpLarVestsHealthIncAmount = 0;
    protected float SharpenSwordsDamageInc = 1.0f;
    /// <summary>
    /// Persistent enrage values set by the two-float OnApplyBuff. The Add variants come from the
    /// timed enrage and are zeroed in Update when its timer ends. Takehit scales damage by 1 +
    /// EnrageDamageTaken + EnrageDamageTakenAdd.
    /// </summary>
    protected float EnrageDamageInc = 0.0f;
    protected float EnrageDamageTaken = 0.0f;
    public float EnrageWalkSpeed = 1.0f;
    protected float EnrageDamageIncAdd = 0.0f;
    protected float EnrageDamageTakenAdd = 0.0f;

    /// <summary>
    /// Raised from Takehit when hit points reach zero, before the death particles and Remove.
    /// </summary>
    public static System.Action<BaseSoldierAI> UnitDied;
    /// <summary>
    /// Lazily created list of non-enemy units. Start adds each player unit, and GetClosestUnit
    /// reads it when fInvertLayer is true.
    /// </summary>
    public static List<BaseSoldierAI> PlayerInstances
    {
        get
        {
            if (playerInstances == null)
            {
                playerInstances = new List<BaseSoldierAI>();
            }

            return playerInstances;
        }
    }

    /// <summary>
    /// Adds a unit at most once; Contains is a linear scan, so duplicates are ignored.
    /// </summary>
    public static void AddPlayerInstance(BaseSoldierAI a)
    {
        if (playerInstances == null)
        {
            playerInstances = new List<BaseSoldierAI>();
        }

        if (playerInstances.Contains(a))
        {
            return;
        }

        playerInstances.Add(a);
    }

    /// <summary>
    /// Removes a registered unit and logs its name. A null list is replaced by an empty one first,
    /// so later reads never see null.
    /// </summary>
    public static void RemovePlayerInstance(BaseSoldierAI a)
    {
        if (playerInstances == null)
        {
            playerInstances = new List<BaseSoldierAI>();
        }

        if (!playerInstances.Contains(a))
        {
            return;
        }

        Debug.Log("removing " + a.name);

        playerInstances.Remove(a);
    }

    protected static List<BaseSoldierAI> playerInstances;

    /// <summary>
    /// Lazily created list of enemy units, read by GetClosestUnit when fInvertLayer is false.
    /// </summary>
    public static List<BaseSoldierAI> EnemyInstances
    {
        get
        {
            if (enemyInstances == null)
            {
                enemyInstances = new List<BaseSoldierAI>();
            }

            return enemyInstances;
        }
    }

    public static void AddEnemyInstance(BaseSoldierAI a)
    {
        if (enemyInstances == null)
        {
            enemyInstances = new List<BaseSoldierAI>();
        }

        if (enemyInstances.Contains(a))
        {
            return;
        }

        enemyInstances.Add(a);
    }

    public static void RemoveEnemyInstance(BaseSoldierAI a)
    {
        if (enemyInstances == null)
        {
            enemyInstances = new List<BaseSoldierAI>();
        }

        if (!enemyInstances.Contains(a))
        {
            return;
        }

        Debug.Log("removing " + a.name);

        enemyInstances.Remove(a);
    }

    protected static List<BaseSoldierAI> enemyInstances;

    public bool isAlive
    {
        get { return m_iHitpoints > 0; }
    }

    public bool IsCheering()
    {
        return cheering;
    }

    public NavMeshAgent GetNavAgent()
    {
        return navAgent;
    }

    public bool IsLeader()
    {
        // A unit counts as a leader when LeaderManager maps its type to a non-negative index.
        return LeaderManager.LeaderTypeToIndex(unitType) >= 0;
    }

    public bool IsEnemy()
    {
        return m_Enemy;
    }

    public void SetEnemy(bool enemy)
    {
        m_Enemy = enemy;
    }

    /// <summary>
    /// In ROUND_OF_BATTLE and FRIEND_STRONGHOLD levels every unit counts as defensive; elsewhere
    /// only enemies do. Defensive units target only units they can see, skip retreating ones, and
    /// never pick buildings.
    /// </summary>
    public bool isDefensiveUnit
    {
        get
        {
            if (GameManager.Instance.CurrentLevel.LevelType == LevelType.ROUND_OF_BATTLE 
            || GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_STRONGHOLD)
            {
                return true;
            }

            return m_Enemy;
        }
    }

    protected bool m_bAttacking = false;
    public bool mitigate;
    public bool stunned;
    protected bool cheering;
    protected bool m_bDead = false;
    protected NavMeshAgent navAgent;
    protected SoldierAnimations anims;
    protected HealthBar healthBar;
    /// <summary>
    /// Slowdown state. Update counts the timer down and on expiry divides walkSpeed by
    /// walkSlowdownFactor to undo the slow.
    /// </summary>
    private bool walkSlowdown = false;
    private float walkSlowdownTimer = 0.0f;
    private float walkSlowdownFactor = 1.0f;
    private float originalWalkSpeed = 1.0f;
    /// <summary>
    /// Timed enrage state, handled the same way: Update divides walkSpeed by enrageSpeedFactor when
    /// enrageTimer runs out.
    /// </summary>
    private bool enrageActive = false;
    private float enrageSpeedFactor = 1.0f;
    private float enrageTimer = 0.0f;
    /// <summary>
    /// GetClosestBuilding sets this when an enemy unit meets a controlled building; this class
    /// never clears it.
    /// </summary>
    public bool attackControlledTower;

    public GameObject PoofParticle;
    public GameObject DeathParticle;
    public GameObject AttackSequence;
    protected bool m_bSpecialAttacking = false;

    public bool m_Enemy;

    // flag indicates if we are now controlling by MeshMerge component
    private bool isMerged = false;
    /// <summary>
    /// Read-only in effect: the setter ignores assignments, and only SetMerged turns the flag on.
    /// </summary>
    public bool merged
    {
        get
        {
            return isMerged;
        }
        set
        {
            // make it unsettable
        }
    }
    /// <summary>
    /// Merger that owns this unit's combined mesh. Remove and Revive toggle its visibility, and
    /// OnDestroy removes the mesh from it.
    /// </summary>
    private MeshMerger meshMerger = null;

    public bool ignoringWalls;

    /// <summary>
    /// Marks the unit as merged and stores the merger; nothing in this class clears the flag.
    /// </summary>
    public virtual void SetMerged(MeshMerger merger = null)
    {
        isMerged = true;
        meshMerger = merger;
    }
  
    public virtual void Awake()
    {
        // Because the field is static, only the first Awake computes it. The area index becomes a
        // single bit, so index 0 gives mask 1.
        if (m_NavMeshLayer == -1)
        {
            m_NavMeshLayer = 1 << NavMesh.GetAreaFromName("Walkable");
        }

        if (m_NavMeshLayerWithWalls == -1)
        {
            m_NavMeshLayerWithWalls = 1 << NavMesh.GetAreaFromName("Walkable");
            // The & 31 keeps the shift count within 0..31. GetAreaFromName returns -1 for an
            // unknown name, and -1 & 31 is 31.
            m_NavMeshLayerWithWalls |= (1 << (NavMesh.GetAreaFromName("Building") & 31));
        }

        // These are global NavMesh settings written from every unit's Awake; the checks skip the
        // write when the value already matches.
        if (NavMesh.avoidancePredictionTime != 0.5f)
        {
            NavMesh.avoidancePredictionTime = 0.5f;
        }

        if (NavMesh.pathfindingIterationsPerFrame != 200)
        {
            NavMesh.pathfindingIterationsPerFrame = 200;
        }

        navAgent = GetComponent<NavMeshAgent>();

        if (navAgent)
        {
            // Huge angular speed and acceleration make the agent turn and reach full speed almost
            // at once. With autoRepath off, a path changes only when code sets a new destination,
            // and off-mesh links are not crossed automatically.
            navAgent.angularSpeed = 1000.0f;
            navAgent.acceleration = 1000.0f;
            navAgent.stoppingDistance = 0.1f;
            navAgent.autoBraking = false;
            navAgent.autoRepath = false;
            navAgent.autoTraverseOffMeshLink = false;
            // Uses the inspector walkSpeed for now; LoadStats and LoadLeaderStats later overwrite
            // the agent speed.
            navAgent.speed = walkSpeed;
            navAgent.areaMask = m_NavMeshLayer;
        }

        CapsuleCollider col = GetComponent<CapsuleCollider>();
        CharacterController controller = GetComponent<CharacterController>();

        // A CharacterController is replaced by a trigger CapsuleCollider with the same radius,
        // height and center; an existing CapsuleCollider is kept as is. The controller is disabled
        // before Destroy because Destroy takes effect only at the end of the frame.
        if (controller)
        {
            if (col == null)
            {
                col = cachedGameObject.AddComponent<CapsuleCollider>();
                col.radius = controller.radius;
                col.height = controller.height;
                col.center = controller.center;
                col.isTrigger = true;
            }

            controller.enabled = false;
            Destroy(controller);
        }

        // Unsubscribed in OnDestroy. The delegate type of the event decides which OnApplyBuff
        // overload binds here.
        BuffManager.OnPlayerStateChanged += OnApplyBuff;
    }

    public virtual void Start()
    {
        if (navAgent)
        {
            // Warp places the agent at the transform's current position, so a unit moved before
            // Start begins on the navmesh there.
            navAgent.Warp(cachedTransform.position); 
        }

        // Clears any slowdown and records the base speed that Slowdown and LoadStats later
        // overwrite.
        walkSlowdown = false;
        walkSlowdownTimer = 0.0f;
        originalWalkSpeed = walkSpeed;
        
        // Starts at full health. Enemies then overwrite both values through LoadStats below.
        m_iHitpoints = maxHitpoints;

        AttackParticleEvents = GetComponentsInChildren<ActionSpawnParticle>();

        DamageEvent = GetComponentsInChildren<ActionDoDamage>();
        if (DamageEvent != null && DamageEvent.Length > 0)
        {
            bUseDamageEvents = true;
        }

        ProjectileEvent = GetComponentsInChildren<ActionFireProjectile>();
        if (ProjectileEvent != null && ProjectileEvent.Length > 0)
        {
            bUseProjectileEvents = true;
        }

        //Attempt to find animation component
        anims = GetComponent<SoldierAnimations>();

        // Enemies load stats for their unitType with no upgrades and no building bonus. Player
        // units keep their inspector stats here until LoadStats or LoadLeaderStats is called.
        if (m_Enemy)
        {
            AddEnemyInstance(this);
            LoadStats(unitType, null, false);

        }
        else
        {
            AddPlayerInstance(this);
        }
        
    }
    
    /// <summary>
    /// Expires timed effects. Example: walkSpeed 2 and Slowdown(0.5, 3) give speed 1, and after 3
    /// seconds Update restores 1 / 0.5 = 2. While stunned, the agent speed is left at 0 and UnStun
    /// writes walkSpeed later.
    /// </summary>
    private void Update()
    {
        if (walkSlowdown)
        {
            walkSlowdownTimer -= Time.deltaTime;
            if (walkSlowdownTimer <= 0)
            {
                //Restore movespeed
                walkSpeed /= walkSlowdownFactor;
                if (navAgent && !stunned)
                {
                    navAgent.speed = walkSpeed;
                }

                walkSlowdown = false;
            }
        }

        // Enrage expiry works the same way: a factor of 1.5 turns 2 into 3 and back to 2. Both
        // enrage damage additions are also cleared.
        if (enrageActive)
        {
            enrageTimer -= Time.deltaTime;
            if (enrageTimer <= 0)
            {
                //Restore movespeed
                walkSpeed /= enrageSpeedFactor;
                if (navAgent && !stunned)
                {
                    navAgent.speed = walkSpeed;
                }

                EnrageDamageIncAdd = 0.0f;
                EnrageDamageTakenAdd = 0.0f;
                enrageActive = false;
            }
        }
    }

    /// <summary>
    /// Runs after movement so the health bar follows the unit's final position. The bar is placed
    /// at the screen projection of a point 1.5 units above the unit, with z flattened to 0.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (healthBar != null && healthBar.cachedGameObject.activeSelf)
        {
            Vector3 posOnScreen = ToolKit.GetPositionOnScreen(cachedTransform.position + Vector3.up * 1.5f);
            healthBar.cachedTransform.localPosition = new Vector3(posOnScreen.x, posOnScreen.y, 0f);
        }
    }

    /// <summary>
    /// Parks the unit far away and hides its health bar, merged mesh and shadow. It then
    /// deactivates the object, adds "_destroyed" to its name, sets its layer to 0 and disables this
    /// script. The object is not destroyed, so Revive can show it again, and it stays in the static
    /// instance lists.
    /// </summary>
    public virtual void Remove()
    {
        if (healthBar != null && healthBar.cachedGameObject.activeInHierarchy)
        {
            NGUITools.SetActive(healthBar.cachedGameObject, false);
        }

        cachedTransform.position = new Vector3(-2000f, -2000f, -2000f);

        // resetup merged meshes
        if (meshMerger != null)
        {
            meshMerger.SetVisible(cachedGameObject, false);
        }

        UnitShadow shadow = GetComponent<UnitShadow>();
        if (shadow && shadow.skinnedMeshRenderer)
        {
            shadow.skinnedMeshRenderer.enabled = false;
        }

        cachedGameObject.SetActive(false);
        cachedGameObject.name += "_destroyed";
        cachedGameObject.layer = 0;
        enabled = false;
    }

    /// <summary>
    /// Reverses the visibility changes of Remove and re-enables the object and the script. Hit
    /// points, the dead flag, name, layer and position are not touched here.
    /// </summary>
    public virtual void Revive()
    {
        if (meshMerger != null)
        {
            meshMerger.SetVisible(cachedGameObject, true);
        }

        UnitShadow shadow = GetComponent<UnitShadow>();
        if (shadow && shadow.skinnedMeshRenderer)
        {
            shadow.skinnedMeshRenderer.enabled = true;
        }

        if (healthBar != null && !healthBar.cachedGameObject.activeInHierarchy)
        {
            NGUITools.SetActive(healthBar.cachedGameObject, true);
        }

        cachedGameObject.SetActive(true);
        enabled = true;
    }

    /// <summary>
    /// Undoes the Awake subscription, destroys the health bar object this unit created, and takes
    /// the mesh out of the merger.
    /// </summary>
    protected virtual void OnDestroy()
    {
        BuffManager.OnPlayerStateChanged -= OnApplyBuff;

        if (healthBar != null)
        {
            Destroy(healthBar.cachedGameObject);
        }

        if (meshMerger != null)
        {
            meshMerger.RemoveMesh(cachedGameObject);
        }
    }

    /// <summary>
    /// Builds stats from UnitManager's UnitStat for inType. It adds upgrade amounts from the
    /// optional per-type upgrade levels and buff bonuses, and building bonuses when
    /// inUsesBuildingBonus is true. It then resets current hit points to the new maximum, so
    /// calling it mid-fight fully heals the unit.
    /// </summary>
    public void LoadStats(UnitTypes inType, Dictionary<UnitTypes, Dictionary<UpgradeType, int>> inInstanceUpgrades, bool inUsesBuildingBonus)
    {
        Dictionary<UpgradeType, int> upgradeList = null;

        if (inInstanceUpgrades != null && inInstanceUpgrades.ContainsKey(inType))
        {
            upgradeList = inInstanceUpgrades[inType];
        }

        int damageUpgrade = 0;
        float movementSpeedUpgrade = 0;
        int hitpointsUpgrade = 0;

        // Each upgrade type is looked up on its own. A missing level, or a level with no
        // UpgradeStat, leaves that bonus at 0.
        if (upgradeList != null)
        {
            if (upgradeList.ContainsKey(UpgradeType.Damage))
            {
                UpgradeStat upgrade = UnitManager.Instance.GetUpgradeStat(inType, UpgradeType.Damage, upgradeList[UpgradeType.Damage]);

                if (upgrade != null)
                {
                    damageUpgrade = upgrade.amount;
                }
            }

            if (upgradeList.ContainsKey(UpgradeType.Hitpoints))
            {
                UpgradeStat upgrade = UnitManager.Instance.GetUpgradeStat(inType, UpgradeType.Hitpoints, upgradeList[UpgradeType.Hitpoints]);

                if (upgrade != null)
                {
                    hitpointsUpgrade = upgrade.amount;
                }
            }

            if (upgradeList.ContainsKey(UpgradeType.MovementSpeed))
            {
                UpgradeStat upgrade = UnitManager.Instance.GetUpgradeStat(inType, UpgradeType.MovementSpeed, upgradeList[UpgradeType.MovementSpeed]);

                if (upgrade != null)
                {
                    movementSpeedUpgrade = upgrade.amount;
                }
            }
        }

        UnitStat stats = UnitManager.Instance.GetUnitStats(inType);
        if (stats != null)
        {
            AttackRange = stats.attackRange;
            
            // Example: stats.maxHitpoints 100 with a buff multiplier of 1.2 gives (int)120 - 100 =
            // 20 extra hit points. Without a BuffManager, the values from earlier calls or the
            // defaults (1.0 and 0) stay.
            if(BuffManager.Instance)
            {
                KelpLarVestsHealthInc = BuffManager.Instance.GetBuffPercentage(!IsEnemy(), BuffID.KELPLAR_VESTS);
                KelpLarVestsHealthIncAmount = (int)((float)stats.maxHitpoints * KelpLarVestsHealthInc) - stats.maxHitpoints;
            }

            // Hit points and damage are scaled by BuildingManager multipliers. Speed adds the
            // upgrade as a percentage plus the gear bonus as a fraction: base 2, upgrade 10 and
            // gear 0.05 give 2 + 0.2 + 0.1 = 2.3.
            if (inUsesBuildingBonus)
            {
                maxHitpoints = (int)((float)stats.maxHitpoints * BuildingManager.Instance.GetUnitHitpointBonus(inType)) + KelpLarVestsHealthIncAmount + hitpointsUpgrade;
                baseDamage = (int)((float)stats.damage * BuildingManager.Instance.GetUnitDamageBonus(inType)) + damageUpgrade;
                float movementSpeedCardBonus = stats.walkSpeed * (movementSpeedUpgrade / 100.0f);
                float movementSpeedGearBonus = (stats.walkSpeed) * BuildingManager.Instance.GetMovementSpeedBonus();
                walkSpeed = stats.walkSpeed + movementSpeedCardBonus + movementSpeedGearBonus;
                originalWalkSpeed = walkSpeed;
                if (navAgent)
                {
                    navAgent.speed = walkSpeed;
                }
            }
            else
            {
                // Without building bonuses the upgrades apply directly: speed 2 with a 10 percent
                // upgrade gives 2 * 1.1 = 2.2.
                maxHitpoints = stats.maxHitpoints + KelpLarVestsHealthIncAmount + hitpointsUpgrade;
                baseDamage = stats.damage + damageUpgrade;
                walkSpeed = stats.walkSpeed * (1.0f + (movementSpeedUpgrade / 100.0f));
                originalWalkSpeed = walkSpeed;
                if (navAgent)
                {
                    navAgent.speed = walkSpeed;
                }
            }

            attackSpeed = stats.attackSpeed;
            militaryMul = stats.militaryMul;
            economyMul = stats.economyMul;
            defensiveMul = stats.defensiveMul;
            wallMul = stats.wallMul;
            constructionMul = stats.constructionMul;
            importantMul = stats.importantMul;

            if(BuffManager.Instance)
            {
                SharpenSwordsDamageInc = BuffManager.Instance.GetBuffPercentage(!IsEnemy(), BuffID.SHARPEN_SWORDS);
            }
            duration = stats.duration;
            area = stats.area;
            unitType = inType;
            m_iHitpoints = maxHitpoints;
        }
        else
        {
            // When no UnitStat exists for the type, every field keeps its old value and only a
            // warning is logged.
            Debug.LogWarning("Failed to load UnitStats! Invalid UnitType (" + inType.ToString());
        }
    }

    public void LoadLeaderStats()
    {
        // Overload that reads the leader's damage, speed and hit points from LeaderManager.
        LoadLeaderStats(LeaderManager.Instance.Leader_Damage, LeaderManager.Instance.Leader_Speed, LeaderManager.Instance.Leader_Hitpoints);
    }

    /// <summary>
    /// Scales the given hit points and damage by the leader buff percentages and truncates them to
    /// int; 100 hit points at 1.25 give 125. The card bonus term evaluates to 0, so walkSpeed
    /// equals inSpeed.
    /// </summary>
    public void LoadLeaderStats(int inDamage, float inSpeed, int inHitpoints)
    {
        UnitTypes type = LeaderManager.Instance.Leader;

        int damage = inDamage;
        float speed = inSpeed;
        int hitpoints = inHitpoints;

        float damagePercents = LeaderManager.Instance.GetLeaderDamageBuffPercents(type);
        float hitpointsPercents = LeaderManager.Instance.GetLeaderHitpointsBuffPercents(type);

        maxHitpoints = (int)((float)hitpoints * hitpointsPercents);
        baseDamage = (int)((float)damage * damagePercents);
        float movementSpeedCardBonus = 0 * (speed / 100.0f);
        walkSpeed = speed * (1.0f + movementSpeedCardBonus);
        originalWalkSpeed = walkSpeed;
        if (navAgent)
        {
            navAgent.speed = walkSpeed;
        }
        m_iHitpoints = maxHitpoints;

        float armorPercents = LeaderManager.Instance.GetLeaderArmorBuffPercents(type);
        // An armor percent below 1 turns mitigation on: 0.8 means hits deal 80 percent. At 1.0 or
        // above, mitigation is off and the multiplier resets to 1.
        SetMitigate(armorPercents, (armorPercents < 1.0f));

        // The remaining stats still come from UnitManager for the leader type. If they are
        // missing, hit points, damage and speed have already been applied and only an error is
        // logged.
        UnitStat stats = UnitManager.Instance.GetUnitStats(type);
        if (stats != null)
        {
            AttackRange = stats.attackRange;
            attackSpeed = stats.attackSpeed;
            militaryMul = stats.militaryMul;
            economyMul = stats.economyMul;
            defensiveMul = stats.defensiveMul;
            wallMul = stats.wallMul;
            constructionMul = stats.constructionMul;
            importantMul = stats.importantMul;
            duration = stats.duration;
            area = stats.area;
            unitType = type;

            Debug.Log("leader type: " + type + ", weapon stats: " + stats);
        }
        else
        {
            Debug.LogError("Failed to load UnitStats! Invalid UnitType (" + type.ToString());
        }
    }

    /// <summary>
    /// Applies the slowdown.
    /// Only one slowing effect is active at a time; further hits extend its duration.
    /// </summary>
    /// <param name='inFactor'>
    /// Speed multiplier.
    /// </param>
    /// <param name='inDuration'>
    /// Duration in seconds.
    /// </param>
    public virtual void Slowdown(float inFactor, float inDuration)
    {
        // Duration always stacks, even while a slow is active. Only the first factor applies:
        // Slowdown(0.5, 2) followed by Slowdown(0.3, 1) leaves half speed for 3 seconds.
        walkSlowdownTimer += inDuration;

        if (walkSlowdown)
        {
            return;
        }

        // Overwrites the speed recorded by Start or LoadStats with the pre-slow speed.
        originalWalkSpeed = walkSpeed;

        //slow
        walkSpeed *= inFactor;
        walkSlowdownFactor = inFactor;

        walkSlowdown = true;

        if (navAgent && !stunned)
        {
            navAgent.speed = walkSpeed;
        }
    }

    public virtual void Takehit(int inDmg, eWeaponTypes inType, GameObject instigator = null, float inEffectLifetime = 0.0f, bool inForceTakeHit = false)
    {
        // Hits are ignored when the unit is already dead or the raid is over. During playback they
        // are ignored too, unless inForceTakeHit marks a replayed hit.
        if (m_bDead)
        {
            return;
        }

        if (RaidManager.Instance.IsRaidOver())
        {
            return;
        }

        if (ReplayManager.Instance.IsPlayingPlayback() && !inForceTakeHit)
        {
            return;
        }

        // The health bar is created on the first hit, colored by side, and kept until OnDestroy.
        if (healthBar == null && GUIManager.Instance != null)
        {
            healthBar = GUIManager.Instance.AddHealthBar(m_Enemy ? Color.red : Color.green, 0, maxHitpoints, m_iHitpoints);
        }

        // The enrage and mitigation multipliers apply only outside playback, since recorded damage
        // already includes them. Example: 0.2 + 0.1 taken gives 1.3, so 10 becomes 13, then
        // mitigation 0.8 gives (int)10.4 = 10.
        float damageIncrease = 1.0f + EnrageDamageTaken + EnrageDamageTakenAdd;
        if(damageIncrease > 1.0f && !ReplayManager.Instance.IsPlayingPlayback())
        {
            inDmg = (int)(inDmg * damageIncrease);
        }

        if (mitigate && !ReplayManager.Instance.IsPlayingPlayback())
        {
            inDmg = (int)(mitigation * inDmg);
        }

        // The result is clamped to 0..maxHitpoints, so a negative inDmg heals up to the maximum.
        m_iHitpoints = Mathf.Clamp((m_iHitpoints - inDmg), 0, maxHitpoints);
		
		// During playback only a hit of 99999 or more can kill. Lethal hits are recorded as 99999
		// below, so replays kill exactly the units that died in the recording.
		if(ReplayManager.Instance.IsPlayingPlayback() && m_iHitpoints <= 0 && inDmg < 99999) {
			m_iHitpoints = 1;
		}

        UpdateHealthBar();

        if (ReplayManager.Instance.IsRecording())
        {
            ReplayManager.Instance.AddEvent(new TakeHitUnitEvent(cachedGameObject, m_iHitpoints <= 0 ? 99999 : inDmg, inType, inEffectLifetime));
        }

        if (m_iHitpoints <= 0)
        {
            // Updates the raid counters: an enemy increments the kill count and is decremented
            // from the enemy tally, while a player unit is decremented by its type. UnitDied
            // listeners run before Remove.
            if(!m_bDead)
            {
                if(RaidManager.Instance != null)
                {
                    if(IsEnemy())
                    {
                        RaidManager.Instance.KillEnemyUnit(RaidManager.Instance.NumEnemyUnitsKilled + 1);
                        RaidManager.Instance.DecrementEnemyUnit(this);
                    }
                    else
                    {
                        RaidManager.Instance.DecrementSoldierUnit(unitType);
                    }
                }

                if(UnitDied != null)
                {
                    UnitDied(this);
                }
            }

            if (DeathParticle != null)
            {
                ObjectPoolManager.CreatePooledParticle(DeathParticle, cachedTransform.position, cachedTransform.rotation, 1.0f);
            }

            if (PoofParticle != null)
            {
                ObjectPoolManager.CreatePooledParticle(PoofParticle, cachedTransform.position, cachedTransform.rotation, 1.0f);
            }

            // Lets a new leader be spawned after this one dies.
            if(LeaderManager.Instance.UnitIsLeader(unitType))
            {
                SquadManager.Instance.IsLeaderSpawned = false;
            }

            // Set before Remove so any later Takehit or Heal returns immediately.
            m_bDead = true;

            Remove();
            
        }
        else
        {
            PlayTakeHitSound();
        }
    }

    /// <summary>
    /// Does nothing for dead units or units at full health. Overhealing is capped at maxHitpoints,
    /// and the recorded event stores the resulting hit points rather than the amount.
    /// </summary>
    public virtual void Heal(int inDmg, GameObject inInstigator = null, bool inForceHealing = false)
    {
        if (m_bDead)
        {
            return;
        }

        if (m_iHitpoints >= maxHitpoints)
        {
            return;
        }

        if (ReplayManager.Instance.IsPlayingPlayback() && !inForceHealing)
        {
            return;
        }

        if (healthBar == null && GUIManager.Instance != null)
        {
            healthBar = GUIManager.Instance.AddHealthBar(m_Enemy ? Color.red : Color.green, 0, maxHitpoints, m_iHitpoints);
        }

        m_iHitpoints = Mathf.Min((m_iHitpoints + inDmg), maxHitpoints);
        UpdateHealthBar();

        if (ReplayManager.Instance.IsRecording())
        {
            ReplayManager.Instance.AddEvent(new HealUnitEvent(cachedGameObject, m_iHitpoints));
        }

        PlayHealingSound();
    }

    /// <summary>
    /// Returns the nearest registered SquadMemberAI within TargetingRange, or null. fInvertLayer
    /// picks the player list, otherwise the enemy list, and entries that are not SquadMemberAI are
    /// skipped.
    /// </summary>
    protected BaseSoldierAI GetClosestUnit(bool fInvertLayer, bool fVisibleOnly = false, bool fTargetAir = false)
    {      
        List<BaseSoldierAI> instances = null;

        if (fInvertLayer)
        {
            instances = PlayerInstances;    //If looking for turrets etc, get players thats being targeted.
        }
        else
        {
            instances = EnemyInstances;     //If player, get turrets targeting him         
        }

        if (instances == null || instances.Count <= 0)
        {
            return null;
        }

        // Both scoundrel types may always target AirUnitAI units, whatever the caller passed.
        if ((unitType == UnitTypes.SCOUNDRELL || unitType == UnitTypes.EVIL_SCOUNDREL))
        {
            fTargetAir = true;
        }

        // Defensive units always need line of sight to a target.
        if(isDefensiveUnit)
        {
            fVisibleOnly = true;
        }

        int i = 0;
        float dist = 0;
        float bestDist = float.MaxValue;
        float rangeSq = TargetingRange * TargetingRange;
        BaseSoldierAI closest = null;

        SquadMemberAI tmpUnit = null;
        Vector3 pos = cachedTransform.position;

        for (i = 0; i < instances.Count; i++)
        {
            tmpUnit = instances[i] as SquadMemberAI;
            if(!tmpUnit)
            {
                continue;
            }
            
            // Skips, in this order, air units when not allowed, retreating targets for defensive
            // units, and inactive objects.
            if (!fTargetAir && tmpUnit.GetType() == typeof(AirUnitAI))
            {
                continue;
            }

            if (isDefensiveUnit && tmpUnit.GetCurrentState() == SquadMemberAI.States.Retreat)
            {
                continue;
            }
                
            if(!tmpUnit.cachedGameObject.activeInHierarchy)
            {
                continue;
            }

            // Squared 2D distance, so it can be compared with rangeSq without a square root.
            dist = ToolKit.SqrDistance2D(pos, tmpUnit.cachedTransform.position);

            //Ignore objects that are out of range
            if (dist > rangeSq)
            {
                continue;
            }

            // CanSee, which performs a capsule cast, runs only for candidates nearer than the
            // current best, which keeps casts to a minimum.
            if (dist < bestDist)
            {
                //Only targets we can see and that is in range
                if (fVisibleOnly)
                {
                    if (!CanSee(tmpUnit))
                    {
                        continue;
                    }
                }

                bestDist = dist;
                closest = tmpUnit;
            }
        }

        return closest;
    }

    /// <summary>
    /// True when the unit is alive, within TargetingRange in 2D, and no non-defensive Building
    /// collider on the Ground layer lies along the way to it.
    /// </summary>
    protected bool CanSee(BaseSoldierAI inUnit)
    {
        if((inUnit == null || inUnit.m_bDead))
        {
            return false;
        }

        float dist = ToolKit.SqrDistance2D(cachedTransform.position, inUnit.cachedTransform.position);
        float rangeSq = TargetingRange * TargetingRange;

        if (dist > rangeSq)
        {
            return false;
        }

        Vector3 _Start = cachedTransform.position;
        Vector3 _End = inUnit.cachedTransform.position;
        Vector3 dir = _End - _Start;
        float dirLength = dir.magnitude;
        Ray ray = new Ray(_Start, dir.normalized);

        int layerMask = 1 << LayerMask.NameToLayer("Ground");
        // The capsule runs from 1 unit below to 2 units above this unit, has radius 0.15, and is
        // swept toward the target for the full distance.
        Vector3 p1 = _Start + Vector3.down;
        Vector3 p2 = _Start + Vector3.up * 2.0f;
        RaycastHit[] hits = Physics.CapsuleCastAll(p1, p2, .15f, dir.normalized, dirLength, layerMask);

        for (int i = 0; i < hits.Length; i++)
        {
            Collider col = hits[i].collider;

            if (!col || !col.enabled)
            {
                continue;
            }

            // Colliders without a Building are ignored and defensive buildings never block. The
            // first other building hit blocks sight and draws a red debug line.
            Building building = col.GetComponent<Building>();
            if (building != null)
            {
                DefensiveBuilding defensiveBuilding = building as DefensiveBuilding;
                if (defensiveBuilding)
                {
                    continue;
                }
                
                Debug.DrawLine(_Start, hits[i].point, Color.red, 0.2f, false);
                return false;
            }
        }
        
        Debug.DrawLine(_Start, _Start + dir, Color.green, 0.1f, false);
        return true;
    }

    /// <summary>
    /// Returns the building this unit should target, or null for defensive units. Distance is
    /// navmesh path length when the unit has an agent, and squared 2D distance otherwise; the kind
    /// never mixes within one call.
    /// </summary>
    protected Building GetClosestBuilding(bool inClampRange, bool fIgnoreWalls = false, bool inAllowEnemyBuildings = true, bool inAllowAlliedBuildings = true, bool inIgnoreAttackable = false)
    {
        if(isDefensiveUnit)
        {
            return null;
        }

        List<Building> instances = Building.AllInstances;

        if (instances.Count <= 0)
        {
            return null;
        }

        // Same Walkable plus Building mask as m_NavMeshLayerWithWalls, rebuilt locally for
        // sampling and path queries.
        int layerMask = 1 << NavMesh.GetAreaFromName("Walkable");
        layerMask |= (1 << (NavMesh.GetAreaFromName("Building") & 31));

        NavMeshPath path = new NavMeshPath();
        Vector3 startPos = cachedTransform.position;
        float bestDist = float.MaxValue;
        float rangeSq = TargetingRange * TargetingRange;
        Building closest = null;
        bool canNavigate = (navAgent != null);
        bool tmpAllowEnemyBuildings = inAllowEnemyBuildings;
        bool tmpAllowAlliedBuildings = inAllowAlliedBuildings;
        float distSq = 0.0f;

        for (int i = 0; i < instances.Count; i++)
        {
            Building building = instances[i];

            if (building == null)
            {
                continue;
            }

            if (building.buildingType == eBuildingType.BRAWL_MERMAID)
            {
                continue;
            }

            if(!building.cachedGameObject.activeInHierarchy)
            {
                continue;
            }

            //Allow targeting controlled towers
            if (m_Enemy && building.IsControlled)
            {
                inAllowEnemyBuildings = !tmpAllowEnemyBuildings;
                inAllowAlliedBuildings = !tmpAllowAlliedBuildings;
            }
            else
            {
                inAllowEnemyBuildings = tmpAllowEnemyBuildings;
                inAllowAlliedBuildings = tmpAllowAlliedBuildings;
            }

            if (!inIgnoreAttackable && !building.Attackable())
            {
                continue;
            }

            // A building with enemyBuilding set passes only when allied buildings are allowed, and
            // one without it only when enemy buildings are allowed.
            if (building.enemyBuilding && !inAllowAlliedBuildings)
            {
                continue;
            }

            if (!building.enemyBuilding && !inAllowEnemyBuildings)
            {
                continue;
            }

            if (building.Destroyed || (fIgnoreWalls && building.buildingClass == eBuildingClass.WALL))
            {
                continue;
            }

            // Defensive buildings are never returned, whatever the flags say.
            if (building.GetComponent<DefensiveBuilding>() != null)
            {
                continue;
            }

            Vector3 buildingPos = building.cachedTransform.position;

            float tempDist = Mathf.Infinity;

            //Find building within range
            if (canNavigate)
            {
                //Find closest postion of building and check
                NavMeshHit hit;
                // Snaps the building position to the navmesh, searching within 0.25 units first
                // and 4 units only if that fails. Buildings with no navmesh nearby are skipped.
                if (!NavMesh.SamplePosition(buildingPos, out hit, 0.25f, layerMask) && !NavMesh.SamplePosition(buildingPos, out hit, 4.0f, layerMask))
                {
                    continue;
                }

                buildingPos = hit.position;

                if (inClampRange)
                {
                    distSq = ToolKit.SqrDistance2D(startPos, buildingPos);

                    //Ignore objects that are out of range
                    if (distSq > rangeSq)
                    {
                        continue;
                    }
                }

                if (!NavMesh.CalculatePath(startPos, buildingPos, layerMask, path))
                {
                    continue;
                }

                if (path.status == NavMeshPathStatus.PathInvalid)
                {
                    continue;
                }

                // Path length, not a squared value, because this branch compares walking
                // distances.
                tempDist = ToolKit.GetPathLength(path);
            }
            else
            {
                //No navmesh component. Simple raw distance check
                tempDist = ToolKit.SqrDistance2D(startPos, buildingPos);

                if (inClampRange && tempDist > rangeSq)
                {
                    //Ignore objects that are out of range
                    continue;
                }
            }

            //Check if this position is closer than previous targets
            if (tempDist < bestDist)
            {
                bestDist = tempDist;
                closest = building;
            }

            // A controlled building overrides distance for enemy units. Because this runs after
            // the distance test, the last controlled building in the list wins.
            if(building.IsControlled && m_Enemy)
            {
                attackControlledTower = true;
                closest = building;
            }
        }

        return closest;
    }

    /// <summary>
    /// Unlike Heal, this works on dead or full units and accepts negative amounts, clamping the
    /// result to 0..maxHitpoints. It records the absolute hit points for replay.
    /// </summary>
    public virtual void AddHitpoints(int inAmount, bool inForceHealing = false)
    {
        if (ReplayManager.Instance.IsPlayingPlayback() && !inForceHealing)
        {
            return;
        }

        int newAmount = Mathf.Clamp(m_iHitpoints + inAmount, 0, maxHitpoints);
        Debug.Log("adding hitpoints to: " + newAmount);
        m_iHitpoints = newAmount;

        if (ReplayManager.Instance.IsRecording())
        {
            ReplayManager.Instance.AddEvent(new HealUnitEvent(cachedGameObject, m_iHitpoints));
        }

        UpdateHealthBar();
    }
    
    public void UpdateHealthBar()
    {
        if (healthBar != null)
        {
            healthBar.UpdateBar(m_iHitpoints);
        }
    }

    /// <summary>
    /// Persistent damage and damage-taken percentages, added by Takehit to the base multiplier of
    /// 1.
    /// </summary>
    internal void OnApplyBuff(float inDamageBuffPercents, float inArmorBuffPercents)
    {
        EnrageDamageInc = inDamageBuffPercents;
        EnrageDamageTaken = inArmorBuffPercents;
    }

    /// <summary>
    /// Reacts only for an enemy unit with a player buff, or a player unit with a non-player buff.
    /// It then re-reads the percentage with GetBuffPercentage(!inIsPlayerBuff, ...).
    /// </summary>
    internal void OnApplyBuff(BuffID inID, bool isCancel, bool inIsPlayerBuff)
    {
        if(BuffManager.Instance != null)
        {
            if((IsEnemy() && inIsPlayerBuff) || (!IsEnemy() && !inIsPlayerBuff))
            {
                if(inID == BuffID.SHARPEN_SWORDS)
                {
                    SharpenSwordsDamageInc = BuffManager.Instance.GetBuffPercentage(!inIsPlayerBuff, BuffID.SHARPEN_SWORDS);
                }

                if(inID == BuffID.KELPLAR_VESTS)
                {
                    KelpLarVestsHealthInc = BuffManager.Instance.GetBuffPercentage(!inIsPlayerBuff, BuffID.KELPLAR_VESTS);
                    // When the vest buff is not a cancel, the extra hit points added by LoadStats
                    // come off maxHitpoints. Current hit points are clamped to the new maximum and
                    // the stored amount is zeroed.
                    if(!isCancel)
                    {
                        maxHitpoints -= KelpLarVestsHealthIncAmount;
                        if(m_iHitpoints > maxHitpoints)
                        {
                            m_iHitpoints = maxHitpoints;
                        }

                        KelpLarVestsHealthIncAmount = 0;
                    }
                }                
            }
        }
    }

    /// <summary>
    /// Timed enrage. The damage values are replaced on every call and the duration stacks. Only the
    /// first speed factor applies until Update ends the effect.
    /// </summary>
    internal void OnApplyBuff(float inDamageBuffPercents, float inArmorBuffPercents, float inSpeedBuffPercents, float inDuration)
    {
        EnrageDamageIncAdd = inDamageBuffPercents;
        EnrageDamageTakenAdd = inArmorBuffPercents;

        enrageTimer += inDuration;

        if (enrageActive)
        {
            return;
        }

        walkSpeed *= inSpeedBuffPercents;
        enrageSpeedFactor = inSpeedBuffPercents;

        enrageActive = true;

        if (navAgent && !stunned)
        {
            navAgent.speed = walkSpeed;
        }
    }

    /// <summary>
    /// With mitigate false, the multiplier is reset to 1 and the given value is dropped.
    /// </summary>
    public void SetMitigate(float mitigation, bool mitigate)
    {
        this.mitigate = mitigate;
        if (this.mitigate)
        {
            this.mitigation = mitigation;
        }
        else
        {
            this.mitigation = 1.0f;
        }
    }

    /// <summary>
    /// A stun cannot be extended or restarted while one is running.
    /// </summary>
    public void SetStunned(float fDuration)
    {
        if (!stunned)
        {
            StartCoroutine(Stun(fDuration));
        }
    }

    /// <summary>
    /// Freezes every legacy animation state and sets the agent speed to 0. The countdown advances
    /// only while stunned stays true, and UnStun runs when it reaches zero.
    /// </summary>
    IEnumerator Stun(float fDuration)
    {
        float time = fDuration;
        stunned = true;

        //Disable animations
        if (anims)
        {
            Animation legacyAnim = anims.GetComponent<Animation>();
            foreach (AnimationState state in legacyAnim)
            {
                state.speed = 0.0f;
            }
        }

        //Disable navigation
        if (navAgent)
        {
            navAgent.speed = 0.0f;
        }

        while (time > 0.0f)
        {
            //Prevent time from killing itself before stop is triggered if an effect arices from this frame
            if (stunned)
            {
                time -= Time.deltaTime;
            }

            yield return 0;
        }
        
        UnStun();
        yield break;
    }

    /// <summary>
    /// Restores animation speed and sets the agent to the current walkSpeed, so any slowdown or
    /// enrage that started or ended during the stun takes effect now.
    /// </summary>
    public void UnStun()
    {
        float speed = walkSpeed;

        //Enable animations
        if (anims)
        {
            Animation legacyAnim = anims.GetComponent<Animation>();
            foreach (AnimationState state in legacyAnim)
            {
                state.speed = 1.0f;
            }
        }

        //Enable navigation
        if (navAgent)
        {
            navAgent.speed = speed;
        }

        stunned = false;
    }

    /// <summary>
    /// Records the cheer for replay, plays the animation, and disables this component so Update and
    /// LateUpdate stop running.
    /// </summary>
    public virtual void StartCheering()
    {
        if (ReplayManager.Instance.IsRecording())
        {
            ReplayManager.Instance.AddEvent(new CheerUnitEvent(cachedGameObject));
        }

        cheering = true;

        //Play cheering animation
        if (anims)
        {
            anims.PlayCheer();
        }

        //Stop logic
        enabled = false;
    }

    /// <summary>
    /// Acts only when the agent is enabled and has a path. Stop pauses movement, and ResetPath also
    /// drops the path unless stopToo is false.
    /// </summary>
    public virtual void StopCurrentPath(bool stopToo = true)
    {
        if (navAgent == null)
        {
            return;
        }

        if (navAgent.enabled && navAgent.hasPath)
        {
            navAgent.Stop();

            if (stopToo)
            {
                navAgent.ResetPath();
            }
        }
    }

    /// <summary>
    /// Switches the agent between the plain walkable mask and the mask that also allows building
    /// areas.
    /// </summary>
    public void IgnoreWalls(bool inIgnore)
    {
        this.ignoringWalls = inIgnore;

        if (navAgent)
        {
            navAgent.areaMask = inIgnore ? m_NavMeshLayerWithWalls : m_NavMeshLayer;
        }
    }

    /// <summary>
    /// Returns the agent's SetDestination result. With Resume false the path is set but the agent
    /// stays stopped. The move is recorded for replay either way.
    /// </summary>
    public virtual bool SetDestination(Vector3 point, bool Resume = true)
    {
        if (navAgent == null)
        {
            return false;
        }

        bool r = navAgent.SetDestination(point);

        if (!Resume)
        {
            navAgent.Stop();
        }
        else
        {
            navAgent.Resume();
        }

        if (ReplayManager.Instance.IsRecording())
        {
            ReplayManager.Instance.AddEvent(new MoveToUnitEvent(cachedGameObject, point, Resume));
        }
        
        return r;
    }

    // SOUNDS

    public string TakehitSounds;
    /// <summary>
    /// Each string is handed to AudioManager.GetAudioClipNames, which expands it into the clip
    /// names the matching list below caches.
    /// </summary>
    public string AttackSounds;
    public string BuildingAttackSounds;
    public string SpawnSounds;
    public string HealingSounds;

    /// <summary>
    /// Lazily filled caches of clip names, one per sound kind, built on the first PlaySound call
    /// for that kind.
    /// </summary>
    private List<string> takehitSoundsList;
    private List<string> attackSoundsList;
    private List<string> buildingAttackSoundsList;
    private List<string> spawnSoundsList;
    private List<string> healingtSoundsList;

    public void PlayTakeHitSound()
    {
        PlaySound(TakehitSounds, ref takehitSoundsList, SoundInterruptType.DontInterrupt);
    }

    /// <summary>
    /// Uses the building attack sounds only for building attacks that have them; otherwise it plays
    /// the normal attack sounds.
    /// </summary>
    public void PlayAttackSound(bool inBuildingAttack = false)
    {
        if (inBuildingAttack && !string.IsNullOrEmpty(BuildingAttackSounds))
        {
            PlaySound(BuildingAttackSounds, ref buildingAttackSoundsList, SoundInterruptType.DontInterrupt);
        }
        else
        {
            PlaySound(AttackSounds, ref attackSoundsList, SoundInterruptType.DontInterrupt);
        }
    }

    public void PlaySpawnSound()
    {
        PlaySound(SpawnSounds, ref spawnSoundsList, SoundInterruptType.DontCare);
    }

    public void PlayHealingSound()
    {
        PlaySound(HealingSounds, ref healingtSoundsList, SoundInterruptType.DontInterrupt);
    }

    /// <summary>
    /// Plays one random clip from the cached list. An empty input string does nothing. The list is
    /// built only when null, so a lookup that yields no names leaves it empty and is not retried.
    /// Random.Range with ints excludes the upper bound, so the index always stays in range.
    /// </summary>
    protected void PlaySound(string inSoundList, ref List<string> inSoundNameList, SoundInterruptType inSoundType = SoundInterruptType.DontCare)
    {
        if (string.IsNullOrEmpty(inSoundList))
        {
            return;
        }

        if (inSoundNameList == null)
        {
            inSoundNameList = new List<string>();

            AudioManager.sharedInstance.GetAudioClipNames(inSoundList, ref inSoundNameList);
        }

        if (inSoundNameList != null && inSoundNameList.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, inSoundNameList.Count);
            AudioManager.sharedInstance.playSfx(inSoundNameList[index], inSoundType);
        }
    }

    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    public int RagdollTime = 5;
}
