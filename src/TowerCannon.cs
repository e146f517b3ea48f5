/*
 * Drives a cannon tower: every 0.2 seconds it retargets to the nearest soldier from the list
 * chosen by its Building, and while the target stays inside a narrow range and sector, a coroutine
 * fires on a fixed interval. Each shot spawns a short-lived projectile for show and, through a
 * delayed Hit coroutine, damages whatever Target is set one second later. Upgrade events from the
 * root Building switch the component off and on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TowerCannon : MonoBehaviour 
{
	protected float targetRadius;

    public float aimRange = 4.0f;

	public float m_AimSector = 40.0f;

    public float m_ShootRate = 4.0f;

	public int damage = 10;

    protected bool m_bAttacking = false;

    protected float m_fAiUpdateTime;

	protected GameObject shootTarget;

	public bool canAttack = true;

	private Building building;

	public GameObject Target
	{
		get
		{
			return shootTarget;
		}
		set
		{
			shootTarget = value;
		}
	}

	private void Start()
	{
		// Range is copied once here, so changing aimRange after Start does not change the range
		// IsInAttackRange uses.
		targetRadius = aimRange;
		
		m_fAiUpdateTime = Time.time + 0.2f;
		
		GameObject root = transform.root.gameObject;
		building = root.GetComponent<Building>();
		
		if(building != null) 
		{
			building.onUpgradeBegin += OnUpgradeBeginHandler;
			building.onUpgradeFinished += OnUpgradeFinishedHandler;
		}
	}
	
	private void OnDestroy()
	{
		if(building != null) 
		{
			building.onUpgradeBegin -= OnUpgradeBeginHandler;
			building.onUpgradeFinished -= OnUpgradeFinishedHandler;
		}
	}

	private void OnUpgradeBeginHandler(Building building) 
	{
		if(building != this.building)
			return;
		
		this.enabled = false;
	}
	
	private void OnUpgradeFinishedHandler(Building building) 
	{
		if(building != this.building)
			return;
		
		this.enabled = true;
	}
	
	private void Update()
	{
		if(building == null)
			return;
		
		// Do nothing if the retreat order is given
		if(SquadManager.Instance.RetreatOrderGiven) 
			return;
		
		if(Time.time >= m_fAiUpdateTime)
		{
			Target = getClosestTarget(building.enemyBuilding);
			m_fAiUpdateTime = Time.time + 0.2f;
		}

	    if (canAttack && IsInAttackRange())
		{
	        if (!m_bAttacking)
			{
	            StartCoroutine(StartAttack());
	        }
	
			// Target is non-null here because IsInAttackRange just returned true; this draws a red
			// debug line to it for the current frame.
			Vector3 dir = Target.transform.position - transform.position;
			Debug.DrawRay(transform.position, dir.normalized*dir.magnitude, Color.red, 0.0f);
	    }
	}

	protected bool IsInAttackRange()
	{
	    if(Target == null)
			return false;
		
		// Do nothing if the retreat order is given
		if(SquadManager.Instance.RetreatOrderGiven) 
			return false;
		
	    float sqrTargetRadius = targetRadius*targetRadius;
	    Vector3 tVec = Target.transform.position - transform.position;
	    tVec.y = 0;
	    float sqrLengthToTarget = tVec.sqrMagnitude;
	    // The default 40 degree sector gives a half-angle of 20, so a target 25 degrees off
	    // transform.forward is out of range even when close.
	    float halfAimSector = m_AimSector * 0.5f;
		
	    float angle = Vector3.Angle(tVec, transform.forward);

	    if(sqrLengthToTarget < sqrTargetRadius && angle < halfAimSector) {
			return true;
	    }

	    return false;
	}
	
	public void Attack()
	{
		Shoot();
	}

	void Shoot()
	{
		if(Target) {
			Debug.Log("Cannon shoots at " + Target.name);
		}
				
		Object obj = Resources.Load("Cannon_projektile");
		
		if(obj) {
			GameObject cannonBall = Instantiate(obj, transform.position, transform.rotation) as GameObject;
			
			AudioManager.sharedInstance.PlaySound("CANNON_SHOOT" ,true);
			
			// Damage is not passed to the projectile object; it is removed after 5 seconds, and
			// Hit applies the damage instead.
			Destroy(cannonBall, 5f);
		}	
		
		// Runs even when the projectile prefab failed to load, so damage is still applied.
		StartCoroutine(Hit(1f));
	}
	
	private IEnumerator Hit(float delay) 
	{	
		yield return new WaitForSeconds(delay);
		
		// Target is read again after the wait, so if retargeting changed it the hit lands on the
		// new target, and nothing happens if it became null.
		if(Target) 
		{
			BaseSoldierAI targetAI = Target.GetComponent<BaseSoldierAI>();

			if(targetAI)
				targetAI.Takehit(damage,eWeaponTypes.CANNON, null, 0.0f, false);

			Object obj = Resources.Load("Cannon_projektile_explosion");
			// The explosion is placed at the target's current position and removed after 5
			// seconds.
			GameObject explosion = Instantiate(obj, Target.transform.position, Quaternion.identity) as GameObject;
			
			if(explosion) {
				Destroy(explosion, 5f);
			}
			
		}
	}

	public IEnumerator StartAttack()
	{
		m_bAttacking = true;

	    while(Target != null && IsInAttackRange())
		{
	        Attack();
	        yield return new WaitForSeconds(m_ShootRate);
	    }

	    m_bAttacking = false;
	}

	private GameObject getClosestTarget(bool enemy)
	{
		List<BaseSoldierAI> instances = null;
		if(enemy) 
		{
			instances = BaseSoldierAI.PlayerInstances;
		}
		else 
		{
			instances = BaseSoldierAI.EnemyInstances;
		}

		if(instances.Count <= 0) return null;
		
		BaseSoldierAI closest;
		float distance,shortest;
		
		Vector3 position = transform.position;
		
		shortest=float.MaxValue;
		closest = null;
		distance = 0;
		
		foreach(BaseSoldierAI instance in instances) 
		{
			distance = Vector3.SqrMagnitude(position-instance.transform.position);
			if(distance < shortest) 
			{
				shortest = distance;
				closest = instance;
			}
		}
		
		if(closest)
		{
			return closest.gameObject;
		}
		
		return null;
	}
}
