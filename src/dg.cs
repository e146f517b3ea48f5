/// <summary>
/// Submit with no real offline fallback: the offline path simply sends the same request again.
/// </summary>
internal sealed class dg : bc
{
	internal dg(string path, System.Collections.Hashtable form = null, System.Action<string> callback = null, bool silent = false)
	{
		vm = true;
		vn = path;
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

	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		NetworkManager.Instance.Send_Request(vn, vo, this.__ncf8b53b2856dac17193eb496, vp, false);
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
