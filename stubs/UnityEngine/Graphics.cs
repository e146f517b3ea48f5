// Stands in for UnityEngine.Graphics: the image effects' full-screen copies; the stand-in draws nothing, so a copy does nothing.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
		{
		}
	}
}
