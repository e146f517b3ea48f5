/// <summary>
/// Adds a unit with a caller-built parameter table sent unchanged to a fixed table address. The
/// void override passes two entries to LocalGame.AddUnit and forwards the returned JSON as text to
/// the same response handler the network call uses, which then runs vs.
/// </summary>
internal sealed class AddUnitRequest : NetworkRequest
{
	internal AddUnitRequest(global::System.Collections.Hashtable parameters, global::System.Action<string> callback = null, bool flag = false)
	{
		this.vm = true;
		this.vn = StringTable.LookupString(-1075344828);
		this.vo = parameters;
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
		// Both entries must be present and non-null: a missing key yields null, and ToString on it
		// throws.
		global::JSONObject result = global::LocalGame.AddUnit(this.vo[StringTable.LookupString(-1075474902)].ToString(), this.vo[StringTable.LookupString(-1075474340)].ToString());
		this.__ncf8b53b2856dac17193eb496(result.ToString());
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
