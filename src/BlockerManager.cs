using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the stronghold's grid blockers (the locked areas of the island): which are unlocked (kept
/// per player in the local store and applied to each blocker as it registers), what the next unlock
/// costs, the areas taken by a building that is being moved, and free places for new buildings.
/// </summary>
public class BlockerManager : MonoBehaviour
{
	private const string UNLOCKED_KEY_PREFIX = "UnlockedAreas_";

	private static BlockerManager s_Instance;

	public static BlockerManager Instance
	{
		get { return s_Instance; }
	}

	/// <summary>
	/// Gold price of the first, second, ... area unlocked with gold (the last one repeats).
	/// </summary>
	public List<int> goldPrices = new List<int>();

	/// <summary>
	/// The areas that are bought with skulls, each with its price.
	/// </summary>
	public List<string> skullAreaIds = new List<string>();
	public List<int> skullAreaPrices = new List<int>();

	private readonly List<GridBlocker> m_Blockers = new List<GridBlocker>();
	private readonly List<string> m_Unlocked = new List<string>();
	private readonly List<AreaSubGrid> m_FreeSubGrids = new List<AreaSubGrid>();
	private readonly HashSet<int> m_TakenAreas = new HashSet<int>();
	private string m_LoadedFor;

	void Awake()
	{
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;
		ReadConfig();
	}

	void OnDestroy()
	{
		if (s_Instance == this)
			s_Instance = null;
	}

	// Prices the server's configuration gives replace the Inspector's.
	private void ReadConfig()
	{
		JSONObject config = LocalGame.DataConfigParams;
		if (config == null)
			return;

		JSONObject gold = config.GetField("blocker_gold_prices");
		if (gold != null && gold.list != null && gold.list.Count > 0)
		{
			goldPrices.Clear();
			for (int i = 0; i < gold.list.Count; i++)
				goldPrices.Add((int)gold.list[i].n);
		}
	}

	private string PlayerKey()
	{
		string playerId = GameManager.Instance != null ? GameManager.Instance.GetPlayerId() : string.Empty;
		return UNLOCKED_KEY_PREFIX + playerId;
	}

	private void EnsureLoaded()
	{
		string key = PlayerKey();
		if (m_LoadedFor == key)
			return;

		m_LoadedFor = key;
		m_Unlocked.Clear();
		if (!LocalDB.HasKey(key))
			return;

		string saved = LocalDB.LoadString(key);
		if (string.IsNullOrEmpty(saved))
			return;

		JSONObject json = new JSONObject(saved);
		if (json != null && json.list != null)
		{
			for (int i = 0; i < json.list.Count; i++)
			{
				string id = json.list[i].str;
				if (!string.IsNullOrEmpty(id) && !m_Unlocked.Contains(id))
					m_Unlocked.Add(id);
			}
		}
	}

	private void Save()
	{
		JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
		for (int i = 0; i < m_Unlocked.Count; i++)
			json.Add(new JSONObject("\"" + m_Unlocked[i].Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""));
		LocalDB.SaveString(PlayerKey(), json.Print(false));
	}

	/// <summary>
	/// Registers a blocker of the loaded stronghold; one the player unlocked before opens at once.
	/// </summary>
	public void AddGridBlocker(GridBlocker blocker)
	{
		if (blocker == null)
			return;

		EnsureLoaded();
		m_Blockers.RemoveAll(b => b == null);
		if (!m_Blockers.Contains(blocker))
			m_Blockers.Add(blocker);

		if (!string.IsNullOrEmpty(blocker.UniqueID) && m_Unlocked.Contains(blocker.UniqueID))
			blocker.UnBlock();
	}

	public List<GridBlocker> GetAllGridBlockers()
	{
		m_Blockers.RemoveAll(b => b == null);
		return new List<GridBlocker>(m_Blockers);
	}

	/// <summary>
	/// Records the blocker's area as unlocked (unblock: also opens it now; save: keeps it for the
	/// player's next visit).
	/// </summary>
	public void AddUnBlockedGrid(GridBlocker blocker, bool unblock, bool save)
	{
		if (blocker == null)
			return;

		EnsureLoaded();
		if (!string.IsNullOrEmpty(blocker.UniqueID) && !m_Unlocked.Contains(blocker.UniqueID))
		{
			m_Unlocked.Add(blocker.UniqueID);
			if (save)
				Save();
		}

		if (unblock)
			blocker.UnBlock();
	}

	public bool IsBlockerUnlocked(string uniqueId)
	{
		EnsureLoaded();
		return !string.IsNullOrEmpty(uniqueId) && m_Unlocked.Contains(uniqueId);
	}

	public bool AnyBlockersUnlocked()
	{
		EnsureLoaded();
		return m_Unlocked.Count > 0;
	}

	/// <summary>
	/// The first area that is still locked, null when all are open.
	/// </summary>
	public GameObject GetFirstBlocker()
	{
		m_Blockers.RemoveAll(b => b == null);
		for (int i = 0; i < m_Blockers.Count; i++)
		{
			if (!IsBlockerUnlocked(m_Blockers[i].UniqueID))
				return m_Blockers[i].gameObject;
		}
		return null;
	}

	/// <summary>
	/// Opens every locked area that unlocks by itself once its prerequisite areas are open, until no
	/// more open.
	/// </summary>
	public void CheckForAutoUnlock()
	{
		bool changed = true;
		while (changed)
		{
			changed = false;
			for (int i = 0; i < m_Blockers.Count; i++)
			{
				GridBlocker blocker = m_Blockers[i];
				if (blocker == null || !blocker.autoUnlock || IsBlockerUnlocked(blocker.UniqueID))
					continue;
				if (!DependenciesMet(blocker))
					continue;

				AddUnBlockedGrid(blocker, true, true);
				changed = true;
			}
		}
	}

	private bool DependenciesMet(GridBlocker blocker)
	{
		if (blocker.UnlockDependancyALL != null)
		{
			for (int i = 0; i < blocker.UnlockDependancyALL.Length; i++)
			{
				if (!IsBlockerUnlocked(blocker.UnlockDependancyALL[i]))
					return false;
			}
		}
		if (blocker.UnlockDependancyANY != null && blocker.UnlockDependancyANY.Length > 0)
		{
			for (int i = 0; i < blocker.UnlockDependancyANY.Length; i++)
			{
				if (IsBlockerUnlocked(blocker.UnlockDependancyANY[i]))
					return true;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// The gold price of the next area unlocked with gold.
	/// </summary>
	public int GetNextUnblockPrice()
	{
		if (goldPrices.Count == 0)
			return 0;

		EnsureLoaded();
		int unlockedWithGold = 0;
		for (int i = 0; i < m_Unlocked.Count; i++)
		{
			if (!RequiresSkull(m_Unlocked[i]))
				unlockedWithGold++;
		}
		return goldPrices[Mathf.Min(unlockedWithGold, goldPrices.Count - 1)];
	}

	public bool RequiresSkull(string uniqueId)
	{
		return !string.IsNullOrEmpty(uniqueId) && skullAreaIds.Contains(uniqueId);
	}

	public int GetNextUnblockPriceSkulls(string uniqueId)
	{
		int index = skullAreaIds.IndexOf(uniqueId);
		if (index < 0 || index >= skullAreaPrices.Count)
			return 0;
		return skullAreaPrices[index];
	}

	/// <summary>
	/// The sub-grids that an opened area frees for building and walking.
	/// </summary>
	public void RegisterInitialFreeBlocks(AreaSubGrid[] subGrids)
	{
		if (subGrids == null)
			return;

		for (int i = 0; i < subGrids.Length; i++)
		{
			if (subGrids[i] != null && !m_FreeSubGrids.Contains(subGrids[i]))
				m_FreeSubGrids.Add(subGrids[i]);
		}
	}

	public List<AreaSubGrid> GetFreeSubGrids()
	{
		return new List<AreaSubGrid>(m_FreeSubGrids);
	}

	/// <summary>
	/// Takes (take true) or gives back the area of the building with that id while it is moved.
	/// </summary>
	public void RequestAreaAction(int buildingIdHash, bool take)
	{
		if (take)
			m_TakenAreas.Add(buildingIdHash);
		else
			m_TakenAreas.Remove(buildingIdHash);
	}

	public bool IsAreaTaken(int buildingIdHash)
	{
		return m_TakenAreas.Contains(buildingIdHash);
	}

	/// <summary>
	/// Moves the position to the nearest place (searching outwards on the building grid) where a
	/// footprint of width x depth, offset from the position, overlaps no other building and no
	/// locked area.
	/// </summary>
	public void GetFreePositionFor(float width, float depth, Vector3 offset, ref Vector3 position, Building building)
	{
		float step = Mathf.Max(0.5f, BuildingManager.gridSize);
		Vector3 size = new Vector3(Mathf.Max(width, step), 100f, Mathf.Max(depth, step));
		const int maxRings = 40;

		for (int ring = 0; ring <= maxRings; ring++)
		{
			for (int x = -ring; x <= ring; x++)
			{
				for (int z = -ring; z <= ring; z++)
				{
					if (Mathf.Abs(x) != ring && Mathf.Abs(z) != ring)
						continue;

					Vector3 candidate = position + new Vector3(x * step, 0f, z * step);
					Bounds footprint = new Bounds(candidate + offset, size);
					if (IsFree(footprint, building))
					{
						position = candidate;
						return;
					}
				}
			}
		}
	}

	private bool IsFree(Bounds footprint, Building building)
	{
		List<Building> buildings = Building.AllInstances;
		if (buildings != null)
		{
			for (int i = 0; i < buildings.Count; i++)
			{
				Building other = buildings[i];
				if (other == null || other == building || other.cachedCollider == null)
					continue;
				if (other.cachedCollider.bounds.Intersects(footprint))
					return false;
			}
		}

		for (int i = 0; i < m_Blockers.Count; i++)
		{
			GridBlocker blocker = m_Blockers[i];
			if (blocker == null || blocker.cachedCollider == null || IsBlockerUnlocked(blocker.UniqueID))
				continue;
			if (blocker.cachedCollider.bounds.Intersects(footprint))
				return false;
		}
		return true;
	}
}
