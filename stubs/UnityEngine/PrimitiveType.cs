// Stands in for UnityEngine.PrimitiveType: the built-in primitive shapes of GameObject.CreatePrimitive.
namespace UnityEngine
{
	public enum PrimitiveType
	{
		Quad = 5
	}
}
