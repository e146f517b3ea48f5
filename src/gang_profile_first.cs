/*
 * Fetches the public profile of a gang (colours, emblem, name) by its id and hands the reply text
 * to the callback. Offline there is no gang data, so the reply is an empty object.
 */
using System;

internal sealed class gang_profile_first : NetworkRequest {
	internal gang_profile_first(string gangId, bool option = false, Action<string> callback = null) {
		vm = true;
		vn = "gangs/" + gangId;
		vo = null;
		vp = option;
		vs += callback;
		jvp ();
	}

	internal override int SendRequest() {
		return NetworkManager.Instance.Send_Request(vn,vo,new Action<string>(RaiseCompleted),vp,false);
	}

	internal override void ApplyLocally() {
		RaiseCompleted ("{}");
	}

	protected override void RaiseCompleted (string response) {
		base.RaiseCompleted (response);
		if (vs != null) {
			vs.Invoke (response);
		}
	}
}
