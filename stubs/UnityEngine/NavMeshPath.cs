// Stands in for UnityEngine.NavMeshPath: a path computed by NavMesh.CalculatePath (its corners and whether it reaches the end).
namespace UnityEngine
{
	public sealed class NavMeshPath
	{
		private Vector3[] m_Corners = new Vector3[0];
		private NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;

		public NavMeshPath()
		{
		}

		public NavMeshPathStatus status
		{
			get { return m_Status; }
		}

		/// <summary>The path's turning points from start to end (a copy).</summary>
		public Vector3[] corners
		{
			get { return (Vector3[])m_Corners.Clone(); }
		}

		/// <summary>Sets the corners; no corners make the path invalid.</summary>
		internal void SetStraight(Vector3[] corners)
		{
			m_Corners = corners ?? new Vector3[0];
			m_Status = m_Corners.Length > 0 ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
		}
	}
}
