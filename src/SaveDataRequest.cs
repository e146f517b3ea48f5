/// <summary>
/// Saves data for an id: the address is a table prefix plus the id, and the id is also put into the
/// parameters. The no-argument override sends through NetworkManager.Send_Request, while the void override
/// writes the payload to LocalDB without a network call. Both paths end in the string overload,
/// which runs the base handler and then vs.
/// </summary>
internal sealed class SaveDataRequest : NetworkRequest
{
	internal SaveDataRequest(string id, global::System.Collections.Hashtable parameters = null, global::System.Action<string> callback = null, bool flag = false)
	{
		this.vm = true;
		this.vn = StringTable.LookupString(-1075495641) + id;
		// A passed Hashtable is changed in place, not copied, and must not already hold the id
		// key, because Hashtable.Add throws on a duplicate key.
		this.vo = parameters ?? new global::System.Collections.Hashtable();
		this.vo.Add(StringTable.LookupString(-1075454464), id);
		this.vp = flag;
		base.__naf76a37dad78b08bae803ad2(StringTable.LookupString(-1075474340));
		base.vs += callback;
		base.jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		return NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.__ncf8b53b2856dac17193eb496), this.vp, false);
	}

	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		// If the payload key is missing or the id is empty, nothing is stored and a different
		// table string is reported.
		if (!this.vo.ContainsKey(StringTable.LookupString(-1075474340)) || string.IsNullOrEmpty(this.vo[StringTable.LookupString(-1075454464)].ToString()))
		{
			global::UnityEngine.Debug.LogError(base.GetType() + StringTable.LookupString(-1075574053));
			this.__ncf8b53b2856dac17193eb496(StringTable.LookupString(-1075476319));
			return;
		}
		global::LocalDB.SaveString(StringTable.LookupString(-1075450020), this.vo[StringTable.LookupString(-1075474340)].ToString());
		this.__ncf8b53b2856dac17193eb496(StringTable.LookupString(-1075476299));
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
