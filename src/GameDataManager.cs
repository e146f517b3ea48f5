/*
 * Persistent singleton that wraps PlayerPrefs for string-stored game values and keeps a separate
 * in-memory dictionary for session values that are never written to disk. Awake registers the
 * instance, runs the first-run check and only then creates the session dictionary, so the session
 * methods work only after Awake. Persistent values are stored as strings and parsed on read, and a
 * missing key gives an empty string, zero or false.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameDataManager : MonoBehaviour
{
	// Variables
	// ==========================================


	// Singleton
	private static GameDataManager mInstance = null;

	public static GameDataManager Instance
	{
		get
		{
			return mInstance;
		}
	}

	Dictionary<string, string> saveData;
	/// <summary>
	/// Set to true by SetData and cleared by SaveData.
	/// </summary>
	public bool hasDataChanged;


	// Statics
	public const string FIRST_RUN = "FirstRun";
	public const string RUNNING_ID_CODE = "NextFreeID";

	// ==========================================
	// Methodes
	// ==========================================

	void InitAndCheckSingleton()
	{
		if (mInstance != null)
		{

			Destroy(this.gameObject);
			return;
		}
		ToolKit.DontDestroyOnLoad(this.gameObject);
		mInstance = this;  
	}

	void Awake()
	{
		InitAndCheckSingleton();
		Debug.Log("[GameDataManager] Awake from: " + this.name);
		LoadData();
		saveData = new Dictionary<string,string>(System.StringComparer.Ordinal);
		
	}

	public void LoadData()
	{
		// A reset happens only when FirstRun holds "1" or "true"; a missing key or the "false"
		// that SaveData writes leaves the data alone.
		bool firstRun = GetDataBool(FIRST_RUN);

		if (firstRun)
			ResetLocalData();
	}

	/// <summary>
	/// PlayerPrefs.Save writes out every pending SetData value, including NextFreeID, and not just
	/// FirstRun.
	/// </summary>
	public void SaveData()
	{
		PlayerPrefs.SetString(FIRST_RUN,"false");
		PlayerPrefs.Save();

		hasDataChanged = false;
	}

	public void ResetLocalData()
	{
		// Clearing the cached id first makes GetNextID reread NextFreeID, which ResetData deletes,
		// so ids start again at 1.
		GameData.ResetID();
		Instance.ResetData();

		BuildingManager.Instance.ResetData();
		UnitManager.Instance.ResetData();
	}
	
	public void ResetData()
	{
		if (PlayerPrefs.HasKey(FIRST_RUN) ) 
			PlayerPrefs.DeleteKey(FIRST_RUN);

		if (PlayerPrefs.HasKey(RUNNING_ID_CODE) ) 
			PlayerPrefs.DeleteKey(RUNNING_ID_CODE);

	}

	public string GetData( string key )
	{
		if (PlayerPrefs.HasKey(key)) 
			return PlayerPrefs.GetString(key);
		else
			return string.Empty;
	}

	public float GetDataFloat( string key )
	{
		if (PlayerPrefs.HasKey(key)) 
			return float.Parse(PlayerPrefs.GetString(key));
		else
			return 0f;
	}

	public int GetDataInt( string key )
	{
		if (PlayerPrefs.HasKey(key)) 
			return int.Parse(PlayerPrefs.GetString(key));
		else
			return 0;
	}

	/// <summary>
	/// Besides "true" and "false", "1" and "0" are accepted; any other text makes bool.Parse throw.
	/// </summary>
	public bool GetDataBool(string key)
	{
		if (PlayerPrefs.HasKey(key)) 
			return PlayerPrefs.GetString(key) == "1" || (PlayerPrefs.GetString(key) != "0" && bool.Parse(PlayerPrefs.GetString(key)));
		else
			return false;
	}


	/// <summary>
	/// The value is written even when the key is new, but a new key also logs a warning and is
	/// saved at once.
	/// </summary>
	public void SetData(string key, string value)
	{
		if (PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetString(key, value);
		} else {
			Debug.LogWarning(this + " trying to set key : " + key + " with value : " + value + "But key don't exist.");
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}

		hasDataChanged = true;
	}

	/// <summary>
	/// Sets the session data.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SetSessionData(string key, string value)
	{
		if (saveData.ContainsKey(key))
		{
			saveData[key] = value;
		} else {
			saveData.Add(key, value);
		}
	}

	public string GetSessionData(string key)
	{
		if (saveData.ContainsKey(key))
			return saveData[key];
		else
			return string.Empty;

	}

	public bool GetSessionDataBool(string key)
	{
		if (saveData.ContainsKey(key))
			return bool.Parse(saveData[key]);
		else
			return false;
	}

	public void RemoveSessionData(string key)
	{
		if (saveData.ContainsKey(key))
			saveData.Remove(key);
	}
}
