/*
 * Records the unit's position each frame while its x is below 9000. Once the unit's name ends in
 * "(Clone)", it spawns a pooled particle at that last position and removes itself.
 */
using UnityEngine;

public class DestructionParticle : MonoBehaviour
{
	public UnityEngine.GameObject particle;

	public UnityEngine.GameObject unit;

	private Vector3 lastKnown;

	private void Start()
	{
	}

	private void Update()
	{
		if (particle != null && ((UnityEngine.Object)unit).name.EndsWith("(Clone)"))
		{
			ObjectPoolManager.CreatePooledParticle(particle, lastKnown, base.transform.rotation, 1f);
			Object.Destroy(this);
		}
		else if (unit.transform.position.x < 9000f)
		{
			lastKnown = unit.transform.position;
		}
	}
}
