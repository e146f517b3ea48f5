// Stands in for UnityEngine.Physics: the scene queries. There is no physics world: a ray tests the
// bounds of the colliders that exist (enabled, on an active object, on a layer of the mask) and
// hits the nearest; the other casts and overlaps hit nothing.
namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool hit = false;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				RaycastHit candidate;
				if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, out candidate, maxDistance)
					&& (!hit || candidate.distance < hitInfo.distance))
				{
					hitInfo = candidate;
					hit = true;
				}
			}
			return hit;
		}

		public static bool Raycast(Ray ray, float maxDistance, int layerMask)
		{
			RaycastHit hitInfo;
			return Raycast(ray, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(new Ray(origin, direction), out hitInfo);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			return new RaycastHit[0];
		}

		public static bool CheckSphere(Vector3 position, float radius)
		{
			return false;
		}
	}
}
