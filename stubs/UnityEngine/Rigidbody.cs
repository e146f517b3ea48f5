// Stands in for UnityEngine.Rigidbody: a body that keeps its velocity, changes it by the forces added and moves by it; the frame loop runs one physics step per frame, so a step is the frame's time. Nothing collides.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		private Vector3 m_Velocity = Vector3.zero;
		private const float Mass = 1f;

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
					m_Velocity += force * (Time.deltaTime / Mass);
					break;
				case ForceMode.VelocityChange:
					m_Velocity += force;
					break;
			}
		}

		private void FixedUpdate()
		{
			transform.position += m_Velocity * Time.deltaTime;
		}
	}
}
