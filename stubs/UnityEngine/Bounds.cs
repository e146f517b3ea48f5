// Stands in for UnityEngine.Bounds: an axis-aligned box given by its centre and extents.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Keeps centre and extents, with size as twice the extents, as Unity's Bounds does.
	/// </summary>
	public struct Bounds
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Extents * 2f; }
			set { m_Extents = value * 0.5f; }
		}

		public Vector3 extents
		{
			get { return m_Extents; }
			set { m_Extents = value; }
		}

		public Vector3 min
		{
			get { return m_Center - m_Extents; }
		}

		public Vector3 max
		{
			get { return m_Center + m_Extents; }
		}

		public bool Intersects(Bounds bounds)
		{
			Vector3 aMin = min, aMax = max, bMin = bounds.min, bMax = bounds.max;
			return aMin.x <= bMax.x && aMax.x >= bMin.x
				&& aMin.y <= bMax.y && aMax.y >= bMin.y
				&& aMin.z <= bMax.z && aMax.z >= bMin.z;
		}

		/// <summary>The point of the box nearest to the given one (the point itself when inside).</summary>
		public Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 aMin = min, aMax = max;
			return new Vector3(
				Math.Clamp(point.x, aMin.x, aMax.x),
				Math.Clamp(point.y, aMin.y, aMax.y),
				Math.Clamp(point.z, aMin.z, aMax.z));
		}

		public static bool operator ==(Bounds a, Bounds b)
		{
			return a.center == b.center && a.extents == b.extents;
		}

		public static bool operator !=(Bounds a, Bounds b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			if (!(other is Bounds))
			{
				return false;
			}
			Bounds b = (Bounds)other;
			return center.Equals(b.center) && extents.Equals(b.extents);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(center, extents);
		}

		public override string ToString()
		{
			return "Center: " + m_Center + ", Extents: " + m_Extents;
		}
	}
}
