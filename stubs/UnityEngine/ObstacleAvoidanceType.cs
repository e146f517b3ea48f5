// Stands in for UnityEngine.ObstacleAvoidanceType: the quality of a navigation agent's avoidance (kept, unused by the straight-line agent).
namespace UnityEngine
{
	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		LowQualityObstacleAvoidance = 1,
		MedQualityObstacleAvoidance = 2,
		GoodQualityObstacleAvoidance = 3
	}
}
