// Stand-in for the Nanigans tracking SDK: accepts the tracking calls and records nothing.
public static class Nanigans
{
	public static void TrackInstall(string userId)
	{
	}

	public static void TrackDau(string userId)
	{
	}

	public static void TrackTutorial(string userId)
	{
	}
}
