using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of soldiers that fight together: keeps its members, its side, its button in the battle
/// HUD and its objective. The objective is, in order, an override target (set by the AI to get
/// around an obstacle or reach a link), the user's target, or the target the AI picked for it.
/// </summary>
public class Squad : MonoBehaviour
{
	/// <summary>
	/// What a squad is after: nothing, a point on the ground, or an object (a building, a soldier
	/// or any other object such as an off-mesh link).
	/// </summary>
	public class TargetObjective
	{
		public enum ObjectiveType
		{
			None      = 0,
			Position  = 1,
			Transform = 2,
		}

		private ObjectiveType m_Type = ObjectiveType.None;
		private GameObject    m_GameObject;
		private Transform     m_Transform;
		private Vector3       m_Position;
		private Building      m_Building;
		private BaseSoldierAI m_Soldier;

		public TargetObjective()
		{
			m_Type = ObjectiveType.None;
		}

		public TargetObjective(Vector3 position)
		{
			m_Type = ObjectiveType.Position;
			m_Position = position;
		}

		public TargetObjective(GameObject target)
		{
			if (target == null)
			{
				m_Type = ObjectiveType.None;
				return;
			}
			m_Type = ObjectiveType.Transform;
			m_GameObject = target;
			m_Transform = target.transform;
			m_Position = m_Transform.position;
			m_Soldier = target.GetComponent<BaseSoldierAI>();
			if (m_Soldier == null)
			{
				m_Building = target.GetComponent<Building>();
				if (m_Building == null)
				{
					m_Building = target.GetComponentInParent<Building>();
				}
			}
		}

		public ObjectiveType TargetObjectiveType
		{
			get { return m_Type; }
		}

		/// <summary>
		/// The target object; null for a point or when the object is gone.
		/// </summary>
		public GameObject TargetGameObject
		{
			get { return m_GameObject ? m_GameObject : null; }
		}

		public Transform TargetTransform
		{
			get { return m_Transform ? m_Transform : null; }
		}

		public Building building
		{
			get { return m_Building ? m_Building : null; }
		}

		public BaseSoldierAI soldier
		{
			get { return m_Soldier ? m_Soldier : null; }
		}

		/// <summary>
		/// Where the target is now; an object that is gone leaves its last known position.
		/// </summary>
		public Vector3 TargetPosition
		{
			get
			{
				if (m_Type == ObjectiveType.Transform && m_Transform)
				{
					m_Position = m_Transform.position;
				}
				return m_Position;
			}
		}

		/// <summary>
		/// A point is always valid; an object while it exists and is active, a soldier while it
		/// lives and a building until it is destroyed.
		/// </summary>
		public bool IsValid
		{
			get
			{
				switch (m_Type)
				{
				case ObjectiveType.Position:
					return true;
				case ObjectiveType.Transform:
					if (!m_GameObject || !m_GameObject.activeInHierarchy)
					{
						return false;
					}
					if (m_Soldier)
					{
						return m_Soldier.isAlive;
					}
					if (!ReferenceEquals(m_Soldier, null))
					{
						return false;
					}
					if (m_Building)
					{
						return !m_Building.Destroyed;
					}
					if (!ReferenceEquals(m_Building, null))
					{
						return false;
					}
					return true;
				default:
					return false;
				}
			}
		}

		/// <summary>
		/// The point of the target nearest to pos: on a building's bounds, else its position.
		/// </summary>
		public Vector3 GetClosestTargetPositionOnBounds(Vector3 pos)
		{
			Building b = building;
			if (b != null)
			{
				return b.ClosestPointOnBounds(pos);
			}
			return TargetPosition;
		}

		/// <summary>
		/// Squared distance on the ground plane from pos to the target (to a building's bounds).
		/// </summary>
		public float GetSqrDistanceToTarget(Vector3 pos)
		{
			Vector3 p = GetClosestTargetPositionOnBounds(pos);
			float dx = p.x - pos.x;
			float dz = p.z - pos.z;
			return dx * dx + dz * dz;
		}

		/// <summary>
		/// Looks for a navmesh point at the side of the target that faces from, widening the search
		/// from sampleRadius up to maxDistance; with limitToRange false the search goes on to at
		/// least 4 units, for targets whose position lies deep inside their footprint. On success
		/// result is set to the point.
		/// </summary>
		public bool GetClosestPositionOnNavMesh(Vector3 from, ref Vector3 result, float sampleRadius, float maxDistance, bool limitToRange = true)
		{
			if (!IsValid)
			{
				return false;
			}

			Vector3 goal = GetClosestTargetPositionOnBounds(from);
			float limit = limitToRange ? maxDistance : Mathf.Max(maxDistance, 4f);
			float radius = sampleRadius > 0f ? sampleRadius : 0.25f;
			if (limit < radius)
			{
				limit = radius;
			}

			NavMeshHit hit;
			while (true)
			{
				if (NavMesh.SamplePosition(goal, out hit, radius, BaseSoldierAI.m_NavMeshLayerWithWalls))
				{
					result = hit.position;
					return true;
				}
				if (radius >= limit)
				{
					return false;
				}
				radius = Mathf.Min(limit, radius * 2f);
			}
		}
	}

	/// <summary>
	/// Number of squads made so far; the squad builder names its squads after it.
	/// </summary>
	public static int s_SquadIndex = 0;

	public List<SquadMemberAI> m_Members = new List<SquadMemberAI>();

	public GameObject centerObject;

	public TargetObjective userTarget;
	public TargetObjective overrideTarget;
	private TargetObjective m_AiTarget;

	// The AI target is looked for again at most this often while the squad has none.
	private const float kAiTargetRetryInterval = 0.25f;
	private float m_NextAiTargetSearch = -1f;

	private bool m_IsEnemy = false;
	private bool m_Spawned = false;
	// An order (a new objective, or the spawn) that members whose AI starts later still have to
	// follow.
	private bool m_OrderPending = false;
	private float m_Health = 1f;
	private int m_SquadIndex;

	private SquadButton m_Button;
	private Dictionary<UnitTypes, int> m_AllocatedCrew = new Dictionary<UnitTypes, int>();
	// Members ever added count towards the full health, so the dead lower it.
	private HashSet<SquadMemberAI> m_CountedMembers = new HashSet<SquadMemberAI>();
	private int m_FullHitpoints = 0;

	private void Awake()
	{
		s_SquadIndex++;
		m_SquadIndex = s_SquadIndex;
		if (centerObject == null)
		{
			centerObject = new GameObject("Center");
			centerObject.transform.parent = transform;
			centerObject.transform.localPosition = Vector3.zero;
		}
	}

	private void Update()
	{
		UpdateCenter();
		CheckOverrideReached();
		PassOnPendingOrder();
	}

	/// <summary>
	/// Members still idle (their AI started after the order was given) look for a path to the
	/// objective once the squad has one; the order is done when no living member is idle.
	/// </summary>
	private void PassOnPendingOrder()
	{
		if (!m_OrderPending)
		{
			return;
		}
		TargetObjective target = GetTarget();
		if (target == null || !target.IsValid)
		{
			return;
		}
		bool anyIdle = false;
		for (int i = 0; i < m_Members.Count; i++)
		{
			SquadMemberAI member = m_Members[i];
			if (member == null || !member.isAlive || member.IsRetreating() || member.IsCheering())
			{
				continue;
			}
			if (member.GetCurrentState() == SquadMemberAI.States.Idle)
			{
				anyIdle = true;
				member.ChangeState(SquadMemberAI.States.FindPath);
			}
		}
		if (!anyIdle)
		{
			m_OrderPending = false;
		}
	}

	private void OnDestroy()
	{
		// A button in the HUD's table is not a child of the squad, so it goes with it here.
		if (m_Button != null && m_Button.transform.parent != transform)
		{
			Destroy(m_Button.gameObject);
		}
	}

	// MEMBERS
	//-----------
	public void AddMember(SquadMemberAI member)
	{
		if (member == null)
		{
			return;
		}

		if (!m_Members.Contains(member))
		{
			m_Members.Add(member);
		}

		member.SetSquad(this);
		member.SetEnemy(m_IsEnemy);

		if (m_CountedMembers.Add(member))
		{
			m_FullHitpoints += member.maxHitpoints;

			// A member that was planned in the builder already has its icon on the button.
			int allocated;
			if (m_AllocatedCrew.TryGetValue(member.unitType, out allocated) && allocated > 0)
			{
				m_AllocatedCrew[member.unitType] = allocated - 1;
			}
			else if (m_Button != null)
			{
				m_Button.AddSoldier(member.unitType);
			}
		}

		UpdateCenter();
		UpdateHP();
	}

	public void RemoveMember(SquadMemberAI member)
	{
		if (member == null || !m_Members.Remove(member))
		{
			return;
		}

		if (m_Button != null)
		{
			m_Button.RemoveALiveSoldier(member.unitType);
		}

		UpdateHP();
	}

	public SquadMemberAI GetMemberAt(int index)
	{
		if (index < 0 || index >= m_Members.Count)
		{
			return null;
		}
		return m_Members[index];
	}

	public int GetMemberCount()
	{
		return m_Members.Count;
	}

	/// <summary>
	/// A unit of this type was planned into the squad in the builder: its icon goes on the button.
	/// </summary>
	public void AllocateCrew(UnitTypes unitType)
	{
		CreateButton();
		int allocated;
		m_AllocatedCrew.TryGetValue(unitType, out allocated);
		m_AllocatedCrew[unitType] = allocated + 1;
		if (m_Button != null)
		{
			m_Button.AddSoldier(unitType);
		}
	}

	/// <summary>
	/// A planned unit of this type was taken out of the squad again.
	/// </summary>
	public void DeallocateCrew(UnitTypes unitType)
	{
		int allocated;
		if (m_AllocatedCrew.TryGetValue(unitType, out allocated) && allocated > 0)
		{
			m_AllocatedCrew[unitType] = allocated - 1;
		}
		if (m_Button != null)
		{
			m_Button.RemoveALiveSoldier(unitType);
		}
	}

	/// <summary>
	/// Each member's meshes are merged once its attachments are in place.
	/// </summary>
	public void MergeChildren()
	{
		for (int i = 0; i < m_Members.Count; i++)
		{
			SquadMemberAI member = m_Members[i];
			if (member == null)
			{
				continue;
			}
			if (member.GetComponent<UnitOptimizer>() == null && member.GetComponent<MeshMerger>() == null)
			{
				member.gameObject.AddComponent<UnitOptimizer>();
			}
		}
	}

	// SIDE AND STATE
	//-----------
	public void SetEnemy()
	{
		m_IsEnemy = true;
		for (int i = 0; i < m_Members.Count; i++)
		{
			if (m_Members[i] != null)
			{
				m_Members[i].SetEnemy(true);
			}
		}
	}

	public bool IsEnemy
	{
		get { return m_IsEnemy; }
	}

	public bool IsRetreating
	{
		get
		{
			for (int i = 0; i < m_Members.Count; i++)
			{
				if (m_Members[i] != null && m_Members[i].IsRetreating())
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// True when no member is left alive.
	/// </summary>
	public bool IsDead()
	{
		for (int i = 0; i < m_Members.Count; i++)
		{
			if (m_Members[i] != null && m_Members[i].isAlive)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Share of the squad's full hitpoints that its living members still have, from 0 to 1.
	/// </summary>
	public float Health
	{
		get { return m_Health; }
	}

	public void UpdateHP()
	{
		int current = 0;
		int full = 0;
		for (int i = 0; i < m_Members.Count; i++)
		{
			SquadMemberAI member = m_Members[i];
			if (member == null)
			{
				continue;
			}
			full += member.maxHitpoints;
			if (member.isAlive)
			{
				current += member.m_iHitpoints;
			}
		}
		// Full hitpoints can change when members load their stats after joining.
		if (full > m_FullHitpoints)
		{
			m_FullHitpoints = full;
		}
		m_Health = m_FullHitpoints > 0 ? Mathf.Clamp01((float)current / (float)m_FullHitpoints) : 0f;
	}

	/// <summary>
	/// The shortest attack range of the members, so that a point in range of the squad is in
	/// range of each of them.
	/// </summary>
	public float AttackRange
	{
		get
		{
			float range = float.MaxValue;
			for (int i = 0; i < m_Members.Count; i++)
			{
				SquadMemberAI member = m_Members[i];
				if (member != null && member.isAlive && member.AttackRange < range)
				{
					range = member.AttackRange;
				}
			}
			return range == float.MaxValue ? 2f : range;
		}
	}

	// BUTTON
	//-----------
	/// <summary>
	/// Makes the squad's button in the battle HUD, once.
	/// </summary>
	public void CreateButton()
	{
		if (m_Button != null)
		{
			return;
		}

		GameObject buttonObject = null;
		Object prefab = Resources.Load("Menu/HUD/SquadButton");
		if (prefab != null)
		{
			buttonObject = Instantiate(prefab) as GameObject;
		}
		if (buttonObject == null)
		{
			buttonObject = new GameObject("SquadButton");
		}
		buttonObject.name = "SquadButton_" + m_SquadIndex;
		// The button goes into the HUD's table of squad buttons when there is one.
		UITable buttonTable = SquadManager.Instance != null ? SquadManager.Instance.squadButtonTable : null;
		buttonObject.transform.parent = buttonTable != null ? buttonTable.transform : transform;

		m_Button = buttonObject.GetComponent<SquadButton>();
		if (m_Button == null)
		{
			// Without the button's art, the row that holds the crew icons is made here: the button
			// looks it up when it wakes.
			if (buttonObject.transform.FindChild("Table") == null)
			{
				GameObject table = new GameObject("Table");
				table.transform.parent = buttonObject.transform;
				GameObject holder = new GameObject("UnitButtonHolder");
				holder.transform.parent = table.transform;
			}
			m_Button = buttonObject.AddComponent<SquadButton>();
		}
		m_Button.m_Squad = this;
		m_Button.m_SquadIndex = m_SquadIndex;
		m_Button.SetSquadColor(m_IsEnemy ? Color.red : Color.white);
	}

	public void SetThresholdFill(float fill)
	{
		if (m_Button != null)
		{
			m_Button.SetThresholdFill(fill);
		}
	}

	/// <summary>
	/// The squad is on the field: its button shows health and crew from now on.
	/// </summary>
	public void OnSpawn()
	{
		m_Spawned = true;
		m_OrderPending = true;
		if (m_Button != null)
		{
			m_Button.SquadCreated();
		}
		UpdateCenter();
		UpdateHP();
	}

	public bool IsSpawned
	{
		get { return m_Spawned; }
	}

	// TARGETS
	//-----------
	/// <summary>
	/// The objective the members go for: a valid override target, else a valid user target,
	/// else the AI's own target (looked for again when it is gone). Targets that became invalid
	/// are dropped. Null when there is nothing to go for.
	/// </summary>
	public TargetObjective GetTarget()
	{
		if (overrideTarget != null)
		{
			if (overrideTarget.IsValid)
			{
				return overrideTarget;
			}
			overrideTarget = null;
		}

		if (userTarget != null)
		{
			if (userTarget.IsValid)
			{
				return userTarget;
			}
			userTarget = null;
		}

		if (m_AiTarget == null || !m_AiTarget.IsValid)
		{
			if (Time.time >= m_NextAiTargetSearch)
			{
				m_NextAiTargetSearch = Time.time + kAiTargetRetryInterval;
				m_AiTarget = FindAiTarget();
			}
			else if (m_AiTarget != null && !m_AiTarget.IsValid)
			{
				m_AiTarget = null;
			}
		}

		return m_AiTarget;
	}

	/// <summary>
	/// The user's order: go for this object. Null clears the order, so the AI picks again.
	/// </summary>
	public void SetUserTarget(GameObject target)
	{
		userTarget = target != null ? new TargetObjective(target) : null;
		if (userTarget != null)
		{
			// A new order replaces detours taken for the previous one.
			overrideTarget = null;
		}
		RetargetMembers();
	}

	/// <summary>
	/// A target that comes before the user's, for blocking buildings, links on the way and
	/// attackers; null clears it.
	/// </summary>
	public void SetOverrideTarget(GameObject target)
	{
		overrideTarget = target != null ? new TargetObjective(target) : null;
		RetargetMembers();
	}

	/// <summary>
	/// Picks the AI target again: always when forced, else only when the current one is gone. The
	/// members then look for a path to the objective.
	/// </summary>
	public void RecalculateAiTarget(bool force)
	{
		if (force || m_AiTarget == null || !m_AiTarget.IsValid)
		{
			m_NextAiTargetSearch = Time.time + kAiTargetRetryInterval;
			m_AiTarget = FindAiTarget();
		}
		RetargetMembers();
	}

	private TargetObjective FindAiTarget()
	{
		for (int i = 0; i < m_Members.Count; i++)
		{
			SquadMemberAI member = m_Members[i];
			if (member == null || !member.isAlive)
			{
				continue;
			}
			GameObject target = member.GetPotentialTarget();
			if (target != null)
			{
				return new TargetObjective(target);
			}
			// The first living member decides for the squad.
			break;
		}
		return null;
	}

	/// <summary>
	/// Members that fight or wait look for a path to the new objective; retreating members and
	/// special attacks are left alone. Members whose AI has not started yet follow when it does.
	/// </summary>
	private void RetargetMembers()
	{
		m_OrderPending = true;
		for (int i = 0; i < m_Members.Count; i++)
		{
			SquadMemberAI member = m_Members[i];
			if (member == null || !member.isAlive || member.IsRetreating() || member.IsCheering())
			{
				continue;
			}
			SquadMemberAI.States state = member.GetCurrentState();
			if (state == SquadMemberAI.States.Retreat || state == SquadMemberAI.States.SpecialAttack)
			{
				continue;
			}
			member.ChangeState(SquadMemberAI.States.FindPath);
		}
	}

	/// <summary>
	/// An override target that is neither a building nor a soldier (a link or waypoint) is done
	/// once a member reaches it; the squad then goes back to its other objectives.
	/// </summary>
	private void CheckOverrideReached()
	{
		if (overrideTarget == null || overrideTarget.TargetObjectiveType != TargetObjective.ObjectiveType.Transform)
		{
			return;
		}
		if (overrideTarget.building != null || overrideTarget.soldier != null)
		{
			return;
		}
		for (int i = 0; i < m_Members.Count; i++)
		{
			SquadMemberAI member = m_Members[i];
			if (member == null || !member.isAlive)
			{
				continue;
			}
			float range = Mathf.Max(1f, member.AttackRange);
			if (overrideTarget.GetSqrDistanceToTarget(member.cachedTransform.position) <= range * range)
			{
				overrideTarget = null;
				RetargetMembers();
				return;
			}
		}
	}

	private void UpdateCenter()
	{
		if (centerObject == null)
		{
			return;
		}
		Vector3 sum = Vector3.zero;
		int count = 0;
		for (int i = 0; i < m_Members.Count; i++)
		{
			SquadMemberAI member = m_Members[i];
			if (member == null || !member.isAlive)
			{
				continue;
			}
			sum += member.cachedTransform.position;
			count++;
		}
		if (count > 0)
		{
			// The squad's own transform (and the children on it, such as its circle) stands in
			// the middle of its living members.
			transform.position = sum / count;
			centerObject.transform.localPosition = Vector3.zero;
		}
	}
}
