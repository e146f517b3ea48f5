/*
 * Drives a defensive building's gun. Each frame it checks the parent building, picks a target at
 * most once per fire interval, and runs an attack coroutine while the target stays in range.
 * Update chooses targets through FindNearestObject, which compares the nearest hostile squad
 * member with the nearest hostile building inside the building's Range, all by squared 2D
 * distance. LateUpdate then turns GunBase about the vertical axis and aims GunBone at the target.
 * Subclasses supply the shot and its start and end effects through AttackStarted, Attack and
 * AttackEnded, and m_bAttacking keeps the attack coroutine from running twice at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BaseTower : MonoBehaviour 
{
	Transform m_CachedTransform;
    public bool m_ShootsLandUnits = true;
    public bool m_ShootsAirUnits = false;
    public bool IsControlled = false;
    public bool TargetUnits = true;
	public bool canShoot = true;
    /// <summary>
    /// Set only through Target, whose setter also refreshes the cached unit and building
    /// components.
    /// </summary>
    protected GameObject shootTarget = null;
	/// <summary>
	/// Time, in Time.time seconds, at which the next target re-evaluation may happen. Start pushes
	/// it one FireRate ahead, so a tower with FireRate 2 waits 2 seconds before its first search.
	/// </summary>
	private float lastShootTime = 0.0f;

	/// <summary>
	/// True while the StartAttack coroutine runs. Update checks it so a second coroutine is never
	/// started, and OnDestroy uses it to run AttackEnded when the coroutine dies with the object.
	/// </summary>
	protected bool m_bAttacking = false;
    /// <summary>
    /// Stays null until PlaySound first runs, then holds the clip names for the first key it was
    /// given.
    /// </summary>
    List<string> m_AudioClips;
	/// <summary>
	/// Limits the bad-FireRate warning and data reload in Update to once per tower instance.
	/// </summary>
	private bool errorLogged = false;
	
	// Logic whether to turn the GunBone (gun barrel), or GunBase (gun base) for prioritizing what to point at
	public  Transform GunBone;
    public Transform GunBase;
    public Transform ShootBase;
	
	private Building m_Building;
	private BaseSoldierAI m_Unit;
	private Building m_BuildingTarget;
	public Transform cachedTransform
	{
		get {
            // Uses Unity's overloaded boolean test; the transform is looked up once and reused.
            if (!m_CachedTransform)
			{
				m_CachedTransform = transform;
			}
			return m_CachedTransform;
		}
	}
	
	public Building BaseBuilding
	{
		get { return m_Building; }
	}
	
	private  void SetBaseBuilding(Building newBuilding)
	{
		m_Building = newBuilding;
	}
	
	public GameObject Target
	{
		get { return shootTarget; }
		set 
		{ 
            shootTarget = value;
			// Components are looked up once per assignment, so UnitTarget and BuildingTarget are
			// null whenever the target lacks that component. Assigning null clears both.
			SetUnitTarget(shootTarget == null ? null : shootTarget.GetComponent<BaseSoldierAI>());
			SetBuildingTarget(shootTarget == null ? null : shootTarget.GetComponent<Building>());
		}
	}
	public BaseSoldierAI UnitTarget
	{
		get { return m_Unit; }
	}
	
	private  void SetUnitTarget(BaseSoldierAI unit)
	{
		m_Unit = unit;
	}
	
	public Building BuildingTarget
	{
		get { return m_BuildingTarget; }
	}
	
	private  void SetBuildingTarget(Building bldg)
	{
		m_BuildingTarget = bldg;
	}
	
	public virtual void Start () 
	{
		// Searches up the hierarchy from this object, so the tower must sit under its Building.
		SetBaseBuilding(NGUITools.FindInParents<Building>(this.gameObject));
        if (m_Building && m_Building.HasData)
        {
            lastShootTime = Time.time + m_Building.Data.FireRate;
        }
	}
	
	void OnDestroy()
	{
		// in case destroy is called during an attack, see if we need to directly
		// call the attackended
		if (m_bAttacking)
		{
			AttackEnded();
		}
	}
	
	public virtual void Update() 
	{  
        // A missing or data-less building disables both the building and this tower. Update then
        // stops running instead of logging every frame.
        if (!m_Building || !m_Building.HasData)
        {
            Debug.LogWarning("Fell through because the building was improperly configured");
            if (m_Building)
            {
                m_Building.gameObject.SetActive(false);
            }
            this.gameObject.SetActive(false);
            return;
        }
        // Either retreat condition drops the target and skips all shooting logic for this frame.
        if (SquadManager.Instance.RetreatOrderGiven)
		{
			Target = null;
			return;
		}
        if (RaidManager.Instance.IsRetreating())
        {
            Target = null;
            return;
        }
        bool buildingControlState = m_Building.IsControlled;
        // When the building gains or loses control, the hostile side changes, so the old target is
        // dropped.
        if (IsControlled != buildingControlState)
        {
            IsControlled = buildingControlState;
            Target = null;
        }

        // A building target that is now on this tower's own side is no longer valid.
        if (BuildingTarget && BuildingTarget.IsControlled == IsControlled)
        {
            Target = null;
        }

        // Without a positive FireRate the tower does nothing. The warning and ReloadLevelData
        // happen once, and later frames just return until the data changes.
        if (m_Building.Data.FireRate <= 0)
        {
            if (!errorLogged)
            {
                Debug.LogWarning("Fallen through because FireRate is incorrect on building ["+m_Building.buildingType+"] at Level ["+m_Building.Level+"], possibly waiting for new level to populate");
                m_Building.ReloadLevelData();
                errorLogged = true;
            }

            return;
        }
		
		// Target search is throttled to once per FireRate. A valid in-range target is kept;
		// otherwise the nearest candidate replaces it, possibly with null. The timer is reset
		// either way.
		if (Time.time >= lastShootTime)
		{
			if (Target == null || !IsInAttackRange())
	        {
                Target = FindNearestObject(m_Building.enemyBuilding, m_ShootsLandUnits, m_ShootsAirUnits);
			}
            lastShootTime = Time.time + m_Building.Data.FireRate;
		}
		
        // An attack can begin on any frame in which the target is in range, not only on search
        // frames.
        if (IsInAttackRange() && !m_bAttacking)
        {
            StartCoroutine(StartAttack());
        }	   
	}
	
	public void LateUpdate()
	{
        // dont rotate if the Building is stunned
        if (m_Building && m_Building.IsStunned())
        {
            return;
        }
        if (!Target)
        {
            return;
        }
        // Dead units and destroyed buildings are not tracked, so the gun keeps its last
        // orientation.
        if (UnitTarget && !UnitTarget.isAlive)
        {
            return;
        }
        if (BuildingTarget && BuildingTarget.Destroyed)
        {
            return;
        }

        if (GunBase && Target) 
        {
            if (float.IsNaN(GunBase.rotation.x))
			{
				Debug.LogError("What's happened!? GunBase value is Not A Number.");
            }
			
			Vector3 position = GunBase.position;
			Vector3 targetPosition = Target.transform.position;
			
			// Gives the yaw in degrees, measured from the +z axis toward +x. A target 1 unit along
			// +x and 0 along z gives Atan2(1, 0) = PI/2, which is 90 degrees.
			float angle = (Mathf.Atan2(targetPosition.x - position.x, targetPosition.z - position.z)*180) / Mathf.PI;		
			
			GunBase.eulerAngles = new Vector3(0, angle, 0);
		}
	   
        if (GunBone && Target)
        {
            // The barrel points straight at the target, including its height, while GunBase above
            // turns only horizontally.
            GunBone.LookAt(Target.transform,Vector3.up);
        }	    
	}
	
	/// <summary>
	/// Besides answering, this clears Target when its unit has died or its building is destroyed,
	/// so callers may see Target become null.
	/// </summary>
	protected bool IsInAttackRange()
	{	
		if (SquadManager.Instance.RetreatOrderGiven)
		{
			return false;
		}

		if (!Target || !Target.activeInHierarchy)
			return false;
		
        if (!m_Building || !m_Building.HasData)
            return false;

        if (UnitTarget && !UnitTarget.isAlive)
        {
            Target = null;
            return false;
        }
        if (BuildingTarget && BuildingTarget.Destroyed)
        {
            Target = null;
            return false;
        }
        if (m_Building.IsStunned())
        {
            return false;
        }

        // Range is squared to match the squared distances. Range 5 gives 25, so a target at
        // squared distance 24 is in range while 25 is not, because the test is strict. A zero
        // range means nothing is ever in range.
        float distSquared = m_Building.Data.Range * m_Building.Data.Range;
		
        if (distSquared <= 0)
            return false;

        Vector3 dest = Target.transform.position;
        Vector3 here = cachedTransform.position;

        return IsInRange(dest, here, distSquared);
	}
	
	private bool IsInRange(Vector3 dest, Vector3 here, float distSquared)
	{
		float dist = ToolKit.SqrDistance2D(dest, here); 
		return  dist < distSquared;
	}
	
    /// <summary>
    /// Loops while shooting is enabled and the target stays in range, calling Attack once per
    /// FireRate, with the first Attack immediate. The end hook, end animation and flag reset run
    /// once the loop exits.
    /// </summary>
    protected IEnumerator StartAttack()
    {	
        m_bAttacking = true;
		
		m_Building.PlayAnimation("AttackStart");
		
		AttackStarted();
		
        while (canShoot && IsInAttackRange())
        {
            Attack();
            yield return new WaitForSeconds(m_Building.Data.FireRate);
        }
		
		AttackEnded();
		m_Building.PlayAnimation("AttackEnd");
        m_bAttacking = false;
    }
	
	protected virtual void AttackStarted()
	{
			
	}
	
    protected virtual void Attack()
    {
    }	
	
	protected virtual void AttackEnded()
	{
			
	}
	
    /// <summary>
    /// The isEnemy flag is the building's enemyBuilding value and is handed to FindNearestUnit.
    /// When both a unit and a building are found, the closer one wins; at equal squared distance
    /// the building is chosen.
    /// </summary>
    GameObject FindNearestObject(bool isEnemy, bool groundUnits, bool airUnits)
    {
        if (m_Building ==  null)
        {
            return null;
        }
		
		if (SquadManager.Instance.RetreatOrderGiven)
		{
			return null;
		}
		

        BaseSoldierAI unitTarget = FindNearestUnit(isEnemy, groundUnits, airUnits); 
        Building bldgTarget = FindNearestBuilding();
        GameObject target = null;
        if (unitTarget && bldgTarget)
        {
            float bldgDistance = ToolKit.SqrDistance2D(cachedTransform.position, bldgTarget.cachedTransform.position);
            float unitDistance = ToolKit.SqrDistance2D(cachedTransform.position, unitTarget.cachedTransform.position);
            target = unitDistance < bldgDistance ? unitTarget.cachedGameObject : bldgTarget.cachedGameObject;
        }
        else if (bldgTarget)
        {
            target = bldgTarget.cachedGameObject;
        }
        else if (unitTarget)
        {
            target = unitTarget.cachedGameObject;
        }
        return target;
    }

    /// <summary>
    /// Anti-air towers never target buildings. The search starts from Range squared, so only
    /// buildings strictly inside range qualify. Each closer one replaces the best so far, and ties
    /// keep the earlier entry in AllInstances.
    /// </summary>
    Building FindNearestBuilding()
    {
        if (!m_Building)
        {
            return null;
        }
        if (m_Building.buildingType == eBuildingType.ANTI_AIR_TOWER)
        {
            return null;
        }
        Building target = null;
        float distSquared = m_Building.Data.Range * m_Building.Data.Range;
        for (int i = 0; i < Building.AllInstances.Count; i++)
        {
            Building bldg = Building.AllInstances[i];

            if (bldg == null)
            {
                continue;
            }
            if(bldg.Destroyed)
            {
                continue;
            }

            if (!bldg.Attackable())
            {
                continue;
            }

            if(bldg == m_Building)
            {
                continue;
            }
            if (!bldg.HasData)
                continue;

            // Buildings with the same control state as this tower's building are on its side.
            if (bldg.IsControlled == m_Building.IsControlled)
            {
                continue;
            }
            // These building types are never chosen as targets.
            if (bldg.Data.Type == eBuildingType.DEFENSIVE_UNIT_SCALLYWAG
                || bldg.Data.Type == eBuildingType.DEFENSIVE_UNIT_CLUBBER
                || bldg.Data.Type == eBuildingType.DEFENSIVE_UNIT_SCOUNDREL
                || bldg.Data.Type == eBuildingType.DEFENSIVE_UNIT_SEADOG
                || bldg.Data.Type == eBuildingType.MINE
                || bldg.Data.Type == eBuildingType.PIRATE_TRAP
                || bldg.Data.Type == eBuildingType.BOMB_O_CLOCK)
            {
                continue;
            }
            float distanceCandidate = ToolKit.SqrDistance2D(cachedTransform.position, bldg.cachedTransform.position);
            if (distanceCandidate < distSquared)
            {
                distSquared = distanceCandidate;
                target = bldg;
            }
	    }
        return target;
    }

    /// <summary>
    /// The list is chosen from isEnemy, inverted when this tower's building is controlled. An enemy
    /// building that is not controlled scans PlayerInstances; the same building, once controlled,
    /// scans EnemyInstances.
    /// </summary>
    BaseSoldierAI FindNearestUnit(bool isEnemy, bool groundUnits, bool airUnits)
	{		
        List<BaseSoldierAI> list = null;
        if (m_Building.IsControlled)
        {
            isEnemy = !isEnemy;
        }
        if (isEnemy)
        {
            list = BaseSoldierAI.PlayerInstances;
        }
        else
        {
            list = BaseSoldierAI.EnemyInstances;
        }

        if (list.Count <= 0)
        {
            return null;
        }

        int i;
        float distSquared;
        BaseSoldierAI target;
        SquadMemberAI squadMember;
        Vector3 towerPosition = cachedTransform.position;
        distSquared = m_Building.Data.Range * m_Building.Data.Range;
        target = null;
        float distanceCandidate;
        for (i = 0; i < list.Count; i++)
        {
            // Entries that are not SquadMemberAI fail this cast and are skipped.
            squadMember = list[i] as SquadMemberAI;

            if (squadMember == null)
            {
                continue;
            }
            if (!squadMember.isAlive)
            {
                continue;
            }
            if (squadMember.IsRetreating())
            {
                continue;
            }

            // The exact-type check counts only AirUnitAI itself as air, not subclasses of it. With
            // groundUnits false only air units pass; with airUnits false only non-air units pass.
            if (!groundUnits && (squadMember.GetType() != typeof(AirUnitAI)))
            {
                continue;
            }
            if (!airUnits && (squadMember.GetType() == typeof(AirUnitAI)))
            {
                continue;
            }

            distanceCandidate = ToolKit.SqrDistance2D(towerPosition, squadMember.cachedTransform.position);
		
            if (distanceCandidate < distSquared)
            {
                distSquared = distanceCandidate;
                target = squadMember;
            }
		}
        return target;
	}

    /// <summary>
    /// The clip list is fetched on the first call only, so later calls with another key reuse the
    /// first key's clips. Random.Range with ints excludes its upper bound, so the index runs from 0
    /// to Count - 1.
    /// </summary>
    protected virtual void PlaySound(string attack)
    {
        // see if we have a soundkey on this building
        if (m_AudioClips == null)
        {
            m_AudioClips = new List<string>();
            AudioManager.sharedInstance.GetAudioClipNames(attack,ref m_AudioClips);
        }

        if (m_AudioClips != null && m_AudioClips.Count > 0)
        {
            int index = Random.Range(0,m_AudioClips.Count);
            AudioManager.sharedInstance.playSfx(m_AudioClips[index]);
        }
    }

}
