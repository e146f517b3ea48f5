/*
 * Queues hired unit types and plays a short creation display for each one. Both CreatedUnit
 * overloads fill the queue and start the PlayAnimation coroutine unless it is already running or
 * either animation name is empty. For each unit, the coroutine spawns a model at the spawn point
 * with upgraded stats and a weapon, plays its clip, and destroys it when the clip ends. The
 * coroutine waits for that clip before taking the next unit.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class BuildingBarracks : Building
{
	public Transform UnitSpawnLocation;
	public string UnitCreationAnimation = string.Empty;
	public string UnitAnimation = string.Empty;
	
    /// <summary>
    /// Entries stay queued while either animation name is empty, since no coroutine is started
    /// then.
    /// </summary>
    private Queue<UnitTypes> m_UnitsToCreate = new Queue<UnitTypes>();

	/// <summary>
	/// While true, new hires only enqueue, and the running loop picks them up instead of a second
	/// coroutine starting.
	/// </summary>
	private bool m_bPlayingProcessAnimation = false;

	public override bool CanHireUnits()
	{
		// Hiring is refused while this building is upgrading.
		if (m_bUpgrading == true)
			return false;

		return true;
	}

	public override void Start()
	{
		base.Start();

		Data.UpdateQueueNotification();
	}

    public override void CreatedUnit(UnitTypes a)
    {
        m_UnitsToCreate.Enqueue(a);

        if (UnitAnimation == string.Empty || UnitCreationAnimation == string.Empty)
            return;

		if (m_bPlayingProcessAnimation == true)
			return;		
		
		StartCoroutine(PlayAnimation());
    }

	/// <summary>
	/// Expands the counts, so {A:2, B:1} enqueues A, A, B.
	/// </summary>
	public override void CreatedUnit(Dictionary<UnitTypes, int> a) {
		foreach (var kvp in a)
			for (int i = 0; i < kvp.Value; i++)
				m_UnitsToCreate.Enqueue (kvp.Key);

		if (UnitAnimation == string.Empty || UnitCreationAnimation == string.Empty)
			return;

		if (m_bPlayingProcessAnimation == true)
			return;		
		
		StartCoroutine(PlayAnimation());
	}
	
    IEnumerator PlayAnimation()
    {
		m_bPlayingProcessAnimation = true;
		
		while (m_UnitsToCreate.Count > 0)
		{
			UnitTypes Unit = m_UnitsToCreate.Dequeue ();
			Dictionary<UnitTypes, Dictionary<UpgradeType, int>> Upgrades = UnitManager.Instance.PlayerUpgrades;
		
			PlayAnimation(UnitCreationAnimation, false);
		
			// Both stay zero when the player has no upgrade entry for this unit or upgrade type.
			int Damage 		= 0;
			int Hitpoints 	= 0;
		
			if (Upgrades != null)
			{
				if (Upgrades.ContainsKey (Unit))
				{
					if (Upgrades[Unit].ContainsKey (UpgradeType.Damage))
						Damage = Upgrades[Unit][UpgradeType.Damage];
			
					if (Upgrades[Unit].ContainsKey (UpgradeType.Hitpoints))
						Hitpoints = Upgrades[Unit][UpgradeType.Hitpoints];
				}
			}
			
	        UnityEngine.Object oUnit = UnitManager.Instance.GetPrefabForUnitType(Unit, Hitpoints, true, null);
	
			// Stays zero when there is no prefab or clip, so the model is destroyed at once and
			// the wait is zero.
			float	fAnimationLength = 0;
			
			if (oUnit != null)
	    	{
				GameObject	oNewUnit;
			
				if (UnitSpawnLocation == null)
					oNewUnit = Instantiate(oUnit, transform.position, transform.rotation) as GameObject;
				else
					oNewUnit = Instantiate(oUnit, UnitSpawnLocation.position, UnitSpawnLocation.rotation) as GameObject;
			
				oNewUnit.transform.parent = transform;
				
                UnitManager.Instance.AttachWeaponPrefabForUnitType(Unit, oNewUnit, Damage);
			
				Animation 	UnitAnimationComponent = oNewUnit.GetComponent<Animation> ();
				
				if (!UnitAnimationComponent)
					UnitAnimationComponent = oNewUnit.GetComponentInChildren<Animation> ();
				
				if (UnitAnimationComponent && 
					UnitAnimationComponent.GetClip (UnitAnimation) != null)
				{
					UnitAnimationComponent.Play (UnitAnimation);
					
					fAnimationLength = UnitAnimationComponent.GetClip (UnitAnimation).length;
				}

				// The spawned unit is only a display model, removed when its clip finishes.
				Destroy (oNewUnit, fAnimationLength);
	    	}

	        yield return new WaitForSeconds(fAnimationLength);
		}
		
		// Cleared only after the queue is empty, so the next hire starts a fresh coroutine.
		m_bPlayingProcessAnimation = false;
    }
}
