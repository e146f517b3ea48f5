/// <summary>
/// Request to a caller-given address, built either from a form and a callback or from a callback
/// and a queue-first flag; the reply goes to the callback. Offline the same request is queued
/// with NetworkManager again and answers once the server is reached.
/// </summary>
internal sealed class HTTPRequest : NetworkRequest
{
	internal HTTPRequest(string url, global::System.Collections.Hashtable form, global::System.Action<string> callback)
	{
		this.vm = false;
		this.vn = url;
		this.vo = form;
		this.vp = false;
		base.vs += callback;
		base.jvp();
	}

	internal HTTPRequest(string url, global::System.Action<string> callback, bool queueFirst)
	{
		this.vm = false;
		this.vn = url;
		this.vo = null;
		this.vp = queueFirst;
		base.vs += callback;
		base.jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		return NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.__ncf8b53b2856dac17193eb496), this.vp, false);
	}

	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.__ncf8b53b2856dac17193eb496), this.vp, false);
	}

	protected override void __ncf8b53b2856dac17193eb496(string response)
	{
		base.__ncf8b53b2856dac17193eb496(response);
		if (this.vs != null)
		{
			this.vs(response);
		}
	}
}
