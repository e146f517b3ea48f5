/// <summary>
/// Reports a completed tutorial entry for an id: the id is added to the parameters and appended to
/// a table prefix to form the address. The no-argument override sends through NetworkManager.Send_Request.
/// The void override passes the id and the caller-supplied entry, whose key is also given to the
/// base helper, to LocalGame.TutorialCompleted. Both paths finish in the string overload, which
/// runs the base handler and then vs.
/// </summary>
internal sealed class WebReqUserTutorialCompleted : NetworkRequest
{
	internal WebReqUserTutorialCompleted(string id, global::System.Collections.Hashtable parameters = null, global::System.Action<string> callback = null, bool flag = false)
	{
		this.vm = true;
		this.vn = StringTable.LookupString(-1075550933) + id;
		// The caller's Hashtable is changed in place; it must not already contain the id key, and
		// it must carry the entry checked below for the void override to succeed.
		this.vo = parameters ?? new global::System.Collections.Hashtable();
		this.vo.Add(StringTable.LookupString(-1075520012), id);
		this.vp = flag;
		base.__naf76a37dad78b08bae803ad2(StringTable.LookupString(-1075541555));
		base.vs += callback;
		base.jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		return NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.__ncf8b53b2856dac17193eb496), this.vp, false);
	}

	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		// The Hashtable indexer returns null for a missing key instead of throwing, so this log
		// can run before the presence check.
		global::UnityEngine.Debug.Log(base.GetType() + StringTable.LookupString(-1075550963) + this.vo[StringTable.LookupString(-1075541555)] + StringTable.LookupString(-1075550948));
		if (!this.vo.ContainsKey(StringTable.LookupString(-1075541555)))
		{
			global::UnityEngine.Debug.LogError(base.GetType() + StringTable.LookupString(-1075550869));
			// A missing entry completes with a different table string and never calls LocalGame.
			this.__ncf8b53b2856dac17193eb496(StringTable.LookupString(-1075476319));
			return;
		}
		global::LocalGame.TutorialCompleted(this.vo[StringTable.LookupString(-1075520012)].ToString(), this.vo[StringTable.LookupString(-1075541555)].ToString());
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
