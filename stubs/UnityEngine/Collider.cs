// Stands in for UnityEngine.Collider: a component's collision shape; it keeps its settings and bounds; rays test its bounds, nothing collides.
namespace UnityEngine
{
	public class Collider : Component
	{
		private bool m_Enabled = true;
		private bool m_IsTrigger;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger
		{
			get { return m_IsTrigger; }
			set { m_IsTrigger = value; }
		}

		/// <summary>The world-space box around the shape; a shape-less collider is a point at its transform.</summary>
		public Bounds bounds
		{
			get { return ComputeBounds(); }
		}

		internal virtual Bounds ComputeBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			return bounds.ClosestPoint(position);
		}

		/// <summary>A ray against the collider's bounds (slab test); an enabled collider on an active object only.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			if (!m_Enabled || !gameObject.activeInHierarchy)
			{
				return false;
			}
			Bounds b = bounds;
			float near = 0f;
			float far = maxDistance;
			Vector3 normal = -ray.direction;
			for (int axis = 0; axis < 3; axis++)
			{
				float origin = ray.origin[axis];
				float direction = ray.direction[axis];
				if (System.Math.Abs(direction) < 1e-7f)
				{
					if (origin < b.min[axis] || origin > b.max[axis])
					{
						return false;
					}
					continue;
				}
				float t1 = (b.min[axis] - origin) / direction;
				float t2 = (b.max[axis] - origin) / direction;
				if (System.Math.Min(t1, t2) > near)
				{
					near = System.Math.Min(t1, t2);
					normal = Vector3.zero;
					normal[axis] = direction > 0f ? -1f : 1f;
				}
				far = System.Math.Min(far, System.Math.Max(t1, t2));
				if (near > far)
				{
					return false;
				}
			}
			hitInfo = new RaycastHit(ray.GetPoint(near), normal, near, this);
			return true;
		}

		/// <summary>World bounds of a local box (centre and size in the transform's space), rotation and scale included.</summary>
		internal Bounds LocalBoxToWorld(Vector3 localCenter, Vector3 localSize)
		{
			Transform t = transform;
			Vector3 scale = t.lossyScale;
			Vector3 half = new Vector3(localSize.x * scale.x, localSize.y * scale.y, localSize.z * scale.z) * 0.5f;
			Quaternion rot = t.rotation;
			Vector3 ax = rot * new Vector3(half.x, 0f, 0f);
			Vector3 ay = rot * new Vector3(0f, half.y, 0f);
			Vector3 az = rot * new Vector3(0f, 0f, half.z);
			Vector3 extents = new Vector3(
				System.Math.Abs(ax.x) + System.Math.Abs(ay.x) + System.Math.Abs(az.x),
				System.Math.Abs(ax.y) + System.Math.Abs(ay.y) + System.Math.Abs(az.y),
				System.Math.Abs(ax.z) + System.Math.Abs(ay.z) + System.Math.Abs(az.z));
			return new Bounds(t.TransformPoint(localCenter), extents * 2f);
		}
	}
}
