/*
 * Drives a flying squad member. FixedUpdate steers it toward its squad's target at a set altitude,
 * slowing and veering away from bodies it is touching, which the collision callbacks keep in
 * m_Entities. InitFSM registers the air-unit states, which decide when to move or attack, and
 * creates a one-member squad when the unit has none. StartAttack is a coroutine that calls Attack
 * at the attackSpeed rate while the target stays in range. Zeppelins set off a gas explosion 1.5
 * seconds after each attack, while sappers throw molotovs or hand the target to their projectile
 * events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AirUnitAI : SquadMemberAI
{
    /// <summary>
    /// True while a touched body lies ahead of the unit; switches FixedUpdate to slowing down and
    /// turning away.
    /// </summary>
    bool m_AvoidCollision = true;
    public float rotationSpeed = 1;
    public float accelerationRate = 1;
    public float avoidForce = 5;

    [System.NonSerialized]
    int m_EnemyLayer = -1;
    /// <summary>
    /// Fixed time at which a new random altitude offset is picked.
    /// </summary>
    [System.NonSerialized]
    float m_RefreshCurvedPathTimer = -1;
    /// <summary>
    /// Added to the target's height when computing flight altitude; re-rolled between 3 and 4.
    /// </summary>
    [System.NonSerialized]
    float m_TargetAltitudeRandomOffset = 4;
    /// <summary>
    /// Speed along the steering direction, raised or lowered each physics step.
    /// </summary>
    [System.NonSerialized]
    float m_CurrentVelocity;
    [System.NonSerialized]
    float m_CurrentDestinationDistance;
    /// <summary>
    /// Extra yaw in degrees that the heading is pulled toward while avoiding, kept within plus or
    /// minus 75.
    /// </summary>
    [System.NonSerialized]
    float m_CurrentAvoidForce;


    /// <summary>
    /// Minimum flight height; Start sets it to 5.
    /// </summary>
    float m_TargetAltitude = 20;
    float m_MapBoundary = 12;
    /// <summary>
    /// Blend weight from 0 to 1 that controls how strongly m_CurrentAvoidForce bends the heading.
    /// </summary>
    float m_CurrentAvoidWeight = 0;

    Vector3 m_LastAttackPosition;
    Object m_ZeppelinAmmoFX;
    CapsuleCollider m_Collider;
    /// <summary>
    /// Transforms of bodies currently in contact with this unit.
    /// </summary>
    List<Transform> m_Entities = new List<Transform>();
    bool m_CloseToTarget = false;
    Rigidbody m_Rigidbody;
    Vector3 m_AvoidDirection = Vector3.zero;
    /// <summary>
    /// Dot product of forward with the direction to the contact centroid.
    /// </summary>
    float m_TurnBiasDot;
    /// <summary>
    /// Either +1 or -1, the yaw direction to turn while avoiding.
    /// </summary>
    float m_TurnBiasDir = -1;

    public override void Start()
    {
        // Loaded once; Attack skips the gas effect if the prefab is missing.
        if (m_ZeppelinAmmoFX == null)
        {
            m_ZeppelinAmmoFX = Resources.Load("ZeppelinAmmoFX_Prefab");
        }

        m_Rigidbody = GetComponent<Rigidbody>();
        m_Collider = GetComponent<CapsuleCollider>();

        base.Start();

        if (!(GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.EVIL_PIRATE_CAMP))
        {
            m_TargetAltitude = 5f;
            m_MapBoundary = 7f;
        }
        else
        {
            bool IsHardColony = false;
            if (RaidManager.Instance != null && RaidManager.Instance.currentColonyData != null)
            {
                IsHardColony = RaidManager.Instance.currentColonyData.Difficulty == eColonyDifficulty.HARD;
            }

            if (IsHardColony)
            {
                m_TargetAltitude = 5f;
                m_MapBoundary = 7f;
            }
            else
            {
                m_TargetAltitude = 5f;
                m_MapBoundary = 7f;
            }
        }

        // Starts at walk speed so the first steps do not accelerate from zero.
        m_CurrentVelocity = walkSpeed;
    }
    protected override void InitFSM()
    {
        FSM = new FiniteStateMachine<SquadMemberAI, States>(this);
        FSM.RegisterState(new AirUnitStateIdle());
        FSM.RegisterState(new AirUnitStateWaitForOrders());
        FSM.RegisterState(new AirUnitStateFindPath());
        FSM.RegisterState(new AirUnitStateAttack());
        FSM.RegisterState(new AirUnitStateMove());
        FSM.RegisterState(new StateRetreat());

        // A unit spawned without a squad gets its own one-member squad, marked as enemy when the
        // unit is, so later GetSquad calls have a squad to return.
        if (m_Squad == null)
        {
            Debug.LogWarning("No squad");
            GameObject squadObj = new GameObject("SingleSquad");
            squadObj.transform.position = this.cachedTransform.position;
            Squad squad = squadObj.AddComponent<Squad>();
            if (m_Enemy)
            {
                squad.SetEnemy();
            }
            squad.AddMember(this);
            SquadManager.Instance.AddDynamicSquad(squad);
        }
    }
    protected void FixedUpdate()
    {
        if (!isAlive)
        {
            return;
        }
        if (IsCheering())
        {
            return;
        }

        // Cached once as a bit mask of the EnemyAsset layer.
        if (m_EnemyLayer == -1)
        {
            m_EnemyLayer = 1 << LayerMask.NameToLayer("EnemyAsset");
        }

        //compute avoidance
        //Evaluate area to avoid
        //compute a point in the middle of all colliders in the area and 
        //get the yaw that this point represents
        //avoidance yaw is the perpendicular to this
        m_Entities.RemoveAll(e => e == null);
        // Destroyed bodies were pruned just above, so only live contacts feed the centroid.
        if (m_Entities.Count > 0)
        {
            Vector3 desired = Vector3.zero;
            for (int i = 0; i < m_Entities.Count; i++)
            {
                desired += m_Entities[i].position;
            }
            desired = desired / m_Entities.Count;

            m_AvoidDirection = desired - cachedTransform.position;

            m_AvoidDirection.y = 0;
            m_AvoidDirection.Normalize();

            bool isRight = ToolKit.IsPointOnRightSide(cachedTransform.position, (cachedTransform.position + cachedTransform.forward), desired);
            m_TurnBiasDot = Vector3.Dot(cachedTransform.forward, m_AvoidDirection);
            // Turns toward negative yaw when IsPointOnRightSide reports the centroid on the right,
            // otherwise toward positive yaw.
            m_TurnBiasDir = isRight ? -1 : 1;

            // Avoidance applies only when the centroid is in front: a dot above 0.25 means within
            // about 75 degrees of forward.
            m_AvoidCollision = (m_TurnBiasDot > 0.25f) ? true : false;
        }
        else
        {
            m_AvoidCollision = false;
        }

        float dt = Time.fixedDeltaTime;
        float time = Time.fixedTime;
        Squad.TargetObjective t = this.GetSquad().GetTarget();

        //detect whether there is a target for moving or not
        bool hasTarget = true;
        States currentState = GetCurrentState();
        // Attacking or waiting units do not move, except during replay playback, which moves them
        // whenever a valid target or retreat point exists.
        if (currentState == States.Attack)
        {
            hasTarget = false;
        }
        else if (currentState == States.WaitForOrders)
        {
            hasTarget = false;
        }

        if (ReplayManager.Instance.IsPlayingPlayback())
        {
            hasTarget = true;
        }

        //evaluate destination
        //destination is going to be based on targetable.
        Vector3 targetDestination = new Vector3(-2000, 0, -2000);

        // Retreat heads for the spawn zone's retreat point; the far-off placeholder above is left
        // in place only when hasTarget ends up false.
        if (currentState == States.Retreat)
        {
            targetDestination = (SpawnZone.instance.GetRetreatTargetPoint(cachedTransform.position));
            // Altitude is the larger of the minimum and the target's height plus the offset:
            // target y 2, offset 3.5 and minimum 5 give 5.5.
            targetDestination.y = (t != null && t.IsValid) ? Mathf.Max(m_TargetAltitude, (t.TargetPosition.y + m_TargetAltitudeRandomOffset)) : m_TargetAltitude;
        }
        else if (t != null && t.IsValid)
        {
            targetDestination = t.GetClosestTargetPositionOnBounds(cachedTransform.position);
            targetDestination.y = Mathf.Max(m_TargetAltitude, (t.TargetPosition.y + m_TargetAltitudeRandomOffset));
        }
        else
        {
            hasTarget = false;
        }

        if (hasTarget)
        {
            // Every 1 to 4 seconds a new offset is rolled, so the flight height wanders slightly.
            if (m_RefreshCurvedPathTimer < time)
            {
                m_RefreshCurvedPathTimer = time + Random.Range(1f, 4f);
                m_TargetAltitudeRandomOffset = Random.Range(3f, 4f);
            }

            m_CurrentDestinationDistance = ToolKit.Distance2D(cachedTransform.position, targetDestination);

            // The speed cap shrinks within 5 units of the destination: walkSpeed 4 at distance 2.5
            // gives 2, and it never drops below 0.2.
            float decreaseSpeed = Mathf.Max(0.2f, walkSpeed * Mathf.Min(1, m_CurrentDestinationDistance * 0.2f));

            //compute direction
            float departureDistance = Mathf.Max(5, m_CurrentDestinationDistance);
            // Movement follows the current heading, not the target direction; the height gap is
            // set against at least 5 units of forward travel, e.g. forward 10 and a rise of 5
            // normalize to about (0, 0.45, 0.89) for a unit facing +z.
            Vector3 destination = cachedTransform.forward * departureDistance;
            destination.y = targetDestination.y - cachedTransform.position.y;
            destination.Normalize();

            if (m_Rigidbody)
            {
                Vector3 desiredVelocity = destination * m_CurrentVelocity;
                Vector3 velocityDelta = desiredVelocity - m_Rigidbody.velocity;

                // Clamping each axis limits how much the velocity can change in one physics step.
                velocityDelta.x = Mathf.Clamp(velocityDelta.x, -accelerationRate, accelerationRate);
                velocityDelta.y = Mathf.Clamp(velocityDelta.y, -accelerationRate, accelerationRate);
                velocityDelta.z = Mathf.Clamp(velocityDelta.z, -accelerationRate, accelerationRate);
                m_Rigidbody.AddForce(velocityDelta, ForceMode.VelocityChange);
            }
            else
            {
                // Without a rigidbody the position is moved directly.
                transform.position = cachedTransform.position + destination * m_CurrentVelocity * dt;
            }

            //compute velocity based on angle to destination
            if (m_AvoidCollision)
            {
                // While avoiding, the unit slows to no less than 0.1, the avoid weight rises by
                // 0.5 per second up to 1, and the yaw offset grows toward the turn side.
                m_CurrentVelocity -= dt * accelerationRate;
                if (m_CurrentVelocity < 0.1f)
                {
                    m_CurrentVelocity = 0.1f;
                }

                m_CurrentAvoidWeight += dt * 0.5f;
                if (m_CurrentAvoidWeight > 1)
                {
                    m_CurrentAvoidWeight = 1;
                }

                m_CurrentAvoidForce += dt * avoidForce * m_TurnBiasDir;
                if (m_CurrentAvoidForce > 75)
                {
                    m_CurrentAvoidForce = 75;
                }
                else if (m_CurrentAvoidForce < -75)
                {
                    m_CurrentAvoidForce = -75;
                }
            }
            else
            {
                if (m_CurrentDestinationDistance > 0)
                {
                    // Away from obstacles the unit speeds up to the distance-based cap.
                    m_CurrentVelocity += dt * accelerationRate;
                    if (m_CurrentVelocity > decreaseSpeed)
                    {
                        m_CurrentVelocity = decreaseSpeed;
                    }
                }

                m_CurrentAvoidWeight -= dt * 0.5f;
                if (m_CurrentAvoidWeight < 0)
                {
                    m_CurrentAvoidWeight = 0;
                }

                // The yaw offset eases back toward zero at a quarter of the avoidance rate and is
                // zeroed once it is within 0.01.
                if (Mathf.Abs(m_CurrentAvoidForce) > 0)
                {
                    if (Mathf.Abs(m_CurrentAvoidForce) > 0.01f)
                    {
                        m_CurrentAvoidForce = m_CurrentAvoidForce - Mathf.Min(Mathf.Abs(m_CurrentAvoidForce), dt * avoidForce * 0.25f * Mathf.Sign(m_CurrentAvoidForce));
                    }
                    else
                    {
                        m_CurrentAvoidForce = 0;
                    }
                }
            }

            //Update model direction
            Vector3 dTarget = targetDestination - cachedTransform.position;
            dTarget.y = 0;

            // A zero horizontal vector gives no look rotation, so the current forward is kept.
            if (Mathf.Approximately(dTarget.magnitude, 0))
            {
                dTarget = cachedTransform.forward;
            }

            Quaternion finalDirection = Quaternion.LookRotation(dTarget, Vector3.up);

            float srcYaw = cachedTransform.rotation.eulerAngles.y;
            float tarYaw = finalDirection.eulerAngles.y;
            // Yaw first turns toward the target, then blends toward the current yaw plus the avoid
            // offset by the avoid weight; pitch and roll are kept at zero.
            float dstYaw = Mathf.LerpAngle(srcYaw, tarYaw, Mathf.Min(1, dt * rotationSpeed));
            float adjYaw = Mathf.LerpAngle(dstYaw, srcYaw + m_CurrentAvoidForce, Mathf.Min(1, dt * m_CurrentAvoidWeight * rotationSpeed));

            cachedTransform.rotation = Quaternion.Euler(0,adjYaw,0);
        }
        else
        {
            // With nothing to fly to, speed is reset to zero and no force is applied.
            m_CurrentVelocity = 0;
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        CachedAddCollider(collision);
    }
    void OnCollisionExit(Collision collision)
    {
        m_Entities.Remove(collision.transform);
    }
    private void CachedAddCollider(Collision collision)
    {
        // Duplicates are skipped so each body counts once in the centroid.
        if (m_Entities.Contains(collision.transform))
        {
            return;
        }
        m_Entities.Add(collision.transform);
    }
    public override bool NearTarget(float distance = 2)
    {
        Squad.TargetObjective target = m_Squad.GetTarget();

        if (target == null || !target.IsValid)
        {
            return true;//target destroyed
        }

        // Distance is horizontal, measured to the closest point on the target's bounds.
        float tempDist = ToolKit.Distance2D(cachedTransform.position, target.GetClosestTargetPositionOnBounds(cachedTransform.position));
        return (tempDist <= distance);
    }
    public override bool IsInAttackRange()
    {
        if (IsCheering())
        {
            return false;
        }

        Squad.TargetObjective target = GetSquad().GetTarget();
        if (target == null || !target.IsValid)
        {
            return false;
        }
        if (SquadManager.Instance.RetreatOrderGiven)
        {
            return false;
        }
        GameObject targetGO = target.TargetGameObject;
        if (targetGO == null)
        {
            return false;
        }

        float distance = target.GetSqrDistanceToTarget(cachedTransform.position);

        // Squared distances avoid a square root: AttackRange 3 compares against 9.
        float attackRangeSQR = AttackRange * AttackRange;

        return distance < attackRangeSQR;
    }
    public override IEnumerator StartAttack()
    {
        // A running attack loop is not started twice; otherwise the coroutine first waits out any
        // remaining cooldown.
        if (m_bAttacking)
        {
            yield break;
        }
        else if (Time.time < NextAttackTime)
        {
            yield return new WaitForSeconds(NextAttackTime - Time.time);
        }

        PlayAttack();
        m_bAttacking = true;
        // attackSpeed is attacks per second: 2 gives one shot every 0.5 seconds.
        float fireRate = 1.0f / attackSpeed;

        while (IsInAttackRange() && !m_bSpecialAttacking && !IsCheering())
        {
            Squad.TargetObjective t = GetSquad().GetTarget();
            if (t != null && t.TargetGameObject != null)
            {
                // Stops as soon as the targeted building is destroyed or the targeted soldier
                // dies.
                if ((t.building != null && t.building.Destroyed) || (t.soldier != null && !t.soldier.isAlive))
                {
                    break;
                }
                NextAttackTime = Time.time + fireRate;
                Attack();
                yield return new WaitForSeconds(fireRate);
            }
        }
        // Cleared when the loop ends so a later StartAttack can run again.
        m_bAttacking = false;
    }
    public override void Attack()
    {
        if (IsCheering())
        {
            return;
        }

        Squad.TargetObjective t = GetSquad().GetTarget();
        if (t == null || !t.IsValid)
        {
            return;
        }

        if (unitType == UnitTypes.ZEPPELIN)
        {
            // The blast point is directly below the unit, at the target's height.
            m_LastAttackPosition = cachedTransform.position;
            m_LastAttackPosition.y = t.TargetPosition.y;

            if (m_ZeppelinAmmoFX)
            {
                Quaternion dummy = Quaternion.identity;
                dummy.x = 1;
                dummy.y = 0;
                dummy.z = 0;
                GameObject fx = Instantiate(m_ZeppelinAmmoFX, m_LastAttackPosition, dummy) as GameObject;
                if (fx)
                {
                    Destroy(fx, 1.5f);
                }
            }

            StartCoroutine(PlaceGasCanister());
        }
        else if (unitType == UnitTypes.SAPPER)
        {
            // Projectile events get the target and scaled damage; otherwise a single molotov is
            // thrown.
            if (bUseProjectileEvents)
            {
                for (int i = 0; i < ProjectileEvent.Length; i++)
                { //Launch Molotovs in the starting positions
                    if (ProjectileEvent[i] != null)
                    {
                        ProjectileEvent[i].SetValues(t.TargetGameObject, this, (int)(baseDamage * SharpenSwordsDamageInc), area, duration);
                    }
                }
            }
            else
            {
                ThrowMolotov(t.TargetGameObject);
            }
        }
    }

    IEnumerator PlaceGasCanister()
    {
        // The position is copied before the wait, so the blast lands where the attack happened
        // even if the unit has moved on.
        Vector3 targetPosition = m_LastAttackPosition;

        yield return new WaitForSeconds(1.5f);

        new ExplosiveDamage(cachedGameObject, targetPosition, area, (int)(baseDamage * SharpenSwordsDamageInc), null, 3.0F, "PoisonGasExp", 350, true, true);
    }

    void ThrowMolotov(GameObject targetGameObject)
    {
        Object muzzlePrefab = Resources.Load("BendingDeviceMolotov");
        if (muzzlePrefab)
        {
            GameObject muzzleVFX = Instantiate(muzzlePrefab, cachedTransform.position, cachedTransform.rotation) as GameObject;
            if (muzzleVFX)
            {
                Molotov m = muzzleVFX.GetComponent<Molotov>();
                if (m != null)
                {
                    m.Instigator = cachedGameObject;
                    m.Target = targetGameObject;
                    // An enemy sapper's molotov hurts player units, while a player sapper's
                    // molotov hurts buildings.
                    m.DamagePlayerUnits = IsEnemy();
                    m.DamageBuildings = !IsEnemy();
                    m.Damage = (int)(baseDamage * SharpenSwordsDamageInc);
                    m.SplashRadius = area;
                    m.burnDuration = duration;
                }

                // The molotov object is removed after 5 seconds.
                Destroy(muzzleVFX, 5.0f);
            }
        }
    }
}
