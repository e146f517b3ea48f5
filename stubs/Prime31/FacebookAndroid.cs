// Stand-in for the Prime31 Facebook plug-in's FacebookAndroid: accepts the login behaviour (no login can happen here).
public static class FacebookAndroid
{
	public static void setSessionLoginBehavior(FacebookSessionLoginBehavior behavior)
	{
	}
}
