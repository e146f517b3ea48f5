using UnityEngine;

/// <summary>
/// Config profile request cached under the caller's key for 60 seconds.
/// </summary>
internal sealed class cw : bc
{
	private string cacheKey;

	private bool useCache;

	internal cw(string key, bool cached, System.Action<string> callback)
	{
		cacheKey = key;
		useCache = cached;
		vm = false;
		vn = bl.wn(-1075490760) + key;
		vo = null;
		vp = false;
		vs += callback;
		jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		if (Cache.Has(cacheKey) && useCache)
		{
			__ncf8b53b2856dac17193eb496(Cache.Get(cacheKey));
			return -1;
		}
		return NetworkManager.Instance.Send_Request(vn, vo, this.OnResponse, vp, false);
	}

	private void OnResponse(string response)
	{
		// Unlike the read path, this stores responses even when caching is off, so the offline
		// path may still find them later.
		if (!Cache.Has(cacheKey) && response != bl.wn(-1075449030))
		{
			Cache.Add(cacheKey, response, 60);
		}
		__ncf8b53b2856dac17193eb496(response);
	}

	/// <summary>
	/// Offline uses the cache only when caching is enabled; otherwise it retries the network.
	/// </summary>
	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		if (Cache.Has(cacheKey) && useCache)
		{
			__ncf8b53b2856dac17193eb496(Cache.Get(cacheKey));
		}
		else
		{
			NetworkManager.Instance.Send_Request(vn, vo, this.OnResponse, vp, false);
		}
	}

	protected override void __ncf8b53b2856dac17193eb496(string response)
	{
		base.__ncf8b53b2856dac17193eb496(response);
		if (vs != null)
		{
			vs(response);
		}
	}
}
