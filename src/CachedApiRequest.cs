/// <summary>
/// Request to a caller-given address whose reply is kept in Cache under the address for the
/// caller's number of seconds. While a reply is cached, sending answers from it at once and
/// returns -1 without a network call; the marker reply that cv, cw and cx never cache is not
/// stored either. Offline the cached reply answers, else the request is queued again.
/// </summary>
internal sealed class CachedApiRequest : NetworkRequest
{
	private string cacheKey;

	private int cacheSeconds;

	internal CachedApiRequest(string url, global::System.Collections.Hashtable form, global::System.Action<string> callback, bool queueFirst, int seconds)
	{
		this.cacheKey = url;
		this.cacheSeconds = seconds;
		this.vm = true;
		this.vn = url;
		this.vo = form;
		this.vp = queueFirst;
		base.vs += callback;
		base.jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		if (global::Cache.Has(this.cacheKey))
		{
			this.__ncf8b53b2856dac17193eb496(global::Cache.Get(this.cacheKey));
			return -1;
		}
		return NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.OnResponse), this.vp, false);
	}

	private void OnResponse(string response)
	{
		if (!global::Cache.Has(this.cacheKey) && response != null && response != StringTable.LookupString(-1075449030))
		{
			global::Cache.Add(this.cacheKey, response, this.cacheSeconds);
		}
		this.__ncf8b53b2856dac17193eb496(response);
	}

	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		if (global::Cache.Has(this.cacheKey))
		{
			this.__ncf8b53b2856dac17193eb496(global::Cache.Get(this.cacheKey));
			return;
		}
		NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.OnResponse), this.vp, false);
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
