// Stands in for UnityEngine.Font: a font asset (a reference only; no glyphs).
namespace UnityEngine
{
	public sealed class Font : Object
	{
	}
}
