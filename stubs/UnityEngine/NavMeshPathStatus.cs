// Stands in for UnityEngine.NavMeshPathStatus: whether a navigation path reaches its end.
namespace UnityEngine
{
	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathPartial = 1,
		PathInvalid = 2
	}
}
