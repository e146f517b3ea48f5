/// <summary>
/// Tells the server that a player is visiting the game's areas again, so that the player's area
/// (and any league rewards waiting there) are brought up to date; the reply goes to the callback.
/// Offline nothing can be brought up to date, and the callback gets an empty reply.
/// </summary>
internal sealed class AreaVisitAction : NetworkRequest
{
	internal const string Path = "area/visit/";

	internal AreaVisitAction(string userId, global::System.Action<string> callback = null, global::System.Collections.Hashtable form = null, bool queueFirst = false)
	{
		this.vm = false;
		this.vn = Path + userId;
		this.vo = form;
		this.vp = queueFirst;
		base.vs += callback;
		base.jvp();
	}

	internal override void ApplyLocally()
	{
		this.RaiseCompleted(string.Empty);
	}

	protected override void RaiseCompleted(string response)
	{
		base.RaiseCompleted(response);
		if (this.vs != null)
		{
			this.vs(response);
		}
	}
}
