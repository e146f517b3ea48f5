// Stand-in for the Prime31 Facebook plug-in's FacebookCombo: no Facebook account can sign in here, so
// the session is never valid, a login fails and a share dialog fails.
using System.Collections.Generic;
using Prime31;

public static class FacebookCombo
{
	const string NotSignedIn = "Facebook is not available: not signed in";

	public static void setAppVersion(string version)
	{
	}

	public static void init()
	{
	}

	public static bool isSessionValid()
	{
		return false;
	}

	/// <summary>Reports the failed sign-in through FacebookManager.loginFailedEvent.</summary>
	public static void login()
	{
		FacebookManager.OnLoginFailed(new P31Error(NotSignedIn));
	}

	/// <summary>Reports the share as failed through FacebookManager.shareDialogFailedEvent.</summary>
	public static void showFacebookShareDialog(Dictionary<string, object> parameters)
	{
		FacebookManager.OnShareDialogFailed(new P31Error(NotSignedIn));
	}
}
