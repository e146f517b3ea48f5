/// <summary>
/// Loads data for an id from the same address prefix SaveDataRequest uses, with no parameters,
/// since vo is null. The void override reads the LocalDB key that SaveDataRequest's void override
/// writes and completes with that string, so both paths reach vs the same way.
/// </summary>
internal sealed class LoadDataRequest : NetworkRequest
{
	internal LoadDataRequest(string id, global::System.Action<string> callback = null, bool flag = false)
	{
		this.vm = true;
		this.vn = StringTable.LookupString(-1075495641) + id;
		this.vo = null;
		this.vp = flag;
		base.vs += callback;
		base.jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		return NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.__ncf8b53b2856dac17193eb496), this.vp, false);
	}

	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		string data = global::LocalDB.LoadString(StringTable.LookupString(-1075450020));
		this.__ncf8b53b2856dac17193eb496(data);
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
