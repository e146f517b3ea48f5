// Stands in for UnityEngine.FilterMode: how a texture is sampled (kept on the texture).
namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1
	}
}
