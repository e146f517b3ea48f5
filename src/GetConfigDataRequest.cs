/*
 * Loads configuration data: online by prefixed id with no parameters, offline from
 * LocalDB.GetConfigData under a fixed looked-up key. vp is never assigned here.
 */
using System;

internal sealed class GetConfigDataRequest : NetworkRequest {
	internal GetConfigDataRequest(string id,Action<string> callback = null) {
		vm = true;
		vn = StringTable.LookupString(-1075453224) + id;
		vo = null;
		vs += callback;
		jvp();
	}
	
	internal override int SendRequest() {
		return NetworkManager.Instance.Send_Request(vn,vo,new Action<string>(RaiseCompleted),vp,false);
	}

	internal override void ApplyLocally() {
		string response = LocalDB.GetConfigData(StringTable.LookupString(-1075449933));
		RaiseCompleted(response);
	}
	protected override void RaiseCompleted(string response) {
		base.RaiseCompleted(response);
		if (vs != null) {
			vs.Invoke(response);
		}
	}
}
