/*
 * Deletes a daily mission by id. Online, the prefixed id and caller parameters go to
 * NetworkManager.Instance.Send_Request. Offline, LocalGame.DeleteDailyMission gets one parameter value and
 * its return string becomes the response. Either way, base handling runs before the callback.
 */
using System;
using System.Collections;

internal sealed class DeleteDailyMissionRequest : NetworkRequest {
	internal DeleteDailyMissionRequest(string id,Hashtable parameters,Action<string> callback = null,bool option = false) {
		vm = true;
		vn = StringTable.LookupString(-1075450169) + id;
		vo = parameters;
		vp = option;
		vs += callback;
		jvp();
	}
	
	internal override int SendRequest () {
		return NetworkManager.Instance.Send_Request(vn,vo,new Action<string>(RaiseCompleted),vp,false);
	}
	
	internal override void ApplyLocally() {
		string response = LocalGame.DeleteDailyMission(vo[StringTable.LookupString(-1075450490)].ToString());
		RaiseCompleted (response);
	}
	protected override void RaiseCompleted (string response) {
		base.RaiseCompleted(response);
		if (vs != null) {
			vs.Invoke (response);
		}
	}
}
