using UnityEngine;

/// <summary>
/// Arrow shot by an archer tower: flies straight at its target, following it, and hits it with its
/// damage on arrival. It is gone when the target dies, is destroyed or disappears, and when it
/// falls to the ground.
/// </summary>
public class ArrowScript : MonoBehaviour
{
	public float speed = 15f;
	// Distance at which the arrow counts as arrived.
	public float hitDistance = 0.5f;

	[System.NonSerialized]
	public GameObject Instigator;

	private GameObject arrowTarget;
	private BaseSoldierAI unitTarget;
	private Building buildingTarget;
	private int damage;

	public int Damage
	{
		get { return damage; }
		set { damage = value; }
	}

	public GameObject ArrowTarget
	{
		get { return arrowTarget; }
		set
		{
			arrowTarget = value;
			if (arrowTarget != null)
			{
				unitTarget = arrowTarget.GetComponent<BaseSoldierAI>();
				buildingTarget = arrowTarget.GetComponent<Building>();
				transform.LookAt(arrowTarget.transform.position);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}

	void Update()
	{
		if (arrowTarget == null || (unitTarget && !unitTarget.isAlive) || (buildingTarget && buildingTarget.Destroyed))
		{
			Destroy(gameObject);
			return;
		}

		Transform t = transform;
		Vector3 targetPosition = arrowTarget.transform.position;
		t.LookAt(targetPosition);
		t.position = Vector3.MoveTowards(t.position, targetPosition, speed * Time.deltaTime);

		if (Vector3.Distance(t.position, targetPosition) <= hitDistance)
		{
			HitTarget();
			return;
		}

		if (t.position.y < 0f)
		{
			Destroy(gameObject);
		}
	}

	private void HitTarget()
	{
		if (unitTarget)
		{
			unitTarget.Takehit(damage, eWeaponTypes.ARROW, Instigator, 0f, false);
		}
		else if (buildingTarget)
		{
			buildingTarget.Takehit(damage, Instigator, eWeaponTypes.ARROW, false);
		}
		Destroy(gameObject);
	}
}
