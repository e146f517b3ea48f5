using EvveMex;

using UnityEngine;

/// <summary>
/// Resource request cached under a prefixed path for a caller-chosen number of seconds.
/// </summary>
internal sealed class cx : bc
{
	private string cacheKey;

	private int cacheSeconds;

	internal cx(string path, string query, int seconds, System.Collections.Hashtable form, System.Action<string> callback)
	{
		// The cache key holds only the path, not the query, so requests that differ only by query
		// share one cache entry.
		cacheKey = bl.wn(-1075459917) + path;
		cacheSeconds = seconds;
		vm = false;
		vn = bl.wn(-1075478393) + path + bl.wn(-1075478393) + query;
		vo = form;
		vp = false;
		vs += callback;
		jvp();
	}

	/// <summary>
	/// This constructor leaves vm unchanged, unlike the other one, which sets it false.
	/// </summary>
	internal cx(string path, int seconds, System.Action<string> callback)
	{
		cacheKey = bl.wn(-1075459917) + path;
		cacheSeconds = seconds;
		vn = bl.wn(-1075478393) + path;
		vo = null;
		vp = false;
		vs += callback;
		jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		// The cache is always consulted here; there is no switch to bypass it.
		if (Cache.Has(cacheKey))
		{
			__ncf8b53b2856dac17193eb496(Cache.Get(cacheKey));
			return -1;
		}
		return NetworkManager.Instance.Send_Request(vn, vo, this.OnResponse, vp, false);
	}

	private void OnResponse(string response)
	{
		// The first good response is stored for cacheSeconds; the marker response is never cached.
		if (!Cache.Has(cacheKey) && response != bl.wn(-1075449030))
		{
			Cache.Add(cacheKey, response, cacheSeconds);
		}
		__ncf8b53b2856dac17193eb496(response);
	}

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
