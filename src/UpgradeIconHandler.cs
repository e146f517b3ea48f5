/*
 * Makes upgrade icons sparkle: a coroutine started in Start emits one particle every 0.1 seconds
 * at each registered transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeIconHandler : MonoBehaviour
{
	public ParticleSystem m_UpgradeIconParticle;
	/// <summary>
	/// Because this is a set, adding the same transform twice has no effect; destroyed transforms
	/// are skipped but stay in the set until removed.
	/// </summary>
	private HashSet<Transform> positions = new HashSet<Transform>();
	private WaitForSeconds emitWait = new WaitForSeconds(0.1f);
	private Color grayScale = new Color(32f / 255f, 32f / 255f, 32f / 255f, 127f / 255f);

	private void Start()
	{
		StartCoroutine(Emit());
	}

	public void AddPosition(Transform position)
	{
		positions.Add(position);
	}

	public void RemovePosition(Transform position)
	{
		positions.Remove(position);
	}

	private IEnumerator Emit()
	{
		while (true)
		{
			if (m_UpgradeIconParticle)
			{
				foreach (Transform currentTransform in positions)
				{
					if (currentTransform == null)
					{
						continue;
					}
					// Each particle has zero velocity, size 1 and a 0.2 s lifetime, so with a 0.1
					// s interval about two overlap at each point.
					m_UpgradeIconParticle.Emit(currentTransform.position, Vector3.zero, 1f, 0.2f, grayScale);
				}
			}
			yield return emitWait;
		}
	}
}
