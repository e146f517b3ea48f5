/*
 * Fetches daily missions after a swap and sends no parameters. Offline, the id is recovered by
 * removing the prefix from vn and passed to LocalGame.GetDailyMissionsAfterSwap; an id containing
 * the prefix text would lose that part.
 */
using System;

internal sealed class GetDailyMissionsAfterSwapRequest : NetworkRequest {
	internal GetDailyMissionsAfterSwapRequest(string id,Action<string> callback = null, bool option = false) {
		vm = true;
		vn = StringTable.LookupString(-1075450091) + id;
		vo = null;
		vp = option;
		vs += callback;
		jvp();
	}
	
	internal override int SendRequest() {
		return NetworkManager.Instance.Send_Request(vn,vo,new Action<string>(RaiseCompleted),vp,false);
	}
	internal override void ApplyLocally() {
		string response = LocalGame.GetDailyMissionsAfterSwap(vn.Replace(StringTable.LookupString(-1075450091),string.Empty));
		RaiseCompleted(response);
	}
	protected override void RaiseCompleted(string response) {
		base.RaiseCompleted(response);
		if(vs != null) {
			vs.Invoke(response);
		}
	}
}
