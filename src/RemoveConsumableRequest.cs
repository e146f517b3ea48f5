/*
 * Removes a consumable with the same flow as saving upgrading consumables, under a different
 * prefix. The id only goes into vn, so ApplyLocally needs the caller's table to hold both keys it
 * reads already, or ToString throws on the missing one.
 */
using System;
using System.Collections;
using UnityEngine;
using Prime31;

internal sealed class RemoveConsumableRequest : NetworkRequest {
	internal RemoveConsumableRequest(string id,Hashtable parameters,Action<string> callback = null,bool option = false) {
		vm = true;
		vn = StringTable.LookupString(-1075452850) + id;
		vo = parameters;
		vp = option;
		__naf76a37dad78b08bae803ad2(StringTable.LookupString(-1075474340));
		vs += callback;
		jvp();
	}
	
	internal override int SendRequest() {
		return NetworkManager.Instance.Send_Request(vn,vo,new Action<string> (RaiseCompleted),vp,false);
	}
	internal override void ApplyLocally() {
		LocalGame.RemoveConsumable(vo[StringTable.LookupString(-1075474902)].ToString(),vo[StringTable.LookupString(-1075474340)].ToString());
		RaiseCompleted(StringTable.LookupString(-1075476299));
	}
	protected override void RaiseCompleted(string response) {
		base.RaiseCompleted(response);
		if (vs != null) {
			vs.Invoke(response);
		}
	}
}
