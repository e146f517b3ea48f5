// Stand-in for the Prime31 Facebook plug-in's Facebook graph requests: with no one signed in, the
// profile and friend requests answer with an error and no result, and no profile image is fetched.
using System;
using UnityEngine;

public class Facebook
{
	const string NotSignedIn = "Facebook is not available: not signed in";

	public static Facebook instance = new Facebook();

	public void getMe(Action<string, FacebookMeResult> completionHandler)
	{
		if (completionHandler != null)
			completionHandler(NotSignedIn, null);
	}

	public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
	{
		if (completionHandler != null)
			completionHandler(NotSignedIn, null);
	}

	/// <summary>Hands null to completionHandler: no image can be fetched.</summary>
	public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
	{
		if (completionHandler != null)
			completionHandler(null);
	}
}
