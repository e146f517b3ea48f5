/*
 * Stateless geometry helpers: range tests, a left/right side test, and a nearest-object search
 * limited by a view cone and a distance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Утилитный класс
/// </summary>
public class Utils
{
	public static bool IsDistanceLow(Vector3 a, Vector3 b, float f)
	{
		return (a - b).sqrMagnitude < (f * f);
	}
	
	public static bool IsInRange(Vector2 a, Vector2 b, float f)
	{
		// Exclusive square of half-size f around a.
		return (b.x > (a.x - f)) && (b.x < (a.x + f)) && (b.y > (a.y - f)) && (b.y < (a.y + f));
	}
	
	public static bool IsCloseTo(float a, float b, float f)
	{
		return (a > (b - f)) && (a < (b + f));
	}
	
	public static bool IsTargetOnRightSide(GameObject me, Vector3 b)
	{
		return IsTargetOnRightSide(me.transform.position, me.transform.forward, b);
	}

	public static bool IsTargetOnRightSide(Vector3 me, Vector3 mefWd, Vector3 b)
	{
		Vector3 vector = me + mefWd * 10f;
		Vector3 vector2 = me - vector;
		Vector3 vector3 = b - vector;
		// Sign of the XZ cross product: facing +Z from the origin, b=(1,0,0) gives
		// 0*(-10)-(-10)*1=10, so the result is true.
		return (vector2.x * vector3.z - vector2.z * vector3.x) > 0f;
	}

	public static GameObject FindNearestTarget(float viewAngle, float viewDistance, ref Transform me, ref List<GameObject> gameObjects)
	{
		GameObject nearestGo = null;

		// viewAngle is the half-angle from forward: 60 gives cos 0.5, which rejects targets more
		// than 60° off forward.
		float cosViewAngle = Mathf.Cos(viewAngle * Mathf.Deg2Rad);
		float nearestDistance = viewDistance * viewDistance;

		foreach (GameObject go in gameObjects)
		{
			Vector3 toTarget = go.transform.position - me.position;
			
			//если объект позади, пропускаем
			if (viewAngle < 90 && Vector3.Dot(toTarget, me.forward) <= 0) continue;
			
			float toTargetDistance = toTarget.sqrMagnitude;
			// Ties keep the earlier target, and null is returned if nothing passes both tests.
			if (toTargetDistance < nearestDistance && 
			    Vector3.Dot(toTarget.normalized, me.forward) > cosViewAngle)
			{
				nearestDistance = toTargetDistance;
				nearestGo = go;	
			}
		}

		return nearestGo;
	}
}
