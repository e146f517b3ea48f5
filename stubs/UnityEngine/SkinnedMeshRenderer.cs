// Stands in for UnityEngine.SkinnedMeshRenderer: draws a mesh bent by bones (never, here); keeps the mesh and the bones.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		private Mesh m_SharedMesh;
		private Transform[] m_Bones = new Transform[0];

		public Mesh sharedMesh
		{
			get { return m_SharedMesh; }
			set { m_SharedMesh = value; }
		}

		public Transform[] bones
		{
			get { return (Transform[])m_Bones.Clone(); }
			set { m_Bones = value != null ? (Transform[])value.Clone() : new Transform[0]; }
		}

		internal override Bounds ComputeBounds()
		{
			return MeshBoundsToWorld(m_SharedMesh);
		}
	}
}
