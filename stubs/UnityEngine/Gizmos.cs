// Stands in for UnityEngine.Gizmos: the editor's scene-view drawings; nothing is drawn, the colour is kept.
namespace UnityEngine
{
	public static class Gizmos
	{
		private static Color s_Color = Color.white;

		public static Color color
		{
			get { return s_Color; }
			set { s_Color = value; }
		}

		public static void DrawIcon(Vector3 center, string name)
		{
		}

		public static void DrawIcon(Vector3 center, string name, bool allowScaling)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}
}
