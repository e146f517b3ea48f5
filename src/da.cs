using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// Save request; the id is also written into the form so the offline path can read it back.
/// </summary>
internal sealed class da : bc
{
	internal da(string id, System.Collections.Hashtable form, System.Action<string> callback = null, bool silent = false)
	{
		vm = true;
		vn = bl.wn(-1075484235) + id;
		vo = form;
		// Hashtable.Add throws if the form already holds this key or if the form is null.
		vo.Add(bl.wn(-1075454464), id);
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
		// Offline saves locally from the form's id and data fields; both must be present, or
		// ToString throws.
		LocalGame.SaveLeader(vo[bl.wn(-1075454464)].ToString(), vo[bl.wn(-1075474340)].ToString());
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
