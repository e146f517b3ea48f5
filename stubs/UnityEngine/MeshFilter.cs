// Stands in for UnityEngine.MeshFilter: holds the mesh that a MeshRenderer beside it draws.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		private Mesh m_SharedMesh;
		private Mesh m_InstanceMesh;
		// The filter that made m_InstanceMesh; a copy made by Instantiate makes its own.
		private int m_InstanceOwner;

		public Mesh sharedMesh
		{
			get { return m_SharedMesh; }
			set
			{
				m_SharedMesh = value;
				m_InstanceMesh = null;
			}
		}

		/// <summary>This filter's own mesh: a copy of the shared one made on first use, or a new empty mesh when there is none.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_InstanceOwner != GetInstanceID())
				{
					m_InstanceOwner = GetInstanceID();
					m_InstanceMesh = null;
				}
				if (m_InstanceMesh == null || !ReferenceEquals(m_InstanceMesh, m_SharedMesh))
				{
					m_InstanceMesh = m_SharedMesh != null ? m_SharedMesh.Copy() : new Mesh();
					m_SharedMesh = m_InstanceMesh;
				}
				return m_InstanceMesh;
			}
			set
			{
				m_SharedMesh = value;
				m_InstanceMesh = value;
				m_InstanceOwner = GetInstanceID();
			}
		}
	}
}
