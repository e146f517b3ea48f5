using UnityEngine;

/// <summary>
/// Submit request whose offline path stores the form's data field locally, keyed by the path with
/// separators removed.
/// </summary>
internal sealed class de : bc
{
	internal de(string id, System.Collections.Hashtable form, System.Action<string> callback = null, bool silent = false)
	{
		vm = true;
		vn = bl.wn(-1075533645) + id;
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
		// Without the data field nothing is stored; a fixed reply goes back after the error is
		// logged.
		if (!vo.ContainsKey(bl.wn(-1075474340)))
		{
			Debug.LogError(GetType() + bl.wn(-1075533544));
			__ncf8b53b2856dac17193eb496(bl.wn(-1075476319));
			return;
		}
		LocalDB.SaveString(vn.Replace(bl.wn(-1075478393), string.Empty), vo[bl.wn(-1075474340)].ToString());
		__ncf8b53b2856dac17193eb496(bl.wn(-1075476299));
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

/// <summary>
/// Submit whose offline path removes units locally using two form fields; both must be present, or
/// ToString throws.
/// </summary>
internal sealed class df : bc
{
	internal df(string id, System.Collections.Hashtable form, System.Action<string> callback = null, bool silent = false)
	{
		vm = true;
		vn = bl.wn(-1075532900) + id + bl.wn(-1075532910);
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
		LocalGame.RemoveUnits(vo[bl.wn(-1075474902)].ToString(), vo[bl.wn(-1075474340)].ToString());
		__ncf8b53b2856dac17193eb496(string.Empty);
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
