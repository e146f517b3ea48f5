/// <summary>
/// Posts an integer and a text, packed into one JSON object and serialized into a single parameter
/// entry, to a table prefix plus GameManager.GetPlayerId(). The constructor takes no callback, and the void
/// override is empty, so on that path the response handler is never called.
/// </summary>
internal sealed class PostValueRequest : NetworkRequest
{
	internal PostValueRequest(string text, int value)
	{
		global::JSONObject json = new global::JSONObject(global::JSONObject.Type.OBJECT);
		json.AddField(StringTable.LookupString(-1075560243), value);
		json.AddField(StringTable.LookupString(-1075475319), text);
		this.vm = true;
		this.vn = StringTable.LookupString(-1075560256) + global::GameManager.Instance.GetPlayerId();
		this.vo = new global::System.Collections.Hashtable();
		this.vo.Add(StringTable.LookupString(-1075474340), json.Print(false));
		this.vp = false;
		// Given the same key under which the JSON string was just stored.
		base.__naf76a37dad78b08bae803ad2(StringTable.LookupString(-1075474340));
		base.jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		return NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.__ncf8b53b2856dac17193eb496), this.vp, false);
	}

	internal override void __n6a1131e37be14ebc0abb0be8()
	{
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
