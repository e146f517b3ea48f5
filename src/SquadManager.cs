using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the squads of a battle: the player's squads (the ones deployed, at most maxSquads), the
/// squads the game adds by itself (defenders, air units), which of the player's squads are selected
/// for orders, the leader, and the retreat order. Raises SquadSpawned and SquadRemoved.
/// </summary>
public class SquadManager : MonoBehaviour
{
	public static event Action SquadSpawned;
	public static event Action SquadRemoved;

	private static SquadManager s_Instance;

	public static SquadManager Instance
	{
		get { return s_Instance; }
	}

	/// <summary>
	/// How many squads the player may have deployed at once.
	/// </summary>
	public int maxSquads = 8;

	/// <summary>
	/// The table of the squad buttons, laid out again when squads come and go.
	/// </summary>
	public UITable squadButtonTable;

	/// <summary>
	/// The marker of where the selected squads go.
	/// </summary>
	public Transform targetMarker;

	public bool RetreatOrderGiven;
	public bool IsLeaderSpawned;
	public bool cancelTouch;
	public bool m_LeaderUseSkill;
	public bool m_bIgnoreRelease;

	private readonly List<Squad> m_Squads = new List<Squad>();
	private readonly List<Squad> m_DynamicSquads = new List<Squad>();
	private readonly List<Squad> m_Selected = new List<Squad>();
	private bool m_IgnoreClick;

	void Awake()
	{
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;

		JSONObject config = LocalGame.DataConfigParams;
		if (config != null && config.HasField("max_squads"))
			maxSquads = Mathf.Max(1, (int)config.GetField("max_squads").n);
	}

	void OnDestroy()
	{
		if (s_Instance == this)
			s_Instance = null;
	}

	void LateUpdate()
	{
		// Squads whose members are all gone leave.
		bool removed = false;
		for (int i = m_Squads.Count - 1; i >= 0; i--)
		{
			Squad squad = m_Squads[i];
			if (squad == null || squad.IsDead())
			{
				m_Squads.RemoveAt(i);
				m_Selected.Remove(squad);
				removed = true;
			}
		}
		m_DynamicSquads.RemoveAll(s => s == null || s.IsDead());

		if (removed)
		{
			Reposition();
			if (SquadRemoved != null)
				SquadRemoved();
		}
	}

	#region squads

	public bool CanSpawnSquad()
	{
		m_Squads.RemoveAll(s => s == null);
		return m_Squads.Count < maxSquads;
	}

	/// <summary>
	/// A squad the player deployed; its children are merged into it and it is selected alone.
	/// </summary>
	public void AddSquad(Squad squad)
	{
		if (squad == null || m_Squads.Contains(squad))
			return;

		squad.MergeChildren();
		m_Squads.Add(squad);
		SelectSquad(squad, true);

		for (int i = 0; i < squad.GetMemberCount(); i++)
		{
			SquadMemberAI member = squad.GetMemberAt(i);
			if (member != null && LeaderManager.IsLeader(member.unitType))
				IsLeaderSpawned = true;
		}

		Reposition();
		if (SquadSpawned != null)
			SquadSpawned();
	}

	/// <summary>
	/// A squad the game adds (defenders, air units): kept, never selected or counted.
	/// </summary>
	public void AddDynamicSquad(Squad squad)
	{
		if (squad != null && !m_DynamicSquads.Contains(squad))
			m_DynamicSquads.Add(squad);
	}

	public int GetSquadCount()
	{
		m_Squads.RemoveAll(s => s == null);
		return m_Squads.Count;
	}

	public Squad GetSquadAt(int index)
	{
		return index >= 0 && index < m_Squads.Count ? m_Squads[index] : null;
	}

	/// <summary>
	/// The player's leader in battle, null when he is not deployed.
	/// </summary>
	public SquadMemberAI GetLeader()
	{
		for (int i = 0; i < m_Squads.Count; i++)
		{
			Squad squad = m_Squads[i];
			if (squad == null)
				continue;
			for (int m = 0; m < squad.GetMemberCount(); m++)
			{
				SquadMemberAI member = squad.GetMemberAt(m);
				if (member != null && LeaderManager.IsLeader(member.unitType))
					return member;
			}
		}
		return null;
	}

	/// <summary>
	/// The player's unit nearest to the position within the squared range, null when none is.
	/// </summary>
	public BaseSoldierAI GetClosestPlayerUnitFromPosition(Vector3 position, float sqrRange)
	{
		BaseSoldierAI closest = null;
		float best = sqrRange;
		List<BaseSoldierAI> units = BaseSoldierAI.PlayerInstances;
		for (int i = 0; units != null && i < units.Count; i++)
		{
			BaseSoldierAI unit = units[i];
			if (unit == null)
				continue;
			float distance = ToolKit.SqrDistance2D(unit.cachedTransform.position, position);
			if (distance <= best)
			{
				best = distance;
				closest = unit;
			}
		}
		return closest;
	}

	/// <summary>
	/// All the player's units fall (the tutorial's lost battle).
	/// </summary>
	public void KillAllPlayerUnits()
	{
		List<BaseSoldierAI> units = BaseSoldierAI.PlayerInstances != null ? new List<BaseSoldierAI>(BaseSoldierAI.PlayerInstances) : new List<BaseSoldierAI>();
		for (int i = 0; i < units.Count; i++)
		{
			if (units[i] != null)
				units[i].Takehit(units[i].m_iHitpoints, default(eWeaponTypes), null, 0f, true);
		}
	}

	/// <summary>
	/// The player's squads are ordered back to their ships.
	/// </summary>
	public void Retreat()
	{
		RetreatOrderGiven = true;
		for (int i = 0; i < m_Squads.Count; i++)
		{
			Squad squad = m_Squads[i];
			for (int m = 0; squad != null && m < squad.GetMemberCount(); m++)
			{
				SquadMemberAI member = squad.GetMemberAt(m);
				if (member != null && member.isAlive)
					member.Retreat();
			}
		}
		ClearSelection();
	}

	/// <summary>
	/// The selected squads are sent at what the player touched.
	/// </summary>
	public void OrderSelectedSquads(GameObject target)
	{
		for (int i = 0; i < m_Selected.Count; i++)
		{
			if (m_Selected[i] != null)
				m_Selected[i].SetUserTarget(target);
		}
	}

	#endregion

	#region selection

	public bool IsSelected(Squad squad)
	{
		return squad != null && m_Selected.Contains(squad);
	}

	/// <summary>
	/// Selects the squad (alone, or added to the selection).
	/// </summary>
	public void SelectSquad(Squad squad, bool exclusive)
	{
		if (squad == null)
			return;
		if (exclusive)
			m_Selected.Clear();
		if (!m_Selected.Contains(squad))
			m_Selected.Add(squad);
		SetTargetPosition();
	}

	public void SelectSquads(List<Squad> squads, bool exclusive)
	{
		if (exclusive)
			m_Selected.Clear();
		if (squads == null)
			return;
		for (int i = 0; i < squads.Count; i++)
		{
			if (squads[i] != null && m_Squads.Contains(squads[i]) && !m_Selected.Contains(squads[i]))
				m_Selected.Add(squads[i]);
		}
		SetTargetPosition();
	}

	public void SelectAllSquads(bool select)
	{
		m_Selected.Clear();
		if (select)
			m_Selected.AddRange(m_Squads.FindAll(s => s != null));
		SetTargetPosition();
	}

	/// <summary>
	/// Selects the squad the leader is in.
	/// </summary>
	public void SelectSquadWithLeader()
	{
		SquadMemberAI leader = GetLeader();
		if (leader != null)
			SelectSquad(leader.GetSquad(), true);
	}

	public void SaveSquadSelection(out List<Squad> selection)
	{
		selection = new List<Squad>(m_Selected);
	}

	public void ClearSelection()
	{
		m_Selected.Clear();
	}

	/// <summary>
	/// The next touch release is not taken as an order for the selected squads.
	/// </summary>
	public void IgnoreClick()
	{
		m_IgnoreClick = true;
	}

	/// <summary>
	/// Whether the touch release is to be ignored (true once after IgnoreClick).
	/// </summary>
	public bool ConsumeIgnoreClick()
	{
		bool ignore = m_IgnoreClick || m_bIgnoreRelease || cancelTouch;
		m_IgnoreClick = false;
		return ignore;
	}

	#endregion

	#region layout

	/// <summary>
	/// Lays out the squad buttons again.
	/// </summary>
	public void Reposition()
	{
		if (squadButtonTable != null)
			squadButtonTable.repositionNow = true;
	}

	/// <summary>
	/// Puts the target marker in the middle of the selected squads.
	/// </summary>
	public void SetTargetPosition()
	{
		if (targetMarker == null)
			return;

		Vector3 sum = Vector3.zero;
		int count = 0;
		for (int i = 0; i < m_Selected.Count; i++)
		{
			Squad squad = m_Selected[i];
			if (squad == null)
				continue;
			sum += squad.transform.position;
			count++;
		}
		targetMarker.gameObject.SetActive(count > 0);
		if (count > 0)
			targetMarker.position = sum / count;
	}

	#endregion
}
