// Stand-in for the Prime31 Facebook plug-in's FacebookFriendsResult: the signed-in user's friends.
using System.Collections.Generic;

public class FacebookFriendsResult
{
	public List<FacebookFriend> data = new List<FacebookFriend>();
}
