/// <summary>
/// Uploads the game's sync data for an id, reversing the usual roles of the two overrides. The
/// no-argument override only logs and completes with a table string, returning -1. The void
/// override does the upload: after NetworkManager.IsAccountUpdateDone() passes, it adds LocalGame.GetSyncData(),
/// its MD5 hex digest and the device identifier to the parameters and calls Send_Request. An accepted
/// response deletes one LocalDB key, saves another and restarts the game before vs runs.
/// </summary>
internal sealed class UploadSyncDataRequest : NetworkRequest
{
	internal UploadSyncDataRequest(string id, global::System.Action<string> callback = null)
	{
		this.vm = false;
		this.vn = StringTable.LookupString(-1075547157) + id;
		this.vo = new global::System.Collections.Hashtable();
		this.vo.Add(StringTable.LookupString(-1075454464), id);
		this.vp = true;
		base.vs += callback;
		base.jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		global::UnityEngine.Debug.LogError(base.GetType() + StringTable.LookupString(-1075547149) + this.vn);
		this.__ncf8b53b2856dac17193eb496(StringTable.LookupString(-1075545044));
		return -1;
	}

	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		if (!NetworkManager.Instance.IsAccountUpdateDone() || global::GameManager.Instance.IsSyncLocked())
		{
			// When IsAccountUpdateDone() returns false or a profile set-up step locks the sync, the upload is
			// abandoned before the sync data is read, and the handler gets the same table string
			// as the no-argument override.
			global::GUIManager.Instance.SetSyncing(false);
			global::UnityEngine.Debug.LogError(base.GetType() + StringTable.LookupString(-1075545036) + this.vn);
			this.__ncf8b53b2856dac17193eb496(StringTable.LookupString(-1075545044));
			return;
		}
		string syncData = global::LocalGame.GetSyncData();
		this.vo.Add(StringTable.LookupString(-1075474340), syncData);
		byte[] hashBytes;
		// The using block disposes the MD5 provider as soon as the digest is computed.
		using (global::System.Security.Cryptography.MD5CryptoServiceProvider md5 = new global::System.Security.Cryptography.MD5CryptoServiceProvider())
		{
			hashBytes = md5.ComputeHash(new global::System.Text.UTF8Encoding().GetBytes(syncData));
		}
		string hash = string.Empty;
		for (int i = 0; i < hashBytes.Length; i++)
		{
			// Each byte becomes lowercase hex padded to two digits, for example 0x0a gives "a" and
			// then "0a", so the 16 digest bytes always give 32 characters.
			hash += global::System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		// Because the digest already has 32 characters, this padding never changes it.
		this.vo.Add(StringTable.LookupString(-1075545064), hash.PadLeft(32, '0'));
		this.vo.Add(StringTable.LookupString(-1075544980), global::UnityEngine.SystemInfo.deviceUniqueIdentifier);
		base.__naf76a37dad78b08bae803ad2(StringTable.LookupString(-1075474340));
		NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.__ncf8b53b2856dac17193eb496), this.vp, false);
	}

	protected override void __ncf8b53b2856dac17193eb496(string response)
	{
		base.__ncf8b53b2856dac17193eb496(response);
		global::JSONObject json = new global::JSONObject(response, -2, false, false);
		// A NULL-typed parse, a missing field, or a field equal to the table string that the other
		// requests send on their early-return branch makes the handler call GUIManager.SetSyncing(false)
		// and return without running vs.
		if (json.type == global::JSONObject.Type.NULL || !json.HasField(StringTable.LookupString(-1075475046)) || json[StringTable.LookupString(-1075475046)].str == StringTable.LookupString(-1075476319))
		{
			global::GUIManager.Instance.SetSyncing(false);
			return;
		}
		global::LocalDB.DeleteKey(StringTable.LookupString(-1075502020));
		global::LocalDB.SaveString(StringTable.LookupString(-1075470087), StringTable.LookupString(-1075544989));
		// Restart runs before vs, so the callback executes after the restart call.
		global::GameManager.Instance.Restart();
		if (this.vs != null)
		{
			this.vs(response);
		}
	}
}
