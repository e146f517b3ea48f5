/// <summary>
/// A tribe's basic info by tribe id: the same address and cache as cw, with the reply read into a
/// TribeBasicInfo for the callback. A reply that is not a JSON object gives the default info.
/// When cached is set, a reply in Cache answers at once and sending returns -1; every good reply is
/// cached for 60 seconds, so the offline path can answer from it.
/// </summary>
internal sealed class TribeBasicInfoRequest : NetworkRequest
{
	private string cacheKey;

	private bool useCache;

	private global::System.Action<TribeBasicInfo> infoCallback;

	internal TribeBasicInfoRequest(string tribeId, bool cached, global::System.Action<TribeBasicInfo> callback)
	{
		this.cacheKey = tribeId;
		this.useCache = cached;
		this.vm = true;
		this.vn = bl.wn(-1075490760) + tribeId;
		this.vo = null;
		this.vp = false;
		this.infoCallback += callback;
		base.jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		if (this.useCache && global::Cache.Has(this.cacheKey))
		{
			this.__ncf8b53b2856dac17193eb496(global::Cache.Get(this.cacheKey));
			return -1;
		}
		return NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.OnResponse), this.vp, false);
	}

	private void OnResponse(string response)
	{
		if (!global::Cache.Has(this.cacheKey) && response != null && response != bl.wn(-1075449030))
		{
			global::Cache.Add(this.cacheKey, response, 60);
		}
		this.__ncf8b53b2856dac17193eb496(response);
	}

	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		if (this.useCache && global::Cache.Has(this.cacheKey))
		{
			this.__ncf8b53b2856dac17193eb496(global::Cache.Get(this.cacheKey));
			return;
		}
		NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.OnResponse), this.vp, false);
	}

	protected override void __ncf8b53b2856dac17193eb496(string response)
	{
		base.__ncf8b53b2856dac17193eb496(response);
		if (this.infoCallback == null)
		{
			return;
		}
		global::JSONObject json = string.IsNullOrEmpty(response) ? null : new global::JSONObject(response);
		if (json == null || json.type != global::JSONObject.Type.OBJECT)
		{
			this.infoCallback(new TribeBasicInfo(new global::JSONObject(global::JSONObject.Type.OBJECT)));
			return;
		}
		this.infoCallback(new TribeBasicInfo(json));
	}
}
