using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The delayed upload of the player's mission stats: MissionManager keeps the newest one and queues
/// it when its delay ends (or fires it at once on pause). Online it posts the parameters (id and the
/// missions' data) to the server; offline it keeps the data in the local store.
/// </summary>
internal sealed class DeDelayRoutineCoroutine : NetworkRequest
{
	internal const string MISSIONS_ADDRESS = "SaveUserMissions";
	/// <summary>The address MissionManager loads the missions' data from (dc keeps it offline under the address without separators).</summary>
	internal const string LOCAL_KEY_PREFIX = "data/";

	private readonly string userId;

	internal DeDelayRoutineCoroutine(string id, Hashtable parameters, Action<string> callback = null)
	{
		userId = id ?? string.Empty;
		vm = true;
		vn = MISSIONS_ADDRESS;
		vo = parameters ?? new Hashtable();
		vp = false;
		vs += callback;
		jvp();
	}

	internal override int SendRequest()
	{
		return NetworkManager.Instance.Send_Request(vn, vo, new Action<string>(RaiseCompleted), vp, false);
	}

	internal override void ApplyLocally()
	{
		object data = vo != null && vo.ContainsKey("data") ? vo["data"] : null;
		if (data == null || string.IsNullOrEmpty(userId))
		{
			Debug.LogError(GetType() + " has no mission data to keep for " + userId);
			RaiseCompleted("error");
			return;
		}
		LocalDB.SaveString((LOCAL_KEY_PREFIX + userId).Replace(bl.wn(-1075478393), string.Empty), data.ToString());
		RaiseCompleted("ok");
	}

	protected override void RaiseCompleted(string response)
	{
		base.RaiseCompleted(response);
		if (vs != null)
		{
			vs(response);
		}
	}
}
