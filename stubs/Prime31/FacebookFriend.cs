// Stand-in for the Prime31 Facebook plug-in's FacebookFriend: one friend of the signed-in user.
public class FacebookFriend
{
	public string id;
}
