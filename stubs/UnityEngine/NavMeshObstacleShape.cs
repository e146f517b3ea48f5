// Stands in for UnityEngine.NavMeshObstacleShape: the shape of a navigation obstacle.
namespace UnityEngine
{
	public enum NavMeshObstacleShape
	{
		Capsule = 0,
		Box = 1
	}
}
