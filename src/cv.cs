using UnityEngine;

/// <summary>
/// Config request cached under the caller's key for 60 seconds when caching is enabled.
/// </summary>
internal sealed class cv : bc
{
	private string cacheKey;

	private bool useCache = true;

	internal cv(string key, bool cached, System.Action<string> callback = null)
	{
		useCache = cached;
		cacheKey = key;
		vm = false;
		vn = bl.wn(-1075487492) + key;
		vo = null;
		vp = false;
		vs += callback;
		jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		// A cache hit answers at once and returns -1, so no network request is made.
		if (Cache.Has(cacheKey) && useCache)
		{
			__ncf8b53b2856dac17193eb496(Cache.Get(cacheKey));
			return -1;
		}
		return NetworkManager.Instance.Send_Request(vn, vo, this.OnResponse, vp, false);
	}

	private void OnResponse(string response)
	{
		// Only the first good response is cached; the marker response is never stored, and nothing
		// is stored when caching is off.
		if (!Cache.Has(cacheKey) && response != bl.wn(-1075449030) && useCache)
		{
			Cache.Add(cacheKey, response, 60);
		}
		__ncf8b53b2856dac17193eb496(response);
	}

	/// <summary>
	/// Offline uses any cached copy, even with caching off, and otherwise retries the network.
	/// </summary>
	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		if (Cache.Has(cacheKey))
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
