// Stand-in for the Prime31 Facebook plug-in's FacebookManager: the events that report sign-in and
// dialog results; with no one signed in, sign-in and dialogs end in their failure events.
using System;
using System.Collections.Generic;
using Prime31;

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<P31Error> loginFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<P31Error> dialogFailedEvent;
	public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;
	public static event Action<P31Error> shareDialogFailedEvent;

	internal static void OnLoginFailed(P31Error error)
	{
		if (loginFailedEvent != null)
			loginFailedEvent(error);
	}

	internal static void OnShareDialogFailed(P31Error error)
	{
		if (shareDialogFailedEvent != null)
			shareDialogFailedEvent(error);
	}
}
