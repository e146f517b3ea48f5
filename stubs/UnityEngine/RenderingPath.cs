// Stands in for UnityEngine.RenderingPath: a camera's rendering path (kept on the camera).
namespace UnityEngine
{
	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		Forward = 1
	}
}
