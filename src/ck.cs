using UnityEngine;

/// <summary>
/// Pooled cluster-bomb fragment: flies a parabolic arc from its start to a random point nearby,
/// spinning, then explodes and returns to the pool.
/// </summary>
internal sealed class ck : MonoBehaviour
{
	private GameObject explosionPrefab;

	private Vector3 targetPosition = Vector3.zero;

	private Vector3 spin = Vector3.zero;

	private float scatterRadius;

	private Vector3 startPosition = Vector3.zero;

	private float peakHeight;

	private float curvature;

	private int damage;

	private float damageRadius;

	private Vector3 direction = Vector3.zero;

	private Vector3 halfway = Vector3.zero;

	private float elapsed;

	private float speed = 2f;

	/// <summary>
	/// Resets every field first because pooled instances are reused, so state from an earlier
	/// flight must not leak into this one.
	/// </summary>
	internal void xu(Vector3 origin, float scatter, float radius, int hitDamage)
	{
		explosionPrefab = Resources.Load(bl.wn(-1075488783)) as GameObject;
		targetPosition = Vector3.zero;
		spin = Vector3.zero;
		peakHeight = 0f;
		curvature = 0f;
		direction = Vector3.zero;
		halfway = Vector3.zero;
		startPosition = origin;
		scatterRadius = scatter;
		damage = hitDamage;
		damageRadius = radius;
		elapsed = 0f;
		speed = UnitManager.Instance.GetConsumableSpeed(PowerupType.GangClusterBombPiece);
		// Offset is a random heading times a scaled (1,0,1), so its length is up to about 1.41
		// times the scatter distance, not the scatter distance itself.
		Vector3 offset = Quaternion.Euler(0f, Random.Range(0f, 359f), 0f) * (new Vector3(1f, 0f, 1f) * Random.Range(0.1f, scatterRadius));
		targetPosition = startPosition + offset;
		peakHeight = offset.magnitude;
		float halfDistance = offset.magnitude / 2f;
		// Parabola y = a*d*d + peak, with d measured from the horizontal midpoint, reaches zero at
		// both ends. Example: offset length 4 gives peak 4, half 2, a = -1.
		curvature = 0f - peakHeight / (halfDistance * halfDistance);
		direction.x = targetPosition.x - startPosition.x;
		direction.z = targetPosition.z - startPosition.z;
		direction.y = 0f;
		halfway = direction / 2f;
		spin = new Vector3(Random.Range(0f, 359f), Random.Range(0f, 359f), Random.Range(0f, 359f)) * Random.Range(0.2f, 1f);
		StartCoroutine(Fly());
	}

	private System.Collections.IEnumerator Fly()
	{
		elapsed = 0f;
		// The loop runs while the object exists, so the 20-second check does not end it; the break
		// below ends it on arrival or on dropping below the start height.
		while (elapsed < 20f || gameObject != null || this != null)
		{
			yield return null;
			Vector3 offset = Vector3.zero;
			float distance = 0f;
			elapsed += Time.deltaTime;
			if (gameObject != null && gameObject.transform != null)
			{
				Vector3 position = gameObject.transform.position;
				// Stops once within 0.01 of the target or when the arc falls under the start
				// height, so overshoot still ends the flight.
				if (Vector3.Distance(position, targetPosition) > 0.01f && !(position.y < startPosition.y))
				{
					// Horizontal travel grows linearly with elapsed time; height comes from the
					// parabola using the distance to the midpoint.
					offset = direction.normalized * elapsed * speed;
					distance = (offset - halfway).magnitude;
					offset.y = curvature * distance * distance + peakHeight;
					position = startPosition + offset;
					gameObject.transform.position = position;
					gameObject.transform.Rotate(spin * Time.deltaTime);
					continue;
				}
				break;
			}
		}
		// The object may already have been destroyed while yielding, so this is checked before
		// exploding and releasing it to the pool.
		if (gameObject != null)
		{
			new ExplosiveDamage(null, gameObject.transform.position, damageRadius, damage, explosionPrefab, 1f, bl.wn(-1075474119), 1000f, true, true, -1f, false);
			ObjectPoolManager.DestroyPooled(gameObject);
		}
	}
}
