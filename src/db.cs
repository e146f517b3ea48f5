using System;
using System.Security.Cryptography;
using System.Text;

using Debug = UnityEngine.Debug;

/// <summary>
/// Data fetch whose callback also receives a 32-character lowercase hex MD5 of a string, alongside
/// the data.
/// </summary>
internal sealed class db : bc
{
	/// <summary>
	/// A static switch shared by every instance; when set, requests use the encrypted endpoint and
	/// decrypt the response.
	/// </summary>
	internal static bool yk;

	private Action<string, string> resultCallback;

	internal db(string path, Action<string, string> callback = null, bool silent = false)
	{
		vm = true;
		vn = path;
		vo = null;
		vp = silent;
		resultCallback += callback;
		jvp();
	}

	internal override int __ncf8b53b2856dac17193eb496()
	{
		if (yk)
		{
			return NetworkManager.Instance.Send_Request(NetworkManager.fhq + vn + bl.wn(-1075542346), vo, this.OnEncryptedData, vp, true);
		}
		return NetworkManager.Instance.Send_Request(vn, vo, this.OnPlainData, vp, false);
	}

	/// <summary>
	/// Offline delivers stored data at once, then still requests fresh data only to refresh the
	/// local store, not to call the callback again.
	/// </summary>
	internal override void __n6a1131e37be14ebc0abb0be8()
	{
		DeliverStoredData();
		if (yk)
		{
			NetworkManager.Instance.Send_Request(NetworkManager.fhq + vn + bl.wn(-1075542346), vo, this.StoreEncryptedData, vp, true);
		}
		else
		{
			NetworkManager.Instance.Send_Request(vn, vo, this.StoreData, vp, false);
		}
	}

	/// <summary>
	/// The checksum is taken over the decrypted data that is delivered, not over the raw encrypted
	/// response.
	/// </summary>
	private void OnEncryptedData(string response)
	{
		string data = LocalDB.Decrypt(response);
		string source = data;
		UTF8Encoding encoding = new UTF8Encoding();
		byte[] bytes = encoding.GetBytes(source);
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(bytes);
		string checksum = string.Empty;
		for (int i = 0; i < hash.Length; i++)
		{
			// Each byte becomes two hex digits, so 16 bytes give 32 characters; the outer pad
			// never adds anything.
			checksum += Convert.ToString(hash[i], 16).PadLeft(2, '0');
		}
		Deliver(data, checksum.PadLeft(32, '0'));
	}

	private void OnPlainData(string response)
	{
		string data = response;
		string source = response;
		UTF8Encoding encoding = new UTF8Encoding();
		byte[] bytes = encoding.GetBytes(source);
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(bytes);
		string checksum = string.Empty;
		for (int i = 0; i < hash.Length; i++)
		{
			checksum += Convert.ToString(hash[i], 16).PadLeft(2, '0');
		}
		Deliver(data, checksum.PadLeft(32, '0'));
	}

	private void DeliverStoredData()
	{
		// The store key is a prefix plus the path with separators removed; StoreData must build
		// the same key.
		string key = bl.wn(-1075459917) + vn.Replace(bl.wn(-1075478393), string.Empty);
		if (LocalDB.HasKey(key))
		{
			string stored = LocalDB.LoadString(key);
			string data = stored;
			UTF8Encoding encoding = new UTF8Encoding();
			byte[] bytes = encoding.GetBytes(stored);
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] hash = md5.ComputeHash(bytes);
			string checksum = string.Empty;
			for (int i = 0; i < hash.Length; i++)
			{
				checksum += Convert.ToString(hash[i], 16).PadLeft(2, '0');
			}
			Deliver(data, checksum.PadLeft(32, '0'));
			return;
		}
		// Without stored data, bundled config is used; an empty result is logged but still
		// delivered, with its hash.
		string configKey = vn.Replace(bl.wn(-1075478393), string.Empty);
		string configData = LocalDB.GetConfigData(configKey);
		if (string.IsNullOrEmpty(configData))
		{
			Debug.LogError(bl.wn(-1075542390) + vn + bl.wn(-1075542299));
		}
		string configResult = configData;
		string configSource = configData;
		UTF8Encoding configEncoding = new UTF8Encoding();
		byte[] configBytes = configEncoding.GetBytes(configSource);
		MD5CryptoServiceProvider configMd5 = new MD5CryptoServiceProvider();
		byte[] configHash = configMd5.ComputeHash(configBytes);
		string configChecksum = string.Empty;
		for (int i = 0; i < configHash.Length; i++)
		{
			configChecksum += Convert.ToString(configHash[i], 16).PadLeft(2, '0');
		}
		Deliver(configResult, configChecksum.PadLeft(32, '0'));
	}

	private void StoreEncryptedData(string response)
	{
		// The marker response is not decrypted and not stored.
		if (!(response == bl.wn(-1075449030)))
		{
			StoreData(LocalDB.Decrypt(response));
		}
	}

	private void StoreData(string response)
	{
		if (!(response == bl.wn(-1075449030)))
		{
			string key = bl.wn(-1075459917) + vn.Replace(bl.wn(-1075478393), string.Empty);
			LocalDB.SaveString(key, response);
		}
	}

	/// <summary>
	/// The base handler runs before the two-argument callback; the single-argument vs is never
	/// used.
	/// </summary>
	private void Deliver(string data, string checksum)
	{
		base.__ncf8b53b2856dac17193eb496(data);
		if (resultCallback != null)
		{
			resultCallback(data, checksum);
		}
	}
}
