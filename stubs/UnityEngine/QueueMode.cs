// Stands in for UnityEngine.QueueMode: when a queued animation starts.
namespace UnityEngine
{
	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}
}
