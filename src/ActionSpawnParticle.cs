using UnityEngine;

/// <summary>
/// Effect of a soldier's attack shown on a frame of its attack animation (fired by the AnimEvent
/// of the same object): the particle prefab, or the critical one when the AI marked the coming hit
/// as critical.
/// </summary>
public class ActionSpawnParticle : MonoBehaviour
{
	public GameObject particle;
	public GameObject criticalParticle;
	public float scale = 1f;

	private bool m_Critical;

	public bool IsCritical
	{
		get { return m_Critical; }
	}

	public void SetCritical(bool critical)
	{
		m_Critical = critical;
	}

	public void Spawn()
	{
		GameObject prefab = (m_Critical && criticalParticle != null) ? criticalParticle : particle;
		if (prefab == null)
		{
			return;
		}
		ObjectPoolManager.CreatePooledParticle(prefab, transform.position, transform.rotation, scale);
	}
}
