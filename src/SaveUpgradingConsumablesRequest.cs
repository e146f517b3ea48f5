/*
 * Saves upgrading consumables for one id. The constructor stores the looked-up prefix plus id in
 * vn, adds the id to the caller's table and chains the callback onto vs. SendRequest hands vn, vo
 * and RaiseCompleted to NetworkManager.Instance.Send_Request, while ApplyLocally writes through LocalGame.
 */
using System;
using System.Collections;
using UnityEngine;
using Prime31;

internal sealed class SaveUpgradingConsumablesRequest : NetworkRequest {
	internal SaveUpgradingConsumablesRequest(string id,Hashtable parameters,Action<string> callback = null,bool option = false) {
		vm = true;
		vn = StringTable.LookupString(-1075452822) + id;
		vo = parameters;
		// Hashtable.Add throws if this key is already present, and parameters must not be null.
		vo.Add(StringTable.LookupString(-1075454464),id);
		vp = option;
		__naf76a37dad78b08bae803ad2(StringTable.LookupString(-1075474340));
		vs += callback;
		jvp();
	}
	
	internal override int SendRequest() {
		return NetworkManager.Instance.Send_Request(vn,vo,new Action<string> (RaiseCompleted),vp,false);
	}
	
	internal override void ApplyLocally() {
		// A missing key yields null, so ToString throws; the caller must supply the second key.
		LocalGame.SaveUpgradingConsumables(vo[StringTable.LookupString(-1075454464)].ToString(),vo[StringTable.LookupString(-1075474340)].ToString());
		RaiseCompleted(StringTable.LookupString(-1075476299));
	}
	
	/// <summary>
	/// Base handling runs first; vs may be null because callback defaults to null.
	/// </summary>
	protected override void RaiseCompleted(string response) {
		base.RaiseCompleted(response);
		if (vs != null) {
			vs.Invoke(response);
		}
	}
}
