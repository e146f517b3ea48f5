/*
 * Requests the next daily mission time with no parameters; offline, the answer is built from two
 * JSON strings stored in LocalDB.
 */
using System;

internal sealed class NextDailyMissionTimeRequest : NetworkRequest {
	internal NextDailyMissionTimeRequest(string id,Action<string> callback = null,bool option = false) {
		vm = true;
		vn = StringTable.LookupString(-1075449990) + id;
		vo = null;
		vp = option;
		vs += callback;
		jvp ();
	}
	internal override int SendRequest() {
		return NetworkManager.Instance.Send_Request(vn,vo,new Action<string>(RaiseCompleted),vp,false);
	}
	
	/// <summary>
	/// The stored progress JSON goes into one field. The next expected time is computed from the
	/// stored time field when present, otherwise from NetworkManager.GetServerTime() formatted with a
	/// looked-up culture.
	/// </summary>
	internal override void ApplyLocally() {
		JSONObject result;
		string progressData = LocalDB.LoadString(StringTable.LookupString(-1075450800));
		result = new JSONObject();
		JSONObject progress = new JSONObject(progressData,-2,false,false);
		result.AddField(StringTable.LookupString(-1075450346),progress);
		string timeData = LocalDB.LoadString(StringTable.LookupString(-1075450020));
		JSONObject time = new JSONObject(timeData,-2,false,false);
		if (time.HasField(StringTable.LookupString(-1075450476))) {
			result.AddField(StringTable.LookupString(-1075450476),LocalGame.NextTimeExpected(time[StringTable.LookupString(-1075450476)].Print(false)).ToString());
		}
		else {
			result.AddField(StringTable.LookupString(-1075450476),LocalGame.NextTimeExpected(NetworkManager.GetServerTime().ToString(new System.Globalization.CultureInfo(StringTable.LookupString(-1075472399)))).ToString());
		}
		// The combined object is printed compactly and delivered through RaiseCompleted and the
		// callback.
		RaiseCompleted(result.Print(false));
	}
	
	protected override void RaiseCompleted(string response) {
		base.RaiseCompleted(response);
		if (vs != null) {
			vs.Invoke (response);
		}
	}
}
