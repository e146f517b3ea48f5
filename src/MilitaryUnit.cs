using UnityEngine;

/// <summary>
/// A unit of a given type and team made from its prefab, at a place, outside any squad or battle.
/// Its models are the instances made from the prefab (baseAI.ModelInstances). Destroy removes the
/// unit; a locked unit leaves its models in the scene, so a caller can keep them.
/// </summary>
public class MilitaryUnit
{
	/// <summary>
	/// The unit's soldier: its AI component, if the prefab has one, and its model instances.
	/// </summary>
	public class UnitAI
	{
		public BaseSoldierAI soldier;
		public Transform[] ModelInstances = new Transform[0];
	}

	public UnitTypes unitType;
	public MCCTeams team;
	/// <summary>
	/// While set, Destroy does not remove the models.
	/// </summary>
	public bool isLocked;
	public UnitAI baseAI = new UnitAI();

	private bool m_Destroyed;

	/// <summary>
	/// Makes the unit's model from its prefab at position and rotation, under parent when given.
	/// The model's AI is switched off: the unit stands still.
	/// </summary>
	public static MilitaryUnit Spawn(UnitTypes unitType, MCCTeams team, Transform parent, Vector3 position, Quaternion rotation)
	{
		MilitaryUnit unit = new MilitaryUnit();
		unit.unitType = unitType;
		unit.team = team;

		Object prefab = UnitManager.Instance != null ? UnitManager.Instance.GetPrefabForUnitType(unitType, 0, false, null) : null;
		if (prefab == null)
		{
			Debug.LogWarning("MilitaryUnit: no prefab for " + unitType);
			return unit;
		}

		GameObject model = Object.Instantiate(prefab, position, rotation) as GameObject;
		if (model == null)
		{
			return unit;
		}
		if (parent != null)
		{
			model.transform.parent = parent;
		}

		BaseSoldierAI soldier = model.GetComponent<BaseSoldierAI>();
		if (soldier != null)
		{
			SquadMemberAI member = soldier as SquadMemberAI;
			if (member != null)
			{
				member.m_AutoStartAI = false;
			}
			soldier.enabled = false;
		}
		unit.baseAI.soldier = soldier;
		unit.baseAI.ModelInstances = new Transform[] { model.transform };
		return unit;
	}

	/// <summary>
	/// Removes the unit: its models too unless it is locked.
	/// </summary>
	public void Destroy()
	{
		if (m_Destroyed)
		{
			return;
		}
		m_Destroyed = true;
		if (isLocked)
		{
			return;
		}
		for (int i = 0; i < baseAI.ModelInstances.Length; i++)
		{
			if (baseAI.ModelInstances[i] != null)
			{
				Object.Destroy(baseAI.ModelInstances[i].gameObject);
			}
		}
		baseAI.ModelInstances = new Transform[0];
		baseAI.soldier = null;
	}
}
