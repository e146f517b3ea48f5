/// <summary>
/// Asks for the league group of an area at a level: the players the local player is ranked
/// against there, with the rewards. The reply goes to the callback; offline there is no group, and
/// the callback gets an empty reply.
/// </summary>
internal sealed class LeagueGroupAction : NetworkRequest
{
	internal const string Path = "league/group/";

	internal LeagueGroupAction(int area, int areaLevel, global::System.Action<string> callback = null, global::System.Collections.Hashtable form = null, bool queueFirst = false)
	{
		this.vm = false;
		this.vn = Path + area + "/" + areaLevel;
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
