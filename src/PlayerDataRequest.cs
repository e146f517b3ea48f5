/*
 * Loads player data. The constructor wraps the id in a JSON object and stores its compact text as
 * the only entry of a new parameter table; vp (queue first) is false unless the caller asks for it.
 */
using System;
using System.Collections;
using Prime31;

internal sealed class PlayerDataRequest : NetworkRequest {
	internal PlayerDataRequest(string id,Action<string> callback = null,bool queueFirst = false) {
		vm = true;
		vn = StringTable.LookupString(-1075449977) + id;
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField(StringTable.LookupString(-1075478232),id);
		vo = new Hashtable { { StringTable.LookupString(-1075474340),json.Print(false) } };
		vp = queueFirst;
		__naf76a37dad78b08bae803ad2(StringTable.LookupString(-1075474340));
		vs += callback;
		jvp();
	}

	internal override int SendRequest() {
		return NetworkManager.Instance.Send_Request(vn,vo,new Action<string>(RaiseCompleted),vp,false);
	}

	/// <summary>
	/// Offline the response is the player record the device saved (SaveDataRequest's offline path);
	/// without one, the id asked for with three looked-up fields set to 2, 0 and 0 (a reply without
	/// the id made GameManager ask for a new player again and again).
	/// </summary>
	internal override void ApplyLocally() {
		string saved = LocalDB.LoadString(StringTable.LookupString(-1075450020));
		if (!string.IsNullOrEmpty(saved)) {
			RaiseCompleted(saved);
			return;
		}
		JSONObject result = new JSONObject((string)vo[StringTable.LookupString(-1075474340)]);
		result.AddField(StringTable.LookupString(-1075474490),2);
		result.AddField(StringTable.LookupString(-1075449963),0);
		result.AddField(StringTable.LookupString(-1075449879),0);
		RaiseCompleted (result.ToString ());
	}
	protected override void RaiseCompleted(string response) {
		base.RaiseCompleted(response);
		if (vs != null) {
			vs.Invoke(response);
		}
	}
}
