// Stands in for UnityEngine.Texture2D: a 2D image (size only; the stand-in holds no pixels).
namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		/// <summary>A blank texture (a Resources placeholder) of no pixels.</summary>
		private Texture2D()
		{
		}

		public Texture2D(int width, int height) : base(width, height)
		{
		}
	}
}
