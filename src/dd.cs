using EvveMex;

using UnityEngine;

/// <summary>
/// Submit request to a path formatted from the GetPlayerId value and the caller's path; the callback gets
/// the response.
/// </summary>
internal sealed class dd : bc
{
	internal dd(string path, System.Collections.Hashtable form = null, System.Action<string> callback = null, bool silent = false)
	{
		vm = false;
		vn = string.Format(bl.wn(-1075532997), GameManager.Instance.GetPlayerId(), path);
		vo = form;
		vp = silent;
		__naf76a37dad78b08bae803ad2(bl.wn(-1075474340));
		vs += callback;
		jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		return NetworkManager.Instance.Send_Request(vn, vo, this.__ncf8b53b2856dac17193eb496, vp, false);
	}

	/// <summary>
	/// Offline there is no fallback, so only an error is logged and the callback never fires.
	/// </summary>
	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		Debug.LogError(GetType() + bl.wn(-1075459962) + vn);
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
