// Stand-in for the Prime31 Facebook plug-in's FacebookMeResult: the signed-in user's profile.
public class FacebookMeResult
{
	public string id;
}
