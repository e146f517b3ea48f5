using UnityEngine;

/// <summary>
/// Rocket that, once shot, flies at its target transform at the given speed, following it, and
/// deals its damage to the unit or building it hits. It is gone when the target is gone or dead,
/// or after lifeTime seconds.
/// </summary>
public class HomingProjectile : MonoBehaviour
{
	[System.NonSerialized]
	public GameObject Instigator;

	// Distance at which the rocket counts as arrived.
	public float hitDistance = 0.5f;
	public float lifeTime = 10f;

	private Transform target;
	private BaseSoldierAI unitTarget;
	private Building buildingTarget;
	private int damage;
	private float speed;
	private bool shot;
	private float endTime;

	public int Damage
	{
		get { return damage; }
		set { damage = value; }
	}

	public Transform Target
	{
		get { return target; }
		set
		{
			target = value;
			unitTarget = target != null ? target.GetComponent<BaseSoldierAI>() : null;
			buildingTarget = target != null ? target.GetComponent<Building>() : null;
		}
	}

	/// <summary>
	/// Starts the flight at the given speed (units per second).
	/// </summary>
	public void Shoot(float inSpeed)
	{
		speed = inSpeed;
		shot = true;
		endTime = Time.time + lifeTime;
	}

	void Update()
	{
		if (!shot)
		{
			return;
		}

		if (target == null || (unitTarget && !unitTarget.isAlive) || (buildingTarget && buildingTarget.Destroyed) || Time.time > endTime)
		{
			Destroy(gameObject);
			return;
		}

		Transform t = transform;
		Vector3 toTarget = target.position - t.position;
		float step = speed * Time.deltaTime;
		if (toTarget.magnitude <= step + hitDistance)
		{
			t.position = target.position;
			HitTarget();
			return;
		}
		// The aim is taken again each frame, so the rocket follows a moving target.
		t.LookAt(target.position);
		t.position = Vector3.MoveTowards(t.position, target.position, step);
	}

	private void HitTarget()
	{
		if (unitTarget)
		{
			unitTarget.Takehit(damage, eWeaponTypes.CANNON, Instigator, 0f, false);
		}
		else if (buildingTarget)
		{
			buildingTarget.Takehit(damage, Instigator, eWeaponTypes.CANNON, false);
		}
		Destroy(gameObject);
	}
}
