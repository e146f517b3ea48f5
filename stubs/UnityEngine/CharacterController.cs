// Stands in for UnityEngine.CharacterController: an upright capsule collider for walkers (centre, radius, height).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's CharacterController, it has no Move, SimpleMove or isGrounded.
	/// </summary>
	public class CharacterController : Collider
	{
		private Vector3 m_Center = Vector3.zero;
		private float m_Radius = 0.5f;
		private float m_Height = 2f;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		public float height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		internal override Bounds ComputeBounds()
		{
			float d = m_Radius * 2f;
			return LocalBoxToWorld(m_Center, new Vector3(d, Math.Max(m_Height, d), d));
		}
	}
}
