// Stands in for UnityEngine.StaticBatchingUtility: merges static meshes for faster drawing; the stand-in draws nothing, so there is nothing to merge.
namespace UnityEngine
{
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot)
		{
		}
	}
}
