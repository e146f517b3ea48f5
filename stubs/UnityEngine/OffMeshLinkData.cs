// Stands in for UnityEngine.OffMeshLinkData: the off-mesh link on an agent's path (a straight path crosses none).
namespace UnityEngine
{
	public struct OffMeshLinkData
	{
		private OffMeshLink m_Link;

		public bool valid
		{
			get { return m_Link != null; }
		}

		public OffMeshLink offMeshLink
		{
			get { return m_Link; }
		}
	}
}
