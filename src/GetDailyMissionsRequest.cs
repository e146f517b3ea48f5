/*
 * Fetches daily missions for an id and sends no parameters. Offline, the id is recovered by
 * removing the prefix from vn; Replace removes every occurrence, so an id containing the prefix
 * text loses that part too.
 */
using System;

internal sealed class GetDailyMissionsRequest:NetworkRequest {
	internal GetDailyMissionsRequest(string id,Action<string> callback = null,bool option = false) {
		vm = true;
		vn = StringTable.LookupString(-1075450097) + id;
		vo = null;
		vp = option;
		vs += callback;
		jvp ();
	}
	
	internal override int SendRequest() {
		return NetworkManager.Instance.Send_Request(vn,vo,new Action<string>(RaiseCompleted),vp,false);
	}
	
	internal override void ApplyLocally() {
		string response = LocalGame.GetDailyMissions(vn.Replace(StringTable.LookupString(-1075450097),string.Empty));
		RaiseCompleted (response);
	}
	protected override void RaiseCompleted (string response) {
		base.RaiseCompleted (response);
		if (vs != null) {
			vs.Invoke (response);
		}
	}
}
