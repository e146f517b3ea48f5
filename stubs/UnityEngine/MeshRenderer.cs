// Stands in for UnityEngine.MeshRenderer: draws the mesh of the MeshFilter beside it (never, here); its bounds are that mesh's.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
		internal override Bounds ComputeBounds()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			return MeshBoundsToWorld(filter != null ? filter.sharedMesh : null);
		}
	}
}
