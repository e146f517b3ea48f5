/*
 * Spawns a hidden defender squad for a building and releases it when a player unit comes into
 * range. SpawnDefenders reads weapon and armor levels for UnitToSpawn from the player's upgrade
 * table on STRONGHOLD levels and from the defender table otherwise. It then registers a new Squad
 * and places SpawnAmount units around Data.Position with their AI switched off. TriggerLoop polls
 * every half second for the closest player unit in range and calls Trigger, which starts every
 * member's AI and drops the squad reference. RemoveDefenders, run from OnDestroy, destroys only a
 * squad that has not been triggered yet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefensiveUnit : DefensiveBuilding
{
	public UnitTypes UnitToSpawn;

	public int SpawnAmount = 2;

	protected Squad m_DefenderSquad;

	private bool isSearching;

	public int playerWeaponLevel;

	public int playerArmorLevel;

	public override void OnDestroy()
	{
		RemoveDefenders();
		base.OnDestroy();
	}

	public override void SpawnDefenders()
	{
		Dictionary<UnitTypes, Dictionary<UpgradeType, int>> dictionary;
		if (GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD)
		{
			Debug.Log(name + " upgrading as player");
			dictionary = UnitManager.Instance.PlayerUpgrades;
		}
		else
		{
			Debug.Log(name + " upgrading as defender");
			dictionary = UnitManager.Instance.DefenderUpgrades;
		}
		if (dictionary == null)
		{
			// With no upgrade table yet, the method schedules itself by name half a second later
			// and returns before any squad is created, so it keeps retrying until a table exists.
			Invoke("SpawnDefenders", 0.5f);
			Debug.LogWarning(name + " has no Unit Upgrades to search");
			return;
		}
		UnityEngine.GameObject gameObject = new UnityEngine.GameObject("Defender Squad");
		m_DefenderSquad = gameObject.AddComponent<Squad>();
		SquadManager.Instance.AddDynamicSquad(m_DefenderSquad);
		if (GameManager.Instance.CurrentLevel.IsHostile())
		{
			m_DefenderSquad.SetEnemy();
		}
		// Levels are reset first, so a missing entry counts as 0. For example, an entry holding
		// only Damage = 3 gives weapon level 3 and armor level 0.
		playerWeaponLevel = 0;
		playerArmorLevel = 0;
		if (dictionary.ContainsKey(UnitToSpawn))
		{
			if (dictionary[UnitToSpawn].ContainsKey(UpgradeType.Damage))
			{
				playerWeaponLevel = dictionary[UnitToSpawn][UpgradeType.Damage];
			}
			if (dictionary[UnitToSpawn].ContainsKey(UpgradeType.Hitpoints))
			{
				playerArmorLevel = dictionary[UnitToSpawn][UpgradeType.Hitpoints];
			}
		}
		// The armor level picks the unit prefab, and the weapon level is applied later through the
		// attached weapon prefab. If no prefab is found, the method returns with the new squad
		// registered but empty.
		UnityEngine.Object prefabForUnitType = UnitManager.Instance.GetPrefabForUnitType(UnitToSpawn, playerArmorLevel, false, null);
		if (prefabForUnitType == null)
		{
			return;
		}
		// Units face the point that PointOnEdge gives for the building's position, or the world
		// origin when there is no SpawnZone.
		Vector3 zero = Vector3.zero;
		SpawnZone instance = SpawnZone.instance;
		if ((bool)instance)
		{
			zero = instance.PointOnEdge(Data.Position);
		}
		for (int i = 0; i < SpawnAmount; i++)
		{
			UnityEngine.GameObject gameObject2 = Object.Instantiate(prefabForUnitType) as UnityEngine.GameObject;
			if (gameObject2 == null)
			{
				continue;
			}
			// Each member is offset by up to 0.75 on x and z so the units do not stand on the same
			// spot.
			Vector3 b = new Vector3(Random.Range(-0.75f, 0.75f), 0f, Random.Range(-0.75f, 0.75f));
			SquadMemberAI component = gameObject2.GetComponent<SquadMemberAI>();
			if (component == null)
			{
				continue;
			}
			// AI stays off until Trigger calls StartAI, so the defenders wait in place.
			component.m_AutoStartAI = false;
			component.cachedTransform.position = Data.Position + b;
			component.cachedTransform.LookAt(zero);
			m_DefenderSquad.AddMember(component);
			component.LoadStats(UnitToSpawn, dictionary, false);
			UnitManager.Instance.AttachWeaponPrefabForUnitType(UnitToSpawn, gameObject2, playerWeaponLevel);
			if (ReplayManager.Instance.IsRecording())
			{
				if (ReplayManager.Instance.IsRecordingActionEvents())
				{
					ReplayManager.Instance.AddEvent(new SpawnUnitEvent(gameObject2, UnitToSpawn, !GameManager.Instance.CurrentLevel.IsHostile(), playerArmorLevel, playerWeaponLevel, component.walkSpeed, component.maxHitpoints, gameObject2.transform.position, gameObject2.transform.rotation));
				}
				else
				{
					Debug.Log("Action events are off, individual unit was not spawned.");
				}
			}
		}
		m_DefenderSquad.MergeChildren();
	}

	protected override IEnumerator TriggerLoop()
	{
		// This guard keeps a second loop from starting while one is already running. The flag is
		// cleared only after a trigger ends the loop.
		if (isSearching)
		{
			yield break;
		}
		isSearching = true;
		while (true)
		{
			if ((bool)m_DefenderSquad && m_DefenderSquad.GetMemberCount() > 0)
			{
				float range = GetRange();
				// The search radius is passed squared, so a range of 4 becomes 16.
				SquadMemberAI squadMemberAI = SquadManager.Instance.GetClosestPlayerUnitFromPosition(position, range * range) as SquadMemberAI;
				if (squadMemberAI != null)
				{
					// The loop ends after the first trigger and does not search again.
					Trigger(squadMemberAI);
					break;
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
		isSearching = false;
	}

	public override void Trigger(SquadMemberAI target)
	{
		if (!m_DefenderSquad || m_DefenderSquad.GetMemberCount() == 0)
		{
			return;
		}
		for (int i = 0; i < m_DefenderSquad.GetMemberCount(); i++)
		{
			m_DefenderSquad.GetMemberAt(i).StartAI();
		}
		m_DefenderSquad.RecalculateAiTarget(true);
		// Clearing the reference lets the released units survive the building: RemoveDefenders and
		// TriggerLoop no longer see this squad.
		m_DefenderSquad = null;
		Debug.Log(name + " reveals its ugly hand!");
	}

	protected override void RemoveDefenders()
	{
		// Members are checked for null before destruction because some may already be gone.
		if (!(m_DefenderSquad == null))
		{
			for (int i = 0; i < m_DefenderSquad.GetMemberCount(); i++)
			{
				if (m_DefenderSquad.GetMemberAt(i) != null)
				{
					Object.Destroy(m_DefenderSquad.GetMemberAt(i).gameObject);
				}
			}
			Object.Destroy(m_DefenderSquad.gameObject);
		}
	}
}
