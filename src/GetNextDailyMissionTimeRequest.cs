/*
 * Asks for the next daily mission time. Online, the caller's parameters are sent with the prefixed
 * id. Offline, both are ignored, and LocalGame.GetNextDailyMissionTime supplies the response
 * passed to RaiseCompleted and the callback.
 */
using System;
using System.Collections;

internal sealed class GetNextDailyMissionTimeRequest : NetworkRequest {
	internal GetNextDailyMissionTimeRequest(string id,Hashtable parameters,Action<string> callback = null,bool option = false) {
		vm = true;
		vn = StringTable.LookupString(-1075450072) + id;
		vo = parameters;
		vp = option;
		vs += callback;
		jvp();
	}
	
	internal override int SendRequest() {
		return NetworkManager.Instance.Send_Request(vn,vo,new Action<string>(RaiseCompleted),vp,false);
	}
	
	internal override void ApplyLocally() {
		string response = LocalGame.GetNextDailyMissionTime();
		RaiseCompleted(response);
	}

	protected override void RaiseCompleted(string response) {
		base.RaiseCompleted(response);
		if (vs != null) {
			vs.Invoke(response);
		}
	}
}
