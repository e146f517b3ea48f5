/*
 * Homing projectile that re-aims at its target every frame, moves toward it at a fixed speed and
 * deals damage once it is within half a unit. Setting Target stores the target's unit or building
 * component. Update uses that component to drop the projectile when the target dies or is
 * destroyed, and HitTarget uses it to choose the damage call. The projectile also removes itself
 * when its target is cleared or when it sinks to ground height.
 */
using UnityEngine;

public class PistolBullet : MonoBehaviour
{
    private Vector3 targetPosition;
    private GameObject target;
    protected BaseSoldierAI unitTarget;
    protected Building buildingTarget;
    public GameObject Instigator;
    /// <summary>
    /// World units per second, scaled by Time.deltaTime; at 60 frames per second each step is about
    /// 0.33 units, smaller than the 0.5 hit distance in Update.
    /// </summary>
    float speed = 20f;
    private int damage;
    private bool damagePlayerUnits;
    private Transform transformCache;

    public int Damage
    {
        get
        {
            return damage;
        }
        set
        {
            damage = value;
        }
    }

    public bool DamagePlayerUnits
    {
        get
        {
            return damagePlayerUnits;
        }
        set
        {
            damagePlayerUnits = value;
        }
    }

    public Transform cachedTransform
    {
        get
        {
            if (!transformCache)
            {
                transformCache = transform;
            }

            return transformCache;
        }
    }

    public GameObject Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
            // Aiming at once means the first Update already moves toward the target; assigning
            // null destroys the projectile instead.
            if (target != null)
            {
                targetPosition = target.transform.position;
                cachedTransform.LookAt(targetPosition);
                // Either lookup can come back null; HitTarget prefers the unit component when both
                // exist.
                unitTarget = target.GetComponent<BaseSoldierAI>();
                buildingTarget = target.GetComponent<Building>();
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    void Update()
    {
        if (Target == null)
        {
            Destroy(gameObject);
            return;
        }

        // Stops chasing a dead unit or destroyed building, so no damage lands on it.
        if (unitTarget && !unitTarget.isAlive)
        {
            Destroy(gameObject);
            return;
        }

        if (buildingTarget && buildingTarget.Destroyed)
        {
            Destroy(gameObject);
            return;
        }

        Transform t = cachedTransform;

        // Reading the live position every frame lets the bullet follow a moving target.
        targetPosition = target.transform.position;
        t.LookAt(targetPosition);
        t.position += t.forward * speed * Time.deltaTime;
        float distance = Vector3.Distance(t.position, targetPosition);
        // Example: starting 10 units away at speed 20, the gap closes in about half a second, and
        // the hit fires once it is 0.5 or less.
        if (distance <= 0.5f)
        {
            HitTarget();
        }

        // A bullet that reaches y at or below zero is removed without dealing damage, unless it
        // already hit in this frame.
        if (t.position.y <= 0)
        {
            Destroy(gameObject);
        }
    }

    private void HitTarget()
    {
        if (unitTarget != null)
        {
            unitTarget.Takehit(Damage, eWeaponTypes.ARROW, Instigator, 0f, false);
        }
        else if (buildingTarget)
        {
            buildingTarget.Takehit(Damage, Instigator, eWeaponTypes.ARROW, false);
        }

        // Runs whether or not a component was found, so a target with neither is left unharmed.
        Destroy(gameObject);
    }
}
