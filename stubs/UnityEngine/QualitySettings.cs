// Stands in for UnityEngine.QualitySettings: the current graphics quality level (kept; it changes nothing visible).
namespace UnityEngine
{
	public static class QualitySettings
	{
		private static int s_Level;

		public static int GetQualityLevel()
		{
			return s_Level;
		}

		public static void SetQualityLevel(int index)
		{
			s_Level = index < 0 ? 0 : index;
		}
	}
}
