/// <summary>
/// Asks for the top list of a league division (zero-based); the reply, with its "toplist", goes to
/// the callback. Offline the callback gets an empty reply, which shows an empty list.
/// </summary>
internal sealed class MsgGetMyLeagueTopList : NetworkRequest
{
	internal const string Path = "league/top/";

	internal MsgGetMyLeagueTopList(int division, global::System.Action<string> callback = null)
	{
		this.vm = false;
		this.vn = Path + division;
		this.vo = null;
		this.vp = false;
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
