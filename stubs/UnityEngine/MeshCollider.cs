// Stands in for UnityEngine.MeshCollider: a collider shaped by a mesh; its bounds are the mesh's.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		private Mesh m_SharedMesh;

		public Mesh sharedMesh
		{
			get { return m_SharedMesh; }
			set { m_SharedMesh = value; }
		}

		internal override Bounds ComputeBounds()
		{
			if (m_SharedMesh == null)
			{
				return base.ComputeBounds();
			}
			Bounds local = m_SharedMesh.bounds;
			return LocalBoxToWorld(local.center, local.size);
		}
	}
}
