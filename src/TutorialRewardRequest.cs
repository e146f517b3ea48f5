/// <summary>
/// Reports a collected tutorial reward for an id: the address is a table prefix plus the id, and
/// the id also goes into the parameter table. Send_Request is called by the no-argument override. The void
/// override instead hands the id and the caller's reward entry to
/// LocalGame.TutorialRewardCollected. Either way, completion goes through the string overload,
/// which runs the base handler and then vs.
/// </summary>
internal sealed class TutorialRewardRequest : NetworkRequest
{
	internal TutorialRewardRequest(string id, global::System.Collections.Hashtable parameters = null, global::System.Action<string> callback = null, bool flag = false)
	{
		this.vm = true;
		this.vn = StringTable.LookupString(-1075548211) + id;
		// A supplied Hashtable is mutated, not copied; it must lack the id key, or Add throws, and
		// it must hold the reward entry whose key is also passed to the base helper.
		this.vo = parameters ?? new global::System.Collections.Hashtable();
		this.vo.Add(StringTable.LookupString(-1075520012), id);
		this.vp = flag;
		base.__naf76a37dad78b08bae803ad2(StringTable.LookupString(-1075525499));
		base.vs += callback;
		base.jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		return NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.__ncf8b53b2856dac17193eb496), this.vp, false);
	}

	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		// A missing key reads as null in this log, so logging before the check cannot throw.
		global::UnityEngine.Debug.Log(base.GetType() + StringTable.LookupString(-1075550963) + this.vo[StringTable.LookupString(-1075525499)] + StringTable.LookupString(-1075548198));
		if (!this.vo.ContainsKey(StringTable.LookupString(-1075525499)))
		{
			global::UnityEngine.Debug.LogError(base.GetType() + StringTable.LookupString(-1075550869));
			// Without the reward entry, LocalGame is skipped and a different table string is
			// reported.
			this.__ncf8b53b2856dac17193eb496(StringTable.LookupString(-1075476319));
			return;
		}
		global::LocalGame.TutorialRewardCollected(this.vo[StringTable.LookupString(-1075520012)].ToString(), this.vo[StringTable.LookupString(-1075525499)].ToString());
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
