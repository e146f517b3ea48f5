// Stands in for UnityEngine.MeshTopology: how a mesh's indices form primitives.
namespace UnityEngine
{
	public enum MeshTopology
	{
		Triangles = 0
	}
}
