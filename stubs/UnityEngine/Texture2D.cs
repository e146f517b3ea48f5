// Stands in for UnityEngine.Texture2D: a 2D image asset (a blank placeholder: the art is not shipped, so no size and no pixels).
namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		/// <summary>A blank texture (a Resources placeholder) of no pixels.</summary>
		private Texture2D()
		{
		}
	}
}
