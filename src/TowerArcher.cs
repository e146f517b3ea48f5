/*
 * Gives a tower an archer that, every 0.2 seconds, picks the nearest soldier from one of two
 * BaseSoldierAI lists as its Target. While that target is within range and sector, a coroutine
 * fires arrow prefabs at a fixed interval. Start finds the Building on the root object, whose
 * enemyBuilding flag chooses the list, and ties the component's enabled state to that building's
 * upgrade events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TowerArcher : MonoBehaviour 
{
	public float aimRange = 4.0f;

	public float m_AimSector = 360.0f;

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
		// Delays the first retarget by 0.2 seconds; Update then repeats the search at that
		// interval rather than every frame.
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
		
		// Disabling stops Update, so no new target search or attack loop starts while the upgrade
		// runs.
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

	    // m_bAttacking keeps a second StartAttack coroutine from starting while one is already
	    // looping.
	    if (canAttack && IsInAttackRange())
		{
	        if (!m_bAttacking)
			{
	            StartCoroutine(StartAttack());
	        }
	    }

	}

	protected bool IsInAttackRange()
	{		
		// Check if there is a target to attack
	    if(Target == null)
			return false;
		
		// Do nothing if the retreat order is given
		if(SquadManager.Instance.RetreatOrderGiven) 
			return false;
		
	    float sqrTargetRadius = aimRange*aimRange;
	    Vector3 tVec = Target.transform.position - transform.position;
	    // Height is ignored, so range and angle are measured on the horizontal plane; with
	    // aimRange 4, a target offset by (3, 5, 2) gives 9 + 4 = 13, under 16, so it is in range.
	    tVec.y = 0.0f;
	    float sqrLengthToTarget = tVec.sqrMagnitude;
	    // With the default 360 sector the half-angle is 180, so only a target exactly behind fails
	    // the angle test.
	    float halfAimSector = m_AimSector * 0.5f;
	    float angle = Vector3.Angle(tVec, transform.forward);

	    if(sqrLengthToTarget < sqrTargetRadius && angle < halfAimSector) {
			return true;
	    }

	    return false;
	}

	public void Attack()
	{
		ShootArrow();

	}

	void ShootArrow()
	{
		Object obj = Resources.Load("Archer/ArrowPrefab");
		
		if(obj) {
			GameObject arrow = Instantiate(obj, transform.position, transform.rotation) as GameObject;
			ArrowScript arrowScript = arrow.GetComponent<ArrowScript>();
			
			if(arrowScript){
				arrowScript.ArrowTarget = Target;
				arrowScript.Damage = damage;
			}
			
			AudioManager.sharedInstance.PlaySound("ARCHER_SHOOT",false);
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

		// No soldiers means no target, which makes IsInAttackRange false and ends any running
		// attack loop.
		if(instances.Count <= 0) return null;
		
		BaseSoldierAI closest;
		float distance,shortest;
		
		Vector3 position = transform.position;
		
		shortest=float.MaxValue;
		closest = null;
		distance = 0;
		
		foreach(BaseSoldierAI instance in instances) 
		{
			// Squared distances are enough to compare; on a tie the earlier soldier in the list is
			// kept.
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
