// Stands in for UnityEngine.Screen: the screen's size in pixels (a fixed 1280x720 landscape screen) and the sleep timeout.
namespace UnityEngine
{
	public static class Screen
	{
		private static int s_SleepTimeout = SleepTimeout.SystemSetting;

		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}

		public static int sleepTimeout
		{
			get { return s_SleepTimeout; }
			set { s_SleepTimeout = value; }
		}
	}
}
