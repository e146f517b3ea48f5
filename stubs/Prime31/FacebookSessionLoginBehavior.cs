// Stand-in for the Prime31 Facebook plug-in's FacebookSessionLoginBehavior: how a login may sign in.
public enum FacebookSessionLoginBehavior
{
	SSO_ONLY
}
