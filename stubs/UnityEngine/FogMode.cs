// Stands in for UnityEngine.FogMode: the scene fog's kind.
namespace UnityEngine
{
	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}
}
