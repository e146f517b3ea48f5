using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One map of the map menu (colonies, enemies, friends, ...). Populate shows it and reveals the
/// colony spawns that are open to the player from the colony data the server sent (a spawn that is
/// unlocked by default, or unlocked by the server; a conquered colony opens the maps it unlocks).
/// CenterColony moves the map so that a colony sits in the middle of the view.
/// </summary>
public class Map : MonoBehaviour
{
	public MAP_TYPE tileType = MAP_TYPE.TYPE_NONE;

	/// <summary>
	/// How fast CenterColony moves the map (0 or less: at once).
	/// </summary>
	public float centerSpeed = 0f;

	private Vector3 m_TargetPosition;
	private bool m_Centering;

	public void Populate()
	{
		gameObject.SetActive(true);

		List<ColonyData> colonies = null;
		if (GameManager.Instance != null)
			colonies = GameManager.Instance.GetColoniesData();

		MapVillageSpawn[] spawns = GetComponentsInChildren<MapVillageSpawn>(true);
		for (int i = 0; i < spawns.Length; i++)
		{
			MapVillageSpawn spawn = spawns[i];
			if (spawn == null)
				continue;

			ColonyData data = FindColony(colonies, spawn.levelName);
			bool unlocked = spawn.DefaultUnlocked || (data != null && data.IsUnlocked);
			spawn.SetEnabled(unlocked);

			if (data != null && data.IsConquered && spawn.UnlockMaps != null)
			{
				for (int m = 0; m < spawn.UnlockMaps.Count; m++)
				{
					GameObject unlock = spawn.UnlockMaps[m];
					if (unlock == null)
						continue;
					unlock.SetActive(true);
					MapVillageSpawn[] opened = unlock.GetComponentsInChildren<MapVillageSpawn>(true);
					for (int o = 0; o < opened.Length; o++)
						opened[o].SetEnabled(true);
				}
			}
		}
	}

	private static ColonyData FindColony(List<ColonyData> colonies, string levelName)
	{
		if (colonies == null || string.IsNullOrEmpty(levelName))
			return null;
		return colonies.Find(delegate(ColonyData match) { return match.Id == levelName; });
	}

	/// <summary>
	/// Moves the map so that the colony at the given local position (in the map's space) comes to
	/// the middle.
	/// </summary>
	public void CenterColony(Vector3 colonyLocalPosition)
	{
		Vector3 scale = transform.localScale;
		Vector3 target = new Vector3(-colonyLocalPosition.x * scale.x, -colonyLocalPosition.y * scale.y, transform.localPosition.z);
		if (centerSpeed <= 0f)
		{
			transform.localPosition = target;
			m_Centering = false;
			return;
		}
		m_TargetPosition = target;
		m_Centering = true;
	}

	void Update()
	{
		if (!m_Centering)
			return;

		transform.localPosition = Vector3.MoveTowards(transform.localPosition, m_TargetPosition, centerSpeed * Time.deltaTime);
		if ((transform.localPosition - m_TargetPosition).sqrMagnitude < 0.0001f)
		{
			transform.localPosition = m_TargetPosition;
			m_Centering = false;
		}
	}
}
