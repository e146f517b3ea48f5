using UnityEngine;

/// <summary>
/// Shot of a ranged soldier that leaves on a frame of its attack animation: the soldier's AI sets
/// the pending shot with SetValues and the AnimEvent of the same object fires it. The projectile
/// prefab (an arcing bottle or shell, a bullet, a rocket or an arrow) is spawned at firePoint and
/// aimed at the target; without a prefab the shot hits the target at once.
/// </summary>
public class ActionFireProjectile : MonoBehaviour
{
	public GameObject projectilePrefab;
	public Transform firePoint;
	// Seconds before a spawned projectile that hit nothing is removed.
	public float projectileLifeTime = 10f;

	private bool m_Pending;
	private GameObject m_Target;
	private BaseSoldierAI m_Shooter;
	private int m_Damage;
	private float m_Area;
	private float m_Duration;

	public bool HasPendingShot
	{
		get { return m_Pending; }
	}

	public void SetValues(GameObject target, BaseSoldierAI shooter, int damage, float area)
	{
		SetValues(target, shooter, damage, area, 0f);
	}

	/// <summary>
	/// duration is how long the shot's effect lasts (the fire of a molotov).
	/// </summary>
	public void SetValues(GameObject target, BaseSoldierAI shooter, int damage, float area, float duration)
	{
		m_Pending = target != null;
		m_Target = target;
		m_Shooter = shooter;
		m_Damage = damage;
		m_Area = area;
		m_Duration = duration;
	}

	public void ResetValue()
	{
		m_Pending = false;
		m_Target = null;
		m_Shooter = null;
		m_Damage = 0;
		m_Area = 0f;
		m_Duration = 0f;
	}

	/// <summary>
	/// Fires the pending shot, if any, and uses it up.
	/// </summary>
	public void Fire()
	{
		if (!m_Pending)
		{
			return;
		}
		GameObject target = m_Target;
		BaseSoldierAI shooter = m_Shooter;
		int damage = m_Damage;
		float area = m_Area;
		float duration = m_Duration;
		ResetValue();

		if (target == null || (shooter != null && !shooter.isAlive))
		{
			return;
		}
		GameObject instigator = shooter != null ? shooter.cachedGameObject : null;
		bool enemyShooter = shooter != null && shooter.IsEnemy();

		if (projectilePrefab == null)
		{
			HitAtOnce(target, instigator, damage);
			return;
		}

		Transform from = firePoint != null ? firePoint : transform;
		GameObject projectile = Instantiate(projectilePrefab, from.position, from.rotation) as GameObject;
		if (projectile == null)
		{
			HitAtOnce(target, instigator, damage);
			return;
		}

		BallisticProjectile ballistic = projectile.GetComponent<BallisticProjectile>();
		PistolBullet bullet = projectile.GetComponent<PistolBullet>();
		HomingProjectile rocket = projectile.GetComponent<HomingProjectile>();
		ArrowScript arrow = projectile.GetComponent<ArrowScript>();

		if (ballistic != null)
		{
			Molotov molotov = ballistic as Molotov;
			if (molotov != null)
			{
				molotov.burnDuration = duration;
			}
			ballistic.Instigator = instigator;
			ballistic.Damage = damage;
			ballistic.SplashRadius = area;
			// An enemy's shot hurts the player's units; a player's shot hurts buildings.
			ballistic.DamagePlayerUnits = enemyShooter;
			ballistic.DamageBuildings = !enemyShooter;
			ballistic.Target = target;
		}
		else if (bullet != null)
		{
			bullet.Instigator = instigator;
			bullet.Damage = damage;
			bullet.DamagePlayerUnits = enemyShooter;
			bullet.Target = target;
		}
		else if (rocket != null)
		{
			rocket.Instigator = instigator;
			rocket.Damage = damage;
			rocket.Target = target.transform;
			rocket.Shoot(10f);
		}
		else if (arrow != null)
		{
			arrow.Instigator = instigator;
			arrow.Damage = damage;
			arrow.ArrowTarget = target;
		}
		else
		{
			// A prefab that is only a visual: the shot still lands.
			HitAtOnce(target, instigator, damage);
		}

		if (projectile)
		{
			Destroy(projectile, projectileLifeTime);
		}
	}

	private static void HitAtOnce(GameObject target, GameObject instigator, int damage)
	{
		BaseSoldierAI soldier = target.GetComponent<BaseSoldierAI>();
		if (soldier != null)
		{
			if (soldier.isAlive)
			{
				soldier.Takehit(damage, eWeaponTypes.ARROW, instigator, 0f, false);
			}
			return;
		}
		Building building = target.GetComponent<Building>();
		if (building != null && !building.Destroyed)
		{
			building.Takehit(damage, instigator, eWeaponTypes.ARROW, false);
		}
	}
}
