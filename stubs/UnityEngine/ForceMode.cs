// Stands in for UnityEngine.ForceMode: how a force is applied to a rigidbody.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		VelocityChange = 2
	}
}
