// Stands in for UnityEngine.Light: a light source (it lights nothing; it can be enabled and disabled).
namespace UnityEngine
{
	public class Light : Behaviour
	{
	}
}
