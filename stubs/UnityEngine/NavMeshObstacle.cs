// Stands in for UnityEngine.NavMeshObstacle: an obstacle that navigation agents would avoid; it keeps its shape and size (the open-ground mesh is not carved).
namespace UnityEngine
{
	public class NavMeshObstacle : Behaviour
	{
		private bool m_Carving;
		private float m_Height = 2f;
		private float m_Radius = 0.5f;
		private NavMeshObstacleShape m_Shape = NavMeshObstacleShape.Box;
		private Vector3 m_Size = Vector3.one;

		public bool carving
		{
			get { return m_Carving; }
			set { m_Carving = value; }
		}

		public float height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		public NavMeshObstacleShape shape
		{
			get { return m_Shape; }
			set { m_Shape = value; }
		}

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}
	}
}
