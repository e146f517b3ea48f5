using UnityEngine;

/// <summary>
/// Damage of a soldier's attack that lands on a frame of its attack animation: the soldier's AI
/// sets the pending hit with SetValues, the AnimEvent of the same object fires it (DoDamage) and the
/// hit is then used up. ResetValue drops a hit that has not landed.
/// </summary>
public class ActionDoDamage : MonoBehaviour
{
	private enum PendingKind
	{
		None,
		Building,
		Soldier,
		Area,
	}

	private PendingKind m_Pending = PendingKind.None;
	private Building m_Building;
	private BaseSoldierAI m_Soldier;
	private GameObject m_Target;
	private Vector3 m_Origin;
	private int m_Damage;
	private float m_Area;
	private float m_KnockBack;
	private bool m_ForceHit;
	private eWeaponTypes m_Weapon = eWeaponTypes.NONE;
	private BaseSoldierAI m_Owner;

	/// <summary>
	/// The soldier whose attack this is: the nearest BaseSoldierAI up the hierarchy.
	/// </summary>
	public BaseSoldierAI Owner
	{
		get
		{
			if (m_Owner == null)
			{
				m_Owner = GetComponentInParent<BaseSoldierAI>();
			}
			return m_Owner;
		}
	}

	public bool HasPendingDamage
	{
		get { return m_Pending != PendingKind.None; }
	}

	/// <summary>
	/// A hit on a building.
	/// </summary>
	public void SetValues(Building building, int damage, eWeaponTypes weapon)
	{
		ResetValue();
		if (building == null)
		{
			return;
		}
		m_Pending = PendingKind.Building;
		m_Building = building;
		m_Damage = damage;
		m_Weapon = weapon;
	}

	/// <summary>
	/// A hit on a soldier; forceHit makes it land during a replay too.
	/// </summary>
	public void SetValues(BaseSoldierAI soldier, int damage, eWeaponTypes weapon, float knockBack, bool forceHit)
	{
		ResetValue();
		if (soldier == null)
		{
			return;
		}
		m_Pending = PendingKind.Soldier;
		m_Soldier = soldier;
		m_Damage = damage;
		m_Weapon = weapon;
		m_KnockBack = knockBack;
		m_ForceHit = forceHit;
	}

	/// <summary>
	/// A blow on the ground at the target, from origin: it hits everything of the other side within
	/// area of the target.
	/// </summary>
	public void SetValues(GameObject target, Vector3 origin, int damage, float area, eWeaponTypes weapon, float knockBack = 0f)
	{
		ResetValue();
		if (target == null)
		{
			return;
		}
		m_Pending = PendingKind.Area;
		m_Target = target;
		m_Origin = origin;
		m_Damage = damage;
		m_Area = area;
		m_Weapon = weapon;
		m_KnockBack = knockBack;
	}

	public void ResetValue()
	{
		m_Pending = PendingKind.None;
		m_Building = null;
		m_Soldier = null;
		m_Target = null;
		m_Damage = 0;
		m_Area = 0f;
		m_KnockBack = 0f;
		m_ForceHit = false;
		m_Weapon = eWeaponTypes.NONE;
	}

	/// <summary>
	/// Lands the pending hit, if any, and uses it up.
	/// </summary>
	public void DoDamage()
	{
		PendingKind pending = m_Pending;
		Building building = m_Building;
		BaseSoldierAI soldier = m_Soldier;
		GameObject target = m_Target;
		int damage = m_Damage;
		float area = m_Area;
		float knockBack = m_KnockBack;
		bool forceHit = m_ForceHit;
		eWeaponTypes weapon = m_Weapon;
		ResetValue();

		BaseSoldierAI owner = Owner;
		GameObject instigator = owner != null ? owner.cachedGameObject : null;
		if (owner != null && !owner.isAlive)
		{
			return;
		}

		switch (pending)
		{
		case PendingKind.Building:
			if (building && !building.Destroyed)
			{
				building.Takehit(damage, instigator, weapon, false);
			}
			break;
		case PendingKind.Soldier:
			if (soldier && soldier.isAlive)
			{
				soldier.Takehit(damage, weapon, instigator, knockBack, forceHit);
			}
			break;
		case PendingKind.Area:
			if (target)
			{
				new KongSmash(instigator, target.transform.position, area, damage, null, 0f, true, true);
			}
			break;
		}
	}
}
