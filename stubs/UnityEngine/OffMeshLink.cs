// Stands in for UnityEngine.OffMeshLink: a jump or door between two points of the navigation mesh; it keeps its ends and settings.
namespace UnityEngine
{
	public class OffMeshLink : Component
	{
		private bool m_Activated = true;
		private bool m_AutoUpdatePositions;
		private float m_CostOverride = -1f;
		private Transform m_StartTransform;
		private Transform m_EndTransform;

		public bool activated
		{
			get { return m_Activated; }
			set { m_Activated = value; }
		}

		public bool autoUpdatePositions
		{
			get { return m_AutoUpdatePositions; }
			set { m_AutoUpdatePositions = value; }
		}

		/// <summary>The cost of crossing the link; a negative value means the area's own cost.</summary>
		public float costOverride
		{
			get { return m_CostOverride; }
			set { m_CostOverride = value; }
		}

		public Transform startTransform
		{
			get { return m_StartTransform; }
			set { m_StartTransform = value; }
		}

		public Transform endTransform
		{
			get { return m_EndTransform; }
			set { m_EndTransform = value; }
		}

		/// <summary>Re-reads the ends' positions into the navigation mesh; the open-ground mesh holds no link geometry, and the ends are read live.</summary>
		public void UpdatePositions()
		{
		}
	}
}
