/// <summary>
/// A plain command: a post of a form to an address whose reply goes to the callback. It has no
/// local answer, so offline it is queued with NetworkManager all the same: the keep-alive that
/// NetworkManager sends while offline is how it finds the server again.
/// </summary>
internal sealed class NGSimpleCommand : NetworkRequest
{
	internal NGSimpleCommand(string path, global::System.Collections.Hashtable form = null, global::System.Action<string> callback = null, bool queueFirst = false)
	{
		this.vm = false;
		this.vn = path;
		this.vo = form;
		this.vp = queueFirst;
		base.vs += callback;
		base.jvp();
	}

	internal override void ApplyLocally()
	{
		this.SendRequest();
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
