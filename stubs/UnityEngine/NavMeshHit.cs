// Stands in for UnityEngine.NavMeshHit: the result of a navigation mesh query.
namespace UnityEngine
{
	public struct NavMeshHit
	{
		private Vector3 m_Position;

		internal NavMeshHit(Vector3 position)
		{
			m_Position = position;
		}

		public Vector3 position
		{
			get { return m_Position; }
		}
	}
}
