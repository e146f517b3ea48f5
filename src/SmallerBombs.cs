using UnityEngine;

/// <summary>
/// One of the small bombs of a cluster bomb: flies from the blast in an arc to a random point within
/// the cluster's range and explodes there, hurting units and buildings around it, then is gone.
/// </summary>
public class SmallerBombs : MonoBehaviour
{
	public float flightTime = 0.8f;
	public float arcHeight = 3f;

	private Vector3 startPosition;
	private Vector3 landingPosition;
	private float radius;
	private int damage;
	private float startTime;
	private bool flying;

	/// <summary>
	/// Sends the bomb from center to a random point within range; it explodes with the given
	/// radius and damage.
	/// </summary>
	public void Init(Vector3 center, float range, float explosionRadius, int explosionDamage)
	{
		startPosition = center;
		// Uniform over the disc: the square root keeps points from crowding the centre.
		float angle = Random.Range(0f, 2f * Mathf.PI);
		float distance = Mathf.Max(0f, range) * Mathf.Sqrt(Random.Range(0f, 1f));
		landingPosition = new Vector3(center.x + Mathf.Cos(angle) * distance, center.y, center.z + Mathf.Sin(angle) * distance);
		radius = explosionRadius;
		damage = explosionDamage;
		startTime = Time.time;
		flying = true;
		transform.position = startPosition;
	}

	void Update()
	{
		if (!flying)
		{
			return;
		}

		float t = flightTime > 0f ? (Time.time - startTime) / flightTime : 1f;
		if (t >= 1f)
		{
			flying = false;
			transform.position = landingPosition;
			new ExplosiveDamage(null, landingPosition, radius, damage, null, 1f, "SFX/explosion_0", 1f, true, true, -1f, true);
			Destroy(gameObject);
			return;
		}

		Vector3 p = Vector3.Lerp(startPosition, landingPosition, t);
		// A parabola: highest half way, back on the ground at the end.
		p.y += arcHeight * 4f * t * (1f - t);
		transform.position = p;
	}
}
