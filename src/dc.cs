/// <summary>
/// Fetch whose offline path returns a local string keyed by the path with separators removed.
/// </summary>
internal sealed class dc : bc
{
	internal dc(string path, System.Action<string> callback = null, bool silent = false)
	{
		vm = true;
		vn = path;
		vo = null;
		vp = silent;
		vs += callback;
		jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		return NetworkManager.Instance.Send_Request(vn, vo, this.__ncf8b53b2856dac17193eb496, vp, false);
	}

	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		string stored = LocalDB.LoadString(vn.Replace(bl.wn(-1075478393), string.Empty));
		__ncf8b53b2856dac17193eb496(stored);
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
