/*
 * Fits this object's NavMeshObstacle to its Collider on Awake, and turns the obstacle back on when
 * the game switches from visit to attack. Without an OffMeshLink, a non-capsule obstacle becomes a
 * capsule sized from the collider bounds. With one, a carving box grows to at least the collider
 * bounds, and its height is doubled. The current level's type, if listed in ObstacleMasking,
 * starts the obstacle disabled; the event subscription made in Awake is removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class NG_NavMeshObstacle : MonoBehaviour
{
	/// <summary>
	/// Level types for which the obstacle starts switched off until the attack phase.
	/// </summary>
	public List<LevelType> ObstacleMasking;

	private void Awake()
	{
		NavMeshObstacle component = GetComponent<NavMeshObstacle>();
		if ((bool)GetComponent<Collider>() && (bool)component)
		{
			OffMeshLink component2 = GetComponent<OffMeshLink>();
			if (component2 == null)
			{
				if (component.shape != NavMeshObstacleShape.Capsule)
				{
					component.shape = NavMeshObstacleShape.Capsule;
					// Example: bounds 2×3×4 give height 6 and radius max(2, 4) × 0.25 = 1.
					component.height = GetComponent<Collider>().bounds.size.y * 2f;
					component.radius = Mathf.Max(GetComponent<Collider>().bounds.size.x, GetComponent<Collider>().bounds.size.z) * 0.25f;
				}
			}
			else
			{
				Vector3 size = component.size;
				// Each axis keeps the larger of the box and the collider; y is doubled after the
				// max, so 1 vs 3 gives 6.
				Vector3 size2 = new Vector3(Mathf.Max(size.x, GetComponent<Collider>().bounds.size.x), Mathf.Max(component.size.y, GetComponent<Collider>().bounds.size.y) * 2f, Mathf.Max(component.size.z, GetComponent<Collider>().bounds.size.z));
				component.carving = true;
				component.size = size2;
			}
		}
		if (ObstacleMasking != null && ObstacleMasking.Contains(GameManager.Instance.CurrentLevel.LevelType) && component != null)
		{
			component.enabled = false;
		}
		GameManager.onChangedFromVisitToAttack += GameManager_onChangedFromVisitToAttack;
	}

	private void OnDestroy()
	{
		GameManager.onChangedFromVisitToAttack -= GameManager_onChangedFromVisitToAttack;
	}

	private void GameManager_onChangedFromVisitToAttack()
	{
		ResetObstacle();
	}

	private void ResetObstacle()
	{
		NavMeshObstacle component = GetComponent<NavMeshObstacle>();
		if (component != null)
		{
			component.enabled = true;
		}
	}
}
