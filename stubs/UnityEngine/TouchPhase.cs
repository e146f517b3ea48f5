// Stands in for UnityEngine.TouchPhase: the phase of a touch (the stand-in has no touches).
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}
}
