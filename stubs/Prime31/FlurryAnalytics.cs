// Stand-in for the Prime31 Flurry plug-in's Prime31.FlurryAnalytics: accepts the analytics calls and
// records nothing.
using System.Collections.Generic;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		public static void startSession(string apiKey, bool enableDebugging)
		{
		}

		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
		{
		}

		public static void setUserID(string userId)
		{
		}

		public static void setAge(int age)
		{
		}

		public static void setGender(FlurryGender gender)
		{
		}
	}
}
