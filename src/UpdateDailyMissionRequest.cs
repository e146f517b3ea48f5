/*
 * Updates one daily mission. Online, the prefixed id and caller parameters go to
 * NetworkManager.Instance.Send_Request. Offline, one parameter value goes to LocalGame.UpdateDailyMission
 * and its return string is the response; a missing value makes ToString throw.
 */
using System;
using System.Collections;

internal sealed class UpdateDailyMissionRequest : NetworkRequest {
	internal UpdateDailyMissionRequest(string id,Hashtable parameters,Action<string> callback = null,bool option = false) {
		vm = true;
		vn = StringTable.LookupString(-1075449938) + id;
		vo = parameters;
		vp = option;
		vs += callback;
		jvp ();
	}
	internal override int SendRequest() {
		return NetworkManager.Instance.Send_Request(vn,vo,new Action<string>(RaiseCompleted),vp,false);
	}
	
	internal override void ApplyLocally() {
		string response = LocalGame.UpdateDailyMission(vo[StringTable.LookupString(-1075450490)].ToString());
		RaiseCompleted(response);
	}
	
	protected override void RaiseCompleted(string response) {
		base.RaiseCompleted(response);
		if(vs != null) {
			vs.Invoke (response);
		}
	}
}
