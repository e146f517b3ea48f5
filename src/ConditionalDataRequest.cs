/*
 * Fetches one named data entry. It answers from LocalGame.DataAtHand when that already holds the key and
 * useCache is set, and otherwise goes through NetworkManager.Instance.Send_Request.
 */
using System;
using UnityEngine;

internal sealed class ConditionalDataRequest : NetworkRequest {
	private bool useCache = true;
	private string dataKey = string.Empty;
	internal ConditionalDataRequest(string key,Action<string> callback = null,bool allowCache = true) {
		vm = true;
		vn = StringTable.LookupString(-1075489291) + key;
		vo = null;
		dataKey = key;
		useCache = allowCache;
		vs += callback;
		jvp();
	}
	internal override int SendRequest() {
		// On a local hit, the response and callback run synchronously and -1 is returned instead
		// of the network call's result.
		if (useCache) {
			string key = dataKey;
			if (LocalGame.DataAtHand != null && LocalGame.DataAtHand.HasField(key)) {
				ApplyLocally();
				return -1;
			}
		}
		return NetworkManager.Instance.Send_Request(vn,vo,new Action<string>(RaiseCompleted),vp,false);
	}
	
	internal override void ApplyLocally() {
		string prefix = StringTable.LookupString(-1075489336);
		string separator = StringTable.LookupString(-1075489319);
		string key = dataKey;
		JSONObject data;
		if (LocalGame.DataAtHand != null && LocalGame.DataAtHand.HasField(key)) {
			data = LocalGame.DataAtHand.GetField(key);
		}
		else {
			Debug.LogError(StringTable.LookupString(-1075540583) + key);
			data = new JSONObject(JSONObject.Type.NULL);
		}
		// The response joins the prefix, key, separator, compact JSON and a closing suffix, all
		// taken from the string table.
		RaiseCompleted(string.Concat(prefix, dataKey, separator, data.Print(false), StringTable.LookupString(-1075451022)));
	}
	protected override void RaiseCompleted(string response) {
		base.RaiseCompleted(response);
		if (vs != null) {
			vs.Invoke(response);
		}
	}
}
