// Stands in for UnityEngine.Collision: the report of a contact (the stand-in's physics makes none).
namespace UnityEngine
{
	public class Collision
	{
		private Collider m_Collider;

		public Transform transform
		{
			get { return m_Collider != null ? m_Collider.transform : null; }
		}
	}
}
