// Stands in for UnityEngine.LODGroup: picks which detail level of a model to draw (nothing is drawn; a marker component).
namespace UnityEngine
{
	public class LODGroup : Component
	{
	}
}
