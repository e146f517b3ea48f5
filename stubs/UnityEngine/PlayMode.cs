// Stands in for UnityEngine.PlayMode: which animations a Play call stops.
namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}
}
