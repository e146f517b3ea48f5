using UnityEngine;

/// <summary>
/// Request whose path joins the values from GetPlayerId and GetViewedTribeId with a separator; the response goes to the
/// callback and the log.
/// </summary>
internal sealed class cp : bc
{
	internal cp(System.Action<string> callback = null, System.Collections.Hashtable form = null, bool silent = false)
	{
		vm = false;
		vn = bl.wn(-1075487658) + GameManager.Instance.GetPlayerId() + bl.wn(-1075478393) + GameManager.Instance.GetViewedTribeId();
		vo = form;
		vp = silent;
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
		Debug.LogError(GetType() + bl.wn(-1075474294));
	}

	protected override void __ncf8b53b2856dac17193eb496(string response)
	{
		if (vs != null)
		{
			vs(response);
		}
		Debug.Log(response);
	}
}
