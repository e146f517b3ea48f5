using EvveMex;

using UnityEngine;

using Object = System.Object;

/// <summary>
/// Pairs a container id with a panel.
/// </summary>
internal struct dh
{
	public PanelContainer.ContainerID yq;

	public UIPanel yr;

	public dh(PanelContainer.ContainerID containerId, UIPanel panel)
	{
		yq = containerId;
		yr = panel;
	}
}

/// <summary>
/// Client info request; offline it builds a default local profile and reply from the device id.
/// </summary>
internal sealed class di : bc
{
	internal di(System.Action<string> callback = null, bool silent = false)
	{
		vm = true;
		vn = bl.wn(-1075572941);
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
		string deviceId = NetworkManager.Instance.GetDeviceId();
		// With no stored device id, a fresh GUID is used, so each such offline start gets a new
		// identity.
		if (string.IsNullOrEmpty(deviceId))
		{
			deviceId = System.Guid.NewGuid().ToString();
			Debug.Log(bl.wn(-1075572991) + deviceId);
		}
		else
		{
			Debug.Log(bl.wn(-1075572880) + deviceId);
		}
		// The reply object and the profile are built separately; only the reply is passed to the
		// callback, and the profile is saved locally.
		JSONObject result = new JSONObject(JSONObject.Type.OBJECT);
		result.AddField(bl.wn(-1075474490), 1);
		result.AddField(bl.wn(-1075478232), deviceId);
		JSONObject profile = new JSONObject(JSONObject.Type.OBJECT);
		profile.AddField(bl.wn(-1075474490), 18);
		profile.AddField(bl.wn(-1075472192), deviceId);
		profile.AddField(bl.wn(-1075478483), string.Empty);
		profile.AddField(bl.wn(-1075472077), 1000);
		profile.AddField(bl.wn(-1075472109), 620);
		profile.AddField(bl.wn(-1075460572), 40);
		profile.AddField(bl.wn(-1075504981), 1);
		profile.AddField(bl.wn(-1075501432), 0);
		profile.AddField(bl.wn(-1075502886), 0);
		profile.AddField(bl.wn(-1075502963), 0);
		profile.AddField(bl.wn(-1075502835), 0);
		profile.AddField(bl.wn(-1075471892), 0);
		profile.AddField(bl.wn(-1075502749), string.Empty);
		profile.AddField(bl.wn(-1075502770), string.Empty);
		profile.AddField(bl.wn(-1075502443), string.Empty);
		profile.AddField(bl.wn(-1075502567), string.Empty);
		// One local key is deleted before the device id and profile are saved, and before the
		// reply is delivered.
		LocalDB.DeleteKey(bl.wn(-1075520426));
		LocalDB.SaveString(bl.wn(-1075502020), deviceId);
		LocalDB.SaveString(bl.wn(-1075450020), profile.ToString());
		__ncf8b53b2856dac17193eb496(result.ToString());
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
/// Request for one id; offline it wraps the locally stored JSON under one field, whatever id was
/// asked for.
/// </summary>
internal sealed class dj : bc
{
	internal dj(string id, System.Action<string> callback = null, bool silent = false)
	{
		vm = true;
		vn = bl.wn(-1075572808) + id;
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
		string stored = LocalDB.LoadString(bl.wn(-1075540245));
		JSONObject data = new JSONObject(stored, -2, false, false);
		JSONObject wrapper = new JSONObject();
		wrapper.AddField(bl.wn(-1075450346), data);
		__ncf8b53b2856dac17193eb496(wrapper.Print(false));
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
