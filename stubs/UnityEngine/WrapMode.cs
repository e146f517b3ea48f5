// Stands in for UnityEngine.WrapMode: what an animation does at its end.
namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		Default = 0
	}
}
