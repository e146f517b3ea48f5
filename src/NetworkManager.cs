/*
 * Runs the game's single HTTP client: it logs the device in, applies the config values sent back
 * with the login, and works through a queue of NetworkTask requests in a coroutine that starts
 * when the network-started event fires. Awake builds the connection list and decides from saved
 * keys whether the player counts as authenticated. It then starts Authenticate, whose login
 * request goes into m_NetworkQueue. ReceiveTalsaviaToken stores the tokens, the server-clock
 * offset and the config, and raises OnNetworkQueueRetrieved. UpdateNetworkQueue starts tasks up to
 * a concurrency limit, handles one finished task per pass, copies session headers from responses
 * into m_Headers, and moves between online, offline and a kick-out dialog when requests fail.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using UnityEngine;

public partial class NetworkManager : MonoBehaviour{

	/// <summary>
	/// Setting instanceCreated during shutdown stops the Instance getter from building a fresh
	/// GameObject once the real instance is destroyed, so late callers get null.
	/// </summary>
	void OnApplicationQuit()
	{
		networkErrorCount = 0;
		instanceCreated=true;
	}

	/// <summary>
	/// Pairs of connection name and base URL; m_SelectedConnection picks the entry, and Awake adds
	/// only one.
	/// </summary>
	internal List<KeyValuePair<string, string>> m_ConnectionList;
	/// <summary>
	/// Header set handed to every NetworkTask made by Send_Request. The login adds a data-token
	/// entry, responses set the session and refresh entries, and ShowKickOutDialog removes the
	/// session entry.
	/// </summary>
	private Dictionary<string, string> m_Headers = new Dictionary<string, string>();
	bool m_Online = false;
	/// <summary>
	/// Guards OnNetworkStarted_Event against starting a second UpdateNetworkQueue; it is set when
	/// the coroutine is started.
	/// </summary>
	bool m_UpdateRunning = false;
	/// <summary>
	/// Empty until a login response carries a token; OfflineKeepAlive sends nothing while it is
	/// empty.
	/// </summary>
	private string m_AccessToken = string.Empty;
	private string m_RefreshToken = string.Empty;
	
	private bool m_LogsEnabled = true;
	/// <summary>
	/// Filled from the config key refresh_header_enabled; when false, the refresh header in
	/// responses is not copied into m_Headers.
	/// </summary>
	private bool m_UseRefreshHeader = true;
	/// <summary>
	/// False between UpdateAllUsers queuing its request and OnUserAccountCorreclyUpdated running.
	/// </summary>
	private bool m_AccountUpdateDone = true;
	
	/// <summary>
	/// Assembly version read in Awake and sent as the login "version" parameter.
	/// </summary>
	internal static string m_ClientVersion = string.Empty;
	/// <summary>
	/// Filled from the config key app_store_url or from an APP-STORE-URL response header.
	/// HandleExternalViewer opens it and the VersionUpdate dialog receives it.
	/// </summary>
	internal static string m_AppStoreURL = string.Empty;
	/// <summary>
	/// Holds the base URL of the selected connection, set in Awake, and is the first part of the
	/// login check hash.
	/// </summary>
	internal static string m_BuildVersion = string.Empty;
	
	internal static bool m_NetworkSuccessful = false;
	internal static bool m_NetworkStarted = false;
	internal static string m_NetworkResponse = "[{\"ok\":1}]";
	/// <summary>
	/// Replaced only by a non-empty network_header config value.
	/// </summary>
	internal static string m_NetworkHeader ="";
	/// <summary>
	/// Matches any character that is not an ASCII letter or digit.
	/// </summary>
	private static Regex m_PathRegEx = new Regex("[^a-zA-Z0-9]");
	
	internal static int m_SelectedConnection = 0;
	/// <summary>
	/// These defaults hold until UpdateConfigParams overwrites them and clamps them: timeout 10–60
	/// s, concurrency 1–30, errors 2–32, time between fails 1–200, packet size 50–256.
	/// </summary>
	internal static float m_MaxRequestTimeout = 20.0f;
	internal static int m_MaxConcurrentRequests = 15;
	
	/// <summary>
	/// Used as the number of seconds UpdateNetworkQueue waits before retrying after a failure, and
	/// compared with m_maxErrorsCount when a failure is classified.
	/// </summary>
	internal static int networkErrorCount = 0;
	internal static int m_maxErrorsCount = 8;
	internal static float m_TimeBetweenFails = 3.0f;
	internal static int m_MaxPacketSize = 160;
	
	// Offline Mode
	internal static bool m_OfflineMode = false;
	
	/// <summary>
	/// Set in Awake from saved keys. While false, a failed login is dropped and the client goes
	/// offline instead of retrying.
	/// </summary>
	private static bool m_Authenticated = true;
	/// <summary>
	/// Server time minus client time; zero until a login response with server_date is parsed.
	/// </summary>
	private static TimeSpan m_TimeOffSet = TimeSpan.Zero;
	
	/// <summary>
	/// Each flag defaults to true and is overwritten only when its remote_flag_N config key is
	/// present.
	/// </summary>
	internal static bool m_RemoteFlag1 = true;
	internal static bool m_RemoteFlag2 = true;
	internal static bool m_RemoteFlag3 = true;
	internal static bool m_RemoteFlag4 = true;
	internal static bool m_RemoteFlag5 = true;
	internal static bool m_RemoteFlag6 = true;
	internal static bool m_RemoteFlag7 = true;
	internal static bool m_RemoteFlag8 = true;
	
	/// <summary>
	/// Shared counter: each NetworkTask takes its current value as taskID and then increments it,
	/// so the first ID is 0. The offline branches of the command senders also advance it.
	/// </summary>
	internal static int LastRequestIDSent = 0;
	/// <summary>
	/// ID of the task handled most recently; MatchesLastRequest compares against it, and the
	/// starting -1 matches no task.
	/// </summary>
	internal int m_LastRequestID = -1;
	
	/// <summary>
	/// Dialog made by the idle timeout in Update; while it is set, no second one is created.
	/// </summary>
	private GameObject m_KickOutDialog = null;
	
	/// <summary>
	/// Seconds between keepalive attempts in OfflineKeepAlive; the config key max_offline_time sets
	/// it, clamped to 0–6000, and 0 ends the loop.
	/// </summary>
	private float m_MaxOfflineTime = 150.0f;
	/// <summary>
	/// Seconds since the last touch; Update resets it on a press and shows the KeepAlive dialog
	/// once it passes 180.
	/// </summary>
	private float m_CurrentOfflineTime = 0.0f;
	
	private UILabel m_ErrorMessageDialogLabel;
	private bool m_ShowErrorMessageDialog;
	
	// banned words
	private Censor m_Censur;
	
	/// <summary>
	/// WWW objects registered through TrackWWW; each is disposed and dropped by
	/// DisposeFinishedRequests in the first Update after it is done.
	/// </summary>
	private List<WWW> m_PendingWWW = new List<WWW>();
	/// <summary>
	/// Tasks in insertion order; UpdateNetworkQueue walks it from the front each pass.
	/// </summary>
	private List<NetworkTask> m_NetworkQueue = new List<NetworkTask>();
	
	internal bool IsOnline()
	{
		return m_Online;
	}
	
	internal bool IsAccountUpdateDone()
	{
		return m_AccountUpdateDone;
	}

	internal string GetAccessToken()
	{
		return m_AccessToken;
	}
	
	internal string GetRefreshToken()
	{
		return m_RefreshToken;
	}

	// Singleton
	private static NetworkManager _instance = null;
	/// <summary>
	/// Once true, the Instance getter never creates an object, even if _instance is null.
	/// </summary>
	private static bool instanceCreated = false;
	
	/// <summary>
	/// ModifyString splits on these characters and joins the pieces, which drops them from the
	/// string.
	/// </summary>
	private static char[] unEscapedValueChars = new char[] {'"', '\\', '\n', '\t', '\r', '$'};

	//-----------------------------------------------------------------
	// Methods
	//-----------------------------------------------------------------
	
	internal static void RemoveSpecialCharacters()
	{
		// Strips every non-alphanumeric character from the input field being edited, so "ab_1!"
		// becomes "ab1".
		if(UIInput.current)
			UIInput.current.value = m_PathRegEx.Replace(UIInput.current.value, String.Empty);
	}

	/// <summary>
	/// Replaces each non-alphanumeric character with replaceValue; ("a-b", "_") gives "a_b".
	/// </summary>
	internal static string RemoveSpecialCharacters(string sArguement, string replaceValue)
	{
		return m_PathRegEx.Replace(sArguement, replaceValue);
	}
	
	/// <summary>
	/// Lazily creates a persistent GameObject with this component; AddComponent runs Awake, whose
	/// CreateInstance stores the new instance.
	/// </summary>
	public static NetworkManager Instance
	{
		get
		{
			if (_instance == null && !instanceCreated)
			{
				_instance = new GameObject("Network Manager").AddComponent<NetworkManager>();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// A second copy destroys its own GameObject, so only the first instance survives scene loads.
	/// </summary>
	private void CreateInstance()
	{
		if (_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		ToolKit.DontDestroyOnLoad(gameObject);
		_instance = this;
	}
	
	void Awake()
	{
		CreateInstance();
		// Destroy only takes effect at the end of the frame, so a duplicate must return here to
		// skip the setup below.
		if (_instance != this)
			return;
		
		m_ConnectionList = new List<KeyValuePair<string, string>>();
		
		// GAME_SERVER_PORT points the "Local" connection at another port of this machine (a test's own listener).
		m_ConnectionList.Add(new KeyValuePair<string, string>("Local", "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "32300") + "/api/talsavia_gold_rush_test_v1/"));
		
		// With the single entry at index 0, this is the local test URL.
		m_BuildVersion = m_ConnectionList[m_SelectedConnection].Value;
		
		JailBrakeDetectBinding.InitJailBreakDetect();
		
		if(Assembly.GetExecutingAssembly()!=null)	
		{
			m_ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
		
		Debug.Log("Awake -> "+name+" NetWork version -> "+m_ClientVersion+ " url ->"+m_BuildVersion);
		
		// Static events; OnDestroy nulls them, so subscribers must be re-added if the instance is
		// rebuilt.
		OnNetworkStarted +=OnNetworkStarted_Event;
		OnNetworkStopped+=OnNetworkStopped_Event;
		
		bool hasSavedToken = LocalDB.HasKey(LocalDB.ACCESS_TOKEN_KEY);
		bool hasSavedGUID = LocalDB.HasKey(LocalDB.USER_ID_KEY);
		bool hasAuthenticated = PlayerPrefs.HasKey(LocalDB.AUTHENTICATED_USER_KEY);
		
		// Example: with no authenticated pref, no saved token and no saved user ID the player is
		// virtual and not authenticated. A saved token without a user ID is also not
		// authenticated. Any other mix, such as only a user ID, counts as authenticated.
		bool isVirtual = !hasAuthenticated && !hasSavedToken && !hasSavedGUID;
		
		bool isPartialPirate = hasSavedToken && !hasSavedGUID;
		
		m_Authenticated = !isVirtual && !isPartialPirate;
		
		Debug.Log("m_Authenticated -> hasSavedToken."+hasSavedToken + " hasSavedGUID."+hasSavedGUID
		          +" hasAuthenticated -> "+hasAuthenticated+" isVirtual ->"+isVirtual+" isPartialPirate->"+isPartialPirate
		          +" m_Authenticated="+m_Authenticated);
		
		// Authenticate only enqueues the login request; nothing is sent until the queue coroutine
		// runs.
		StartCoroutine(Authenticate());
		
		// Unity calls the method named GetUTCTime half a second from now.
		Invoke("GetUTCTime", 0.5f);
	}
		
	void OnDestroy()
	{
		// Only the real instance clears the static events, so a destroyed duplicate leaves the
		// live instance's subscribers in place.
		if (_instance != this)
			return;
		OnNetworkStarted = null;
		OnNetworkStopped = null;
		OnNetworkQueueRetrieved = null;
	
	}
	//-----------------------------------------------------------------
	// Event Methods
	//-----------------------------------------------------------------
	
	void GoOnline()
	{
		// The flag is set before the event is raised, so handlers already see IsOnline return
		// true.
		m_Online = true;
		if(OnNetworkStarted!=null)
			OnNetworkStarted();	
	}
	
	void GoOffline()
	{
		m_Online = false;
		if(OnNetworkStopped!=null)
			OnNetworkStopped();	
	}
	
	internal static Action OnNetworkStarted;
	internal static Action OnNetworkStopped;
	internal static Action OnNetworkQueueRetrieved;
	
	void OnNetworkStarted_Event()
	{
		Debug.Log(name+ " -> OnNetworkStarted_Event !");
		
		if(!m_UpdateRunning)
		{
			// The flag is set before StartCoroutine, so a second event during the first run only
			// logs.
			m_UpdateRunning = true;
			StartCoroutine(UpdateNetworkQueue());	
		}
		else
		{
			string message = "UpdateNetworkQueue already running  ! isUpdating count -> "+m_NetworkQueue.Count+" tasks";
			Debug.Log(message);
		}
		
		RefreshNetworkIndicator();
	}
	
	void OnNetworkStopped_Event()
	{
		Debug.Log(name+ " -> OnNetworkStopped_Event !");
		RefreshNetworkIndicator();
	}
	
	void EnterOffline()
	{
		Debug.Log(name+ " -> EnterOffline");
		// From now on Send_Request and SendPriorityRequest run commands locally instead of calling
		// Send.
		m_OfflineMode = true;

		StartCoroutine(OfflineKeepAlive());
		
		// HandleTimer raises OnNetworkQueueRetrieved just as a successful login does, so listeners
		// carry on in offline mode too.
		HandleTimer();
	}

	/// <summary>
	/// Each loop waits m_MaxOfflineTime seconds and then, if still offline with a token, passes a
	/// keepalive command through SendPriorityRequest. The loop ends when offline mode clears or the
	/// wait is 0.
	/// </summary>
	IEnumerator OfflineKeepAlive()
	{
		Debug.Log(name+ " -> Starting KeepAlive for KickedOut users -> "+m_MaxOfflineTime);
			
		while(m_MaxOfflineTime > 0.0f && m_OfflineMode){
	
			yield return new WaitForSeconds(m_MaxOfflineTime);
			
			if(m_OfflineMode && m_AccessToken != string.Empty)
				NetworkManager.Instance.SendPriorityRequest(new NGSimpleCommand("keepalive/" + m_AccessToken, null, null, false));
		}
			
		Debug.Log("EXIT Offline keepAlive for KickedOut users");
		
	}
	
	void HandleTimer()
	{
		if(OnNetworkQueueRetrieved != null)
			OnNetworkQueueRetrieved();	
		
		Invoke("GetUTCTime", 0.5f);
	}
	//-----------------------------------------------------------------
	// Public Methods
	//-----------------------------------------------------------------

#region HandleErrors
	
	internal bool IsInternetReachable()
	{
		// Reports only that some network path exists; it says nothing about whether the server
		// answers.
		return !(Application.internetReachability == NetworkReachability.NotReachable);
	}
	
	//Authenticate logs in the user in the server
	IEnumerator Authenticate()
	{
		Debug.Log("Authenticate -> authenticating user");
		
		// Returns the MD5 of the UTF-8 bytes as lowercase hex, each byte padded to two digits
		// (0x0a gives "0a"), so the result is always 32 characters.
		Func<string, string> md5Hex = text =>
		{
			UTF8Encoding utf8 = new UTF8Encoding();
			byte[] textBytes = utf8.GetBytes(text);
			MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
			byte[] hashBytes = md5Provider.ComputeHash(textBytes);
			string hashed = string.Empty;
			for (int i=0; i < hashBytes.Length; i++)
				hashed += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
			return hashed.PadLeft(32,'0');
		};
		
		// Clearing first keeps session headers from an earlier login off the new login request.
		m_Headers.Clear();
		
		string uniqueDeviceID = SystemInfo.deviceUniqueIdentifier;
		string buildValue = string.Empty;
		
		// The header value is "Basic " plus Base64 of "deviceId:token", where token is the MD5 of
		// a fixed prefix followed by the device ID twice.
		string accessDataToken = md5Hex("DATA_TOKEN_SALT_PLACEHOLDER" + uniqueDeviceID + uniqueDeviceID);
		
		// This header only exists for the login request. ReceiveTalsaviaToken removes it.
		m_Headers.Add ("X-TalsaviaDataToken", "Basic "+
		               Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(uniqueDeviceID+":"+accessDataToken)));
		
		// Filled from the "token" field of a JSON file in the persistent data folder; stays empty
		// when the file or field is missing.
		string	iOSDeviceCracked = string.Empty;
		
		string filePath=Path.Combine(Application.persistentDataPath, LocalDB.AUTHORIZE_DATABASE_KEY);	
		if(File.Exists(filePath))
		{		
			JSONObject data = new JSONObject(File.ReadAllText(filePath));
			if(data!=null && data.HasField("token"))
			{
				iOSDeviceCracked = data["token"].str;	
			}	
		}	
		// Five comma-separated slots, each "true" or empty; if only the third check is positive,
		// the value is "token=,,true,,".
		string unknown_sources = string.Format("token={0},{1},{2},{3},{4}", 
		                                       (!JailBrakeDetectBinding.isDeviceCracked())?(""):("true"),
		                                       (!JailBrakeDetectBinding.isHaveAdBlocker())?(""):("true"),
		                                       (!JailBrakeDetectBinding.isHaveAppCake())?(""):("true"),
		                                       (!JailBrakeDetectBinding.isHaveCydia())?(""):("true"),
		                                       (!JailBrakeDetectBinding.isHaveEvasion())?(""):("true")
		                                       );
		Debug.Log("iOSDeviceCracked -> "+unknown_sources);
		
		string RefreshToken = "refresh";
		string securityCheck = string.Empty;
		// In the editor the check value is the MD5 of a package file read from the working
		// directory. On a device the app's own package is fetched through WWW and hashed as text.
		// If the download fails, the check carries "Error -> " and the message, and the login
		// still goes ahead.
		if (Application.isEditor) {
			
			string filename = "Talsavia_Gold_Rush.apk";
			
			using (FileStream file = new FileStream(filename, FileMode.Open, FileAccess.Read))
			{
				MD5 md5 = new MD5CryptoServiceProvider();
				byte[] retVal = md5.ComputeHash(file);
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < retVal.Length; i++)
				{
					sb.Append(retVal[i].ToString("x2"));
				}
				securityCheck = sb.ToString();
			}
			
			RefreshToken = Communications.KEY_REFRESH_TOKEN;
			
		} else {
			
			//Application will reference to the APK 
			string apkURL=Communications.NG_TRANSFER_URL+Application.dataPath+"/base.apk";
			
			WWW www = new WWW(apkURL);
			
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				securityCheck = "Error -> " + www.error;
			}else{
				securityCheck = md5Hex(www.text);
			}		
			RefreshToken = "build";
		}
		
		Debug.Log("securityCheck -> "+securityCheck);
		
		DateTime current =  System.DateTime.UtcNow;
		
		// The same timestamp is sent as "servertime" and used in the hash, so both must come from
		// this one value.
		string serverTimeStamp = current.ToString(Communications.DATETIME_FORMAT);
		
		// Concatenates the values sent as parameters, in this fixed order and with a fixed suffix;
		// changing the order or any part changes the "check" value.
		string hash3 = m_BuildVersion + m_ClientVersion + buildValue + RefreshToken 
			+ uniqueDeviceID +unknown_sources + iOSDeviceCracked
				+serverTimeStamp+ securityCheck+"SECRET_CHAIN_PLACEHOLDER";

		string securityToken = md5Hex(hash3);
		
		Hashtable postParams = new Hashtable();
		postParams.Add("version", m_ClientVersion);
		postParams.Add("build", buildValue);	
		postParams.Add("user", uniqueDeviceID);	
		postParams.Add("t", unknown_sources);
		postParams.Add("jailbreak", iOSDeviceCracked);
		postParams.Add("servertime", serverTimeStamp);	
		postParams.Add("security", securityCheck);
		postParams.Add("check", securityToken);	
		postParams.Add("refresh", RefreshToken);	

		// The private overload queues the login with logging always on; the queue later calls
		// ReceiveTalsaviaToken with the body or with "error".
		Send_Request("login", postParams, new Action<string>(ReceiveTalsaviaToken), true);
	}

	private void ReceiveTalsaviaToken(string json)
	{
		// The data-token header is meant for the login only, so it is removed whatever the
		// outcome.
		m_Headers.Remove("X-TalsaviaDataToken");
		
		// UpdateNetworkQueue passes "error" when a login fails for a user who is not
		// authenticated; that user goes offline without any parsing.
		if (json=="error" && ! m_Authenticated) {
			
			EventManager.Instance.AddEvent(PirateEventCreator.LoginEvent(JailBrakeDetectBinding.isDeviceCracked(),false));
										   
			EnterOffline();
			return;
		}
		
		// Reset before parsing, so a response without these fields leaves them empty and zero.
		m_AccessToken=string.Empty;
		m_RefreshToken=string.Empty;
		m_TimeOffSet = TimeSpan.Zero;

		JSONObject jsonObject = new JSONObject(json);
		bool error=false;
		
		if(jsonObject)
		{
			m_AccessToken= !jsonObject.HasField("token")? (string.Empty): jsonObject["token"].str;             
			m_RefreshToken= !jsonObject.HasField("refresh")? (string.Empty): jsonObject["refresh"].str;	
			// The error is true only when the field "error" has the numeric value 1.
			error= jsonObject.HasField("error") && ((int)jsonObject["error"].n==1);
			
			Debug.Log("error="+error);
			
			if(jsonObject.HasField("data_config_params")){
				JSONObject Data_Config_Params = jsonObject["data_config_params"];
				// Rebuilds the table from an array of {name, value} objects, keyed by name:
				// [{"name":"max_errors","value":5}] yields a field max_errors of 5. A non-array
				// value leaves the table empty.
				LocalGame.DataConfigParams =  new JSONObject(JSONObject.Type.ARRAY);
				if(Data_Config_Params.type == JSONObject.Type.ARRAY)
				{
					int count = Data_Config_Params.list.Count;
					for(int i = 0; i < count; i++)
					{
						JSONObject keyValue = Data_Config_Params.list[i];
						LocalGame.DataConfigParams.AddField(keyValue["name"].str,keyValue["value"]);
					}
				}
				Debug.Log("UpdateConfigParams() -> Type.ARRAY -> DataConfigParams "+LocalGame.DataConfigParams.Print(false) );
			}else{
				Debug.LogError("no Data_Config_Params , packet error!");
			}
			
			
			if(jsonObject.HasField("valid_keys")){
				JSONObject Valid_Keys = jsonObject["valid_keys"];
				
				// Built the same way as DataConfigParams; UpdateConfigParams reads the leader
				// values from it.
				LocalGame.ValidKeys =  new JSONObject(JSONObject.Type.ARRAY);
				if(Valid_Keys.type == JSONObject.Type.ARRAY)
				{
					int count = Valid_Keys.list.Count;
					for(int i = 0; i < count; i++)
					{
						JSONObject keyValue = Valid_Keys.list[i];
						LocalGame.ValidKeys.AddField(keyValue["name"].str,keyValue["value"]);
					}
				}
				Debug.Log("UpdateValidKeys(valid_keys) -> Type.ARRAY -> ValidKeys "+LocalGame.ValidKeys.Print(false) );
			}else{
				Debug.LogError("no valid_keys , packet error!");
			}
			
			// Runs after both tables are rebuilt, because it reads from both of them.
			UpdateConfigParams();
			
			// SERVER TIMESTAMP
			if (jsonObject.HasField("server_date") && !error) 
			{
				try {
					DateTime clientTime = System.DateTime.UtcNow;	
					DateTime serverTime = StringToData(jsonObject["server_date"].str);
					
					Debug.Log("Authenticate -> clientTime -> "+ clientTime.ToString(Communications.DATETIME_FORMAT));
					Debug.Log("Authenticate -> serverTime -> "+ serverTime.ToString(Communications.DATETIME_FORMAT));
					
					NetworkTask currentTask = m_NetworkQueue.Find(MatchesLastRequest);
					if(currentTask != null)
					{
						// half of the round trip is added to the server time
						double lag = (Time.time - currentTask.m_SendTime) * 0.5;
						// Example: sent at Time.time 10.0 and handled at 10.8 gives a lag of 0.4 s
						// added to the server time.
						serverTime = serverTime.AddSeconds(lag);
						Debug.Log("Authenticate -> corrected serverTime -> "+ serverTime.ToString(Communications.DATETIME_FORMAT)+" lag="+lag+"s");
					}
					
					// Example: server 12:00:05 and client 12:00:00 give an offset of +5 s, which
					// GetServerTime adds to UtcNow. A bad server_date makes StringToData return
					// the current time, so the offset stays near zero plus the lag.
					m_TimeOffSet = GetTimeDiff(serverTime, clientTime);
					
					Debug.Log("AuthenticateNEW serverTime -> " + m_TimeOffSet);
	
				} catch (Exception e) {
					Debug.LogWarning( "[TIMESTAMP PARSE ERROR]=" + jsonObject["server_date"] + "\n" + e.Message);
				}
			}
		}
		
		string logstr=base.name + " Network ReceiveTalsaviaToken -> server time ->"+GetServerTime().ToString();
		Debug.Log(logstr);
		
		Debug.Log(base.name + " NetworkReceiveTalsaviaToken -> m_AccessToken set="+!string.IsNullOrEmpty(m_AccessToken)+" m_RefreshToken set="+!string.IsNullOrEmpty(m_RefreshToken));
		Debug.Log(base.name + " NetworkReceiveTalsaviaToken -> timeout="+m_MaxRequestTimeout
		          +" maxRequests="+m_MaxConcurrentRequests
		          +" maxErrors="+m_maxErrorsCount
		          +" ResponseTime="+m_TimeBetweenFails
		          +" isDebugging="+m_LogsEnabled
		          +" MAX_PACKET_SIZE="+m_MaxPacketSize
		          );
		
		EventManager.Instance.AddEvent(PirateEventCreator.LoginEvent(JailBrakeDetectBinding.isDeviceCracked(),!error));
		
		// EnterOffline also raises OnNetworkQueueRetrieved through HandleTimer, so listeners hear
		// back on both branches.
		if (error) { 			
			EnterOffline();
			 
		}else{	
			if(m_AccessToken!=string.Empty)
			{	
				m_OfflineMode = false;			
				// Removing the saved token and saving a user ID makes the next Awake compute
				// m_Authenticated as true, since the token-without-ID case no longer applies.
				if(LocalDB.HasKey(LocalDB.ACCESS_TOKEN_KEY))
					LocalDB.DeleteKey(LocalDB.ACCESS_TOKEN_KEY);
					
				if(!LocalDB.HasKey(LocalDB.USER_ID_KEY))
					LocalDB.SaveString(LocalDB.USER_ID_KEY, "true");
			}
			if(OnNetworkQueueRetrieved!=null){
				OnNetworkQueueRetrieved();
			}
			
		}
	}
	
	/// <summary>
	/// Each setting changes only when its key is present, and the numeric ones are then clamped.
	/// For example, max_requests 50 becomes 30, and a missing max_errors keeps the current 8.
	/// </summary>
	private void UpdateConfigParams()
	{
		Func<string, bool> hasParam = key => LocalGame.DataConfigParams != null && LocalGame.DataConfigParams.HasField(key);
		// Every call below is guarded by hasParam, so the error log and the NULL object here are
		// only a fallback.
		Func<string, JSONObject> getParam = key =>
		{
			if(hasParam(key))
				return LocalGame.DataConfigParams.GetField(key);
			Debug.LogError("UpdateConfigParams -> missing data config param "+key);
			return new JSONObject(JSONObject.Type.NULL);
		};
		Func<string, bool> hasValidKey = key => LocalGame.ValidKeys != null && LocalGame.ValidKeys.HasField(key);
		Func<string, JSONObject> getValidKey = key =>
		{
			if(hasValidKey(key))
				return LocalGame.ValidKeys.GetField(key);
			Debug.LogError("UpdateConfigParams -> missing valid key "+key);
			return new JSONObject(JSONObject.Type.NULL);
		};
		
		if(hasParam("request_timeout"))
			m_MaxRequestTimeout = getParam("request_timeout").f;
		if(hasParam("max_requests"))
			m_MaxConcurrentRequests = (int)getParam("max_requests").n;
		if(hasParam("max_errors"))
			m_maxErrorsCount = (int)getParam("max_errors").n;
		if(hasParam("time_between_fails"))
			m_TimeBetweenFails = getParam("time_between_fails").f;
		if(hasParam("logs_enabled"))
			m_LogsEnabled = getParam("logs_enabled").b;
		if(hasParam("max_packet_size"))
			m_MaxPacketSize = (int)getParam("max_packet_size").n;
		if(hasParam("max_offline_time"))
			m_MaxOfflineTime = getParam("max_offline_time").f;
		if(hasParam("refresh_header_enabled"))
			m_UseRefreshHeader = getParam("refresh_header_enabled").b;
		
		// Clamping also applies to values kept from before, not only to values just read.
		m_MaxRequestTimeout = Mathf.Clamp(m_MaxRequestTimeout, 10f, 60f);
		m_MaxConcurrentRequests = Mathf.Clamp(m_MaxConcurrentRequests, 1, 30);
		m_maxErrorsCount = Mathf.Clamp(m_maxErrorsCount, 2, 32);
		m_TimeBetweenFails = Mathf.Clamp(m_TimeBetweenFails, 1f, 200f);
		m_MaxPacketSize = Mathf.Clamp(m_MaxPacketSize, 50, 256);
		m_MaxOfflineTime = Mathf.Clamp(m_MaxOfflineTime, 0f, 6000f);
		
		if(hasParam("sync_verification"))
		{
			bool verificationEnabled = getParam("sync_verification").b;
			Debug.Log((verificationEnabled ? string.Empty : "NOT ") + "sync verification enabled");
			SyncSettings.VerificationEnabled = verificationEnabled;
		}
		else
		{
			// Unlike the remote flags, sync verification is switched off when its key is missing.
			SyncSettings.VerificationEnabled = false;
		}
		
		if(hasParam("network_header"))
		{
			string networkHeader = getParam("network_header").str;
			if(!string.IsNullOrEmpty(networkHeader))
				m_NetworkHeader = networkHeader;
		}
		Debug.Log("UpdateConfigParams -> network header -> "+m_NetworkHeader);
		
		if(hasParam("remote_flag_1"))
			m_RemoteFlag1 = getParam("remote_flag_1").b;
		Debug.Log("UpdateConfigParams -> remote flag 1 -> "+(!m_RemoteFlag1 ? "disabled" : "enabled"));
		
		if(hasParam("remote_flag_2"))
			m_RemoteFlag2 = getParam("remote_flag_2").b;
		Debug.Log("UpdateConfigParams -> remote flag 2 -> "+(!m_RemoteFlag2 ? "disabled" : "enabled"));
		
		if(hasParam("remote_flag_3"))
			m_RemoteFlag3 = getParam("remote_flag_3").b;
		Debug.Log("UpdateConfigParams -> remote flag 3 -> "+(!m_RemoteFlag3 ? "disabled" : "enabled"));
		
		if(hasParam("app_store_url"))
		{
			string appStoreURL = getParam("app_store_url").str;
			if(!string.IsNullOrEmpty(appStoreURL))
				m_AppStoreURL = appStoreURL;
		}
		Debug.Log("UpdateConfigParams -> app store url -> "+m_AppStoreURL);
		
		if(hasParam("remote_flag_5"))
			m_RemoteFlag5 = getParam("remote_flag_5").b;
		Debug.Log("UpdateConfigParams -> remote flag 5 -> "+(!m_RemoteFlag5 ? "disabled" : "enabled"));
		
		if(hasParam("remote_flag_4"))
			m_RemoteFlag4 = getParam("remote_flag_4").b;
		Debug.Log("UpdateConfigParams -> remote flag 4 -> "+(!m_RemoteFlag4 ? "disabled" : "enabled"));
		
		if(hasParam("analytics_server"))
		{
			string analyticsServer = getParam("analytics_server").str;
			if(!string.IsNullOrEmpty(analyticsServer))
				NGAnalyticsSender.m_AnalyticsServer = analyticsServer;
		}
		if(hasParam("analytics_wait_time"))
		{
			float waitTime = getParam("analytics_wait_time").n;
			NGAnalyticsSender.m_WaitTime = waitTime;
		}
		if(hasParam("analytics_max_send"))
		{
			int maxSendAmount = (int)getParam("analytics_max_send").n;
			NGAnalyticsSender.maxSendAmount = maxSendAmount;
		}
		
		if(hasParam("remote_flag_7"))
			m_RemoteFlag7 = getParam("remote_flag_7").b;
		Debug.Log("UpdateConfigParams -> remote flag 7 -> "+(!m_RemoteFlag7 ? "disabled" : "enabled"));
		
		if(hasParam("remote_flag_6"))
			m_RemoteFlag6 = getParam("remote_flag_6").b;
		Debug.Log("UpdateConfigParams -> remote flag 6 -> "+(!m_RemoteFlag6 ? "disabled" : "enabled"));
		
		if(hasParam("remote_flag_8"))
			m_RemoteFlag8 = getParam("remote_flag_8").b;
		Debug.Log("UpdateConfigParams -> remote flag 8 -> "+(!m_RemoteFlag8 ? "disabled" : "enabled"));
		
		if(hasParam("daily_mission_update_delay"))
		{
			int updateDelay = (int)getParam("daily_mission_update_delay").n;
			DailyMissionManager.Instance.SetUpdateDelay(updateDelay);
		}
		
		// Each leader value falls back to 0 when missing, and all four are always passed on
		// together.
		int leaderValue1 = 0;
		if(hasValidKey("leader_value_1"))
			leaderValue1 = (int)getValidKey("leader_value_1").n;
		int leaderValue2 = 0;
		if(hasValidKey("leader_value_2"))
			leaderValue2 = (int)getValidKey("leader_value_2").n;
		int leaderValue3 = 0;
		if(hasValidKey("leader_value_3"))
			leaderValue3 = (int)getValidKey("leader_value_3").n;
		int leaderValue4 = 0;
		if(hasValidKey("leader_value_4"))
			leaderValue4 = (int)getValidKey("leader_value_4").n;
		
		LeaderManager.Instance.SetConfigValues(leaderValue1, leaderValue2, leaderValue3, leaderValue4);
	}
#endregion HandleErrors
	
	internal void TrackWWW(WWW www)
	{
		// Null is ignored, so callers may pass a WWW that failed to construct.
		if(www == null)
			return;
		
		m_PendingWWW.Add(www);
		Debug.Log(base.name + " -> tracking WWW requests: " + m_PendingWWW.Count);
	}
	
	private void DisposeFinishedRequests()
	{
		for(int i = 0; i < m_PendingWWW.Count; i++)
		{
			if(m_PendingWWW[i] != null && m_PendingWWW[i].isDone)
			{
				Debug.Log(base.name + " -> disposed request " + m_PendingWWW[i].url + " -> " + m_PendingWWW[i].error);
				m_PendingWWW[i].Dispose();
				m_PendingWWW.RemoveAt(i);
				// Stepping back after RemoveAt keeps the element that moved into slot i from being
				// skipped.
				i--;
			}
		}
	}
	
	/// <summary>
	/// Offline, the command runs locally; a queue-first command advances the counter and becomes
	/// the last request. For example, with the counter at 7 it becomes 8, m_LastRequestID becomes
	/// 8, and 7 is returned. Online, the result of argument.Send is returned.
	/// </summary>
	internal int Send_Request(NGCommand argument)
	{
		if(m_OfflineMode)
		{
			argument.Preexecute();
			if(argument.IsQueueFirst())
			{
				LastRequestIDSent++;
				m_LastRequestID = LastRequestIDSent;
			}
			return LastRequestIDSent - 1;
		}
		
		return argument.Send();
	}
	
	internal int SendPriorityRequest(NGCommand argument)
	{
		// Marked queue-first before either branch, so the offline branch always advances the
		// counter.
		argument.SetQueueFirst(true);
		if(m_OfflineMode)
		{
			argument.Preexecute();
			if(argument.IsQueueFirst())
			{
				LastRequestIDSent++;
				m_LastRequestID = LastRequestIDSent;
			}
			return LastRequestIDSent - 1;
		}
		
		return argument.Send();
	}
	
	/// <summary>
	/// After sending, the task last in the queue is executed at once, without waiting for the queue
	/// coroutine.
	/// </summary>
	internal int Send_Request2(NGCommand argument)
	{
		int localId = SendPriorityRequest(argument);
		if(m_NetworkQueue.Count > 0)
			m_NetworkQueue[m_NetworkQueue.Count-1].Execute();
		return localId;
	}
	
	/// <summary>
	/// The task takes the shared m_Headers and the current log setting; the returned taskID can be
	/// passed to CancelOfflineRequest.
	/// </summary>
	internal int Send_Request(string path, Hashtable queryString, Action<string> callBack, bool queueFirst, bool get)
	{
		NetworkTask task = new NetworkTask(path, queryString, m_Headers, callBack, queueFirst, get);
		task.m_LogEnabled = m_LogsEnabled;
		m_NetworkQueue.Add(task);
		RefreshNetworkIndicator();
		return task.taskID;
	}
	
	private int Send_Request(string path, Hashtable queryString, Action<string> callBack, bool queueFirst)
	{
		NetworkTask task = new NetworkTask(path, queryString, m_Headers, callBack, queueFirst, false);
		task.m_LogEnabled = true;
		m_NetworkQueue.Add(task);
		RefreshNetworkIndicator();
		return task.taskID;
	}
	
	private int Send_Request2(string path, Hashtable queryString, Action<string> callBack, bool queueFirst)
	{
		int result = Send_Request(path, queryString, callBack, queueFirst);
		// Starts the task just added right away instead of waiting for UpdateNetworkQueue.
		m_NetworkQueue[m_NetworkQueue.Count-1].Execute();
		return result;
	}
	
	internal void CancelOfflineRequest(int requestId){
		// IDs below 0 or above the counter are ignored. A cancelled task still passes through the
		// queue, but its callback is skipped.
		if(requestId < 0 || requestId > LastRequestIDSent)
			return;
		
		NetworkTask task = m_NetworkQueue.Find(X=>X.taskID == requestId);
		if(task != null)
		{
			task.Cancel();
		}
	}
	
	private IEnumerator UpdateNetworkQueue()
	{
		Debug.Log(base.name + " -> starting to process Network Queues!");
		RefreshNetworkIndicator();
		
		while(true){
			if(m_NetworkQueue.Count==0){
				yield return null;
				continue;
			}
			
			// isOpOnHold stops new tasks from starting, pendingRequests counts tasks still
			// running, and the count is used at the end to tell whether this pass removed a task.
			bool isOpOnHold = false;
			int pendingRequests = 0;
			int outstandingConnections = m_NetworkQueue.Count;

			for(int idx = 0; idx < m_NetworkQueue.Count; idx++)
			{
				NetworkTask task = m_NetworkQueue[idx];
			
				if(task == null)
					continue;
				
				if(task.m_WWW == null)
				{
					// Example: with a limit of 2 and three unstarted tasks, the first two start
					// and the third waits. After a queue-first task, or any task while offline, no
					// further task starts this pass.
					if(!isOpOnHold && pendingRequests < m_MaxConcurrentRequests)
						task.Execute();
					else
						continue;
				}
				
				if(task.IsQueueFirst() || !IsOnline())
					isOpOnHold = true;
				
				// Only finished tasks get past this point, and each pass handles at most one of
				// them before breaking.
				if(!task.IsFinished())
				{
					pendingRequests++;
					continue;
				}
				
				if(task.HasFailed() && !task.IsCancelled())
				{
					Debug.LogWarning("UpdateNetworkQueue -> request #" + task.taskID + " -> " + task.GetPath() + " failed, errors=" + networkErrorCount);
					
					if(task.m_WWW != null && task.m_WWW.isDone && task.m_WWW.responseHeaders != null)
					{
						foreach(KeyValuePair<string, string> header in task.m_WWW.responseHeaders)
						{
							Debug.Log("UpdateNetworkQueue -> header " + header.Key + " : " + header.Value);
						}
						Debug.Log("UpdateNetworkQueue -> status -> " + (!task.m_WWW.responseHeaders.ContainsKey("STATUS") ? "none" : task.m_WWW.responseHeaders["STATUS"]));
					}
					
					bool dialogShown = false;
					string taskType = GetValidationTaskType(task);
					if(!string.IsNullOrEmpty(taskType))
					{
						Debug.LogWarning("UpdateNetworkQueue -> validation -> " + taskType);
						bool showDialog = true;
						// Offline, only the version-update and expired-token dialogs are shown;
						// other failures stay silent.
						if(m_OfflineMode && taskType != "VersionUpdate" && taskType != "ExpiredClient")
							showDialog = false;
						
						if(showDialog)
						{
							dialogShown = true;
							string linkText = task.GetErrorText();
							if(taskType == "Maintenance" && task.m_WWW.responseHeaders.ContainsKey("MAINTENANCE-LINK"))
								linkText = task.m_WWW.responseHeaders["MAINTENANCE-LINK"];
							ShowKickOutDialog(taskType, linkText);
						}
					}
					
					bool removed = false;
					// A failed login for a user who is not authenticated is dropped rather than
					// retried. The "error" callback lets ReceiveTalsaviaToken switch to offline
					// mode.
					if(task.GetPath() == "login" && !m_Authenticated)
					{
						Debug.LogWarning("UpdateNetworkQueue -> login failed for a not authenticated user");
						m_LastRequestID = task.taskID;
						if(task.GetCallback() != null)
							task.GetCallback()("error");
						m_NetworkQueue.Remove(task);
						removed = true;
					}
					else if(m_OfflineMode)
					{
						Debug.LogWarning("UpdateNetworkQueue -> request failed in offline mode");
						m_LastRequestID = task.taskID;
						if(task.GetCallback() != null)
							task.GetCallback()("error");
						m_NetworkQueue.Remove(task);
						removed = true;
					}
					else
					{
						if(IsOnline())
							GoOffline();
						Debug.Log(base.name + " -> removed=" + removed + " dialog=" + dialogShown + " errors=" + networkErrorCount);
					}
					
					if(task.m_WWW != null)
					{
						if(task.m_WWW.isDone)
							task.m_WWW.Dispose();
						else
							task.Abort();
					}
					task.m_WWW = null;
					task.m_Aborted = false;
					
					// A removed task only ends this pass; the outer loop keeps going.
					if(removed)
						break;
					
					// After a dialog the coroutine ends for good. m_UpdateRunning stays true, so
					// OnNetworkStarted_Event does not start another.
					if(dialogShown)
						yield break;
					
					Debug.Log(base.name + " -> waiting before retrying the queue");
					// The wait is networkErrorCount seconds, so with 0 errors the retry starts on
					// the next frame. A fresh coroutine then takes over and this one ends.
					yield return new WaitForSeconds((float)networkErrorCount);
					
					Debug.Log(base.name + " -> restarting the queue");
					StartCoroutine(UpdateNetworkQueue());
					Debug.Log(base.name + " -> queue restarted");
					yield break;
				}
				
				if(!IsOnline())
					GoOnline();
				
				if(task.m_WWW != null && task.m_WWW.isDone)
				{
					string body = task.m_WWW.text.Length <= 160 ? task.m_WWW.text : task.m_WWW.text.Substring(0, 160) + "...";
					Debug.Log("Response " + (!task.IsCancelled() ? string.Empty : "CANCELLED ") + (!task.IsQueueFirst() ? string.Empty : "FIRST ")
					          + "#" + task.taskID + " -> " + body
					          + " total=" + (Time.time - task.m_CreateTime).ToString("0.00")
					          + "s rtt=" + (Time.time - task.m_SendTime).ToString("0.00") + "s");
					Debug.Log("Response status -> " + (!task.m_WWW.responseHeaders.ContainsKey("STATUS") ? "none" : task.m_WWW.responseHeaders["STATUS"]));
				}
				else
				{
					Debug.Log("Response " + (!task.IsCancelled() ? string.Empty : "CANCELLED ") + (!task.IsQueueFirst() ? string.Empty : "FIRST ")
					          + "#" + task.taskID + ": " + (!task.m_Aborted ? "not done" : "aborted"));
				}
				
				// The lag correction in ReceiveTalsaviaToken reads m_LastRequestID, and the task
				// must still be in the queue at that point. That is why the callback runs before
				// Remove.
				m_LastRequestID = task.taskID;
				
				if(!task.IsCancelled())
				{
					if(!string.IsNullOrEmpty(task.m_WWW.error))
						Debug.LogError("Request error -> " + task.m_WWW.error);
					
					// Session and refresh headers are updated before the callback, so requests
					// queued inside the callback already carry the new tokens. The session value
					// is stored with any "Basic " prefix removed.
					if(task.m_WWW.responseHeaders != null && task.m_WWW.responseHeaders.ContainsKey("X-PIUMTOKEN"))
					{
						m_Headers["X-TalsaviaToken"] = task.m_WWW.responseHeaders["X-PIUMTOKEN"].Replace("Basic ", string.Empty);
						Debug.Log("Session token updated");
					}
					
					if(m_UseRefreshHeader && task.m_WWW.responseHeaders != null && task.m_WWW.responseHeaders.ContainsKey("X-PIUMREFRESH"))
					{
						m_Headers["X-TalsaviaRefresh"] = task.m_WWW.responseHeaders["X-PIUMREFRESH"];
						Debug.Log("Refresh token updated");
					}
					
					if(task.GetCallback() != null)
						task.GetCallback()(task.m_WWW.text);
				}
				
				if(task.m_WWW != null)
				{
					if(task.m_WWW.isDone)
						task.m_WWW.Dispose();
					else
						task.Abort();
				}
				
				m_NetworkQueue.Remove(task);
				RefreshNetworkIndicator();
				break;
			}
			
			// When a task was removed, the loop runs again at once, so several finished tasks can
			// be handled in one frame; otherwise it waits a frame.
			if(outstandingConnections == m_NetworkQueue.Count){
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Picks a dialog type from a failed task, preferring the STATUS header over the error text
	/// when one exists; the first matching test wins. For example, STATUS "503 maintenance" gives
	/// "Maintenance". Any other text gives "ProcessingFailed" only after networkErrorCount reaches
	/// m_maxErrorsCount, and otherwise empty, which means no dialog.
	/// </summary>
	private string GetValidationTaskType(NetworkTask currentTask){
		string currentTaskType = string.Empty;
		string errorText = currentTask.GetErrorText();
		
		if(!string.IsNullOrEmpty(errorText))
		{
			if(currentTask != null && !currentTask.m_Aborted && currentTask.m_WWW != null
			   && currentTask.m_WWW.responseHeaders != null && currentTask.m_WWW.responseHeaders.ContainsKey("STATUS"))
			{
				errorText = currentTask.m_WWW.responseHeaders["STATUS"];
			}

			if(errorText.Contains("client_outdated"))
			{
				// An APP-STORE-URL header replaces the stored store URL, and its absence clears
				// it, so the update dialog never shows an old link.
				if(currentTask.m_WWW.responseHeaders.ContainsKey("APP-STORE-URL"))
					m_AppStoreURL = currentTask.m_WWW.responseHeaders["APP-STORE-URL"];
				else
					m_AppStoreURL = string.Empty;
				currentTaskType = "VersionUpdate";
			}
			else if(errorText.Contains(Communications.TOKEN_EXPIRED))
			{
				currentTaskType = "ExpiredClient";
			}
			else if(errorText.Contains(Communications.TOKEN_INVALUD))
			{
				currentTaskType = "InvalidToken";				
			}
			else if (errorText.Contains("maintenance")) 
			{
				currentTaskType = "Maintenance";
			}
			else if (errorText.Contains("TimedOutException") || errorText.Contains("WWWRequestFailed")) 
			{
				// Timeouts and failed requests are split by what the response's token header
				// contains.
				if(currentTask.m_WWW.responseHeaders != null && currentTask.m_WWW.responseHeaders.ContainsKey("X-PIUMTOKEN") 
				   && currentTask.m_WWW.responseHeaders["X-PIUMTOKEN"].Contains("chunked"))
				{
					currentTaskType = "ServiceUnavailable";
				}
				else if(currentTask.m_WWW.responseHeaders != null && currentTask.m_WWW.responseHeaders.ContainsKey("X-PIUMTOKEN") 
				   && currentTask.m_WWW.responseHeaders["X-PIUMTOKEN"].Contains("EmptyResponse"))
				{
					currentTaskType = "TimedOutException";
				}
				else
				{
					currentTaskType = "ProcessingFailed";
				}
			}
			else if (networkErrorCount>=m_maxErrorsCount)
			{				
				currentTaskType = "ProcessingFailed";
			}
		}

		return currentTaskType;
	}
	
	internal void ShowErrorMessageDialog(string argument)
	{
		string errorID = "ERROR_MESSAGE_TITLE_";
		if(!string.IsNullOrEmpty(argument))
		{
			// The argument is appended after a space: "X" gives the key "ERROR_MESSAGE_TITLE_ X".
			errorID = errorID + " " + argument;
		}
		GUIManager.Instance.ShowImportantMessage(ref errorID);

	}
	
	internal GameObject ShowKickOutDialog(string argument, string linkText)
	{
		
		// Removing the session header means any request made after the kick-out is sent without
		// it.
		m_Headers.Remove( "X-TalsaviaToken" );
		
		UnityEngine.Object buttonDialog = Resources.Load("prf_Restart_Dialog");
		
		if (buttonDialog == null)
		{
			Debug.Log("buttonDialog is NULL!");
			return null;
		}
		
		GameObject kickOutDialog = (UnityEngine.GameObject)GameObject.Instantiate(buttonDialog);
		
		if (kickOutDialog != null && GUIManager.Instance != null && GUIManager.Instance.UIRoot != null)
		{		
			UIPanel currentPanel = GUIManager.Instance.GetCurrentActivePanel();
			
			if(currentPanel != null){
				// The dialog is placed beside the active panel, or under the first child of the UI
				// root when no panel is active.
				kickOutDialog.transform.parent = currentPanel.transform.parent;
			}else{
				kickOutDialog.transform.parent = GUIManager.Instance.UIRoot.transform.GetChild(0);
			}
			kickOutDialog.transform.localPosition = Vector3.zero;
			kickOutDialog.transform.localScale = Vector3.one;
			
			RestartDialog dialog = kickOutDialog.GetComponent<RestartDialog>();
			
			if (dialog != null)
			{
				if (dialog.m_Title != null)
				{
					// Texts come from the "Network" group, with keys built as argument plus
					// "title", "message" or "label"; the word "description" in the message is
					// replaced by linkText.
					dialog.m_Title.text = Language.Get( argument+"title", "Network");	
				}
				if (dialog.m_Message != null)
				{
					string description = Language.Get( argument+"message", "Network" );
					if(!string.IsNullOrEmpty(description))
					{
						dialog.m_Message.text = description.Replace("description", linkText);
					}
				}
				if (dialog.m_ButtonLabel != null)
				{
					dialog.m_ButtonLabel.text = Language.Get( argument+"label", "Network" );
				}
				
				if(argument == "VersionUpdate"){				
					dialog.SetAppStore(m_AppStoreURL);
				}
				
			}
			
		}else{
			// Without a UI root the game restarts instead; the object made above is still
			// returned, and null is returned only when the prefab is missing.
			GameManager.Instance.Restart();
		}
		
		return kickOutDialog;
		
	}
	
	internal void ShowCorrectAccountDialog(int personaId, string socialId)
	{
		UnityEngine.Object buttonDialog = Resources.Load(ConstantGUI.BASE_PATH_PREFABS + ConstantGUI.PRF_SELECT_ACCOUNT_DIALOG);
		
		if (buttonDialog == null)
		{
			Debug.Log(ConstantGUI.PRF_SELECT_ACCOUNT_DIALOG + " is NULL!");
			return;
		}
		
		GameObject Dialog = (UnityEngine.GameObject)GameObject.Instantiate(buttonDialog);
		
		if (Dialog != null && GUIManager.Instance != null && GUIManager.Instance.UIRoot != null)
		{		
			Dialog.transform.parent = GUIManager.Instance.UIRoot.transform;
			Dialog.transform.localPosition = Vector3.zero;
			Dialog.transform.localScale = Vector3.one;
			
			SelectAccountDialog dialog = Dialog.GetComponent<SelectAccountDialog>();
			
			if (dialog != null)
			{
				dialog.SocialId = socialId;
				if (dialog.m_Message != null)
				{
					string description = Language.Get( ConstantLanguage.CONFIRM_SWAP_ACCOUNT_DESCRIPTION, "Network");
					
					if(!string.IsNullOrEmpty(description))
					{
						// The word "description" in the message is replaced by the persona ID.
						dialog.m_Message.text = description.Replace("description", personaId.ToString());
					}
					
					dialog.m_Title.text =  Language.Get( ConstantLanguage.CONFIRM_SWAP_ACCOUNT_TITTLE, "Network");
					dialog.m_AcceptLabel.text=Language.Get(ConstantGUI.LABEL_ACCEPT, "Network");
					dialog.m_DeclineLabel.text=Language.Get(ConstantGUI.LABEL_CANCEL, "Network");
				}
			}
		}
	}

	internal void HandleExternalViewer()
	{
		
		if(!string.IsNullOrEmpty(m_AppStoreURL))
			Application.OpenURL(m_AppStoreURL);
	}
	
	private void RefreshNetworkIndicator(){
		
	}
	
#region Formatting

	internal static TimeSpan GetTimeOffSet(){
		return m_TimeOffSet;		
	}
	
	
	internal static DateTime GetServerTime(){
		
		// With an offset of +5 s this returns UtcNow plus 5 s.
		return  System.DateTime.UtcNow.Add(m_TimeOffSet);
	}
	
	internal TimeSpan GetTimeDiff(DateTime time1, DateTime time2){
		TimeSpan apt = time1 - time2;	
		return apt;
	}
	
	internal bool IsTime1GTTime2(DateTime dt1, DateTime time2){
		// Strictly greater: equal times return false.
		return (( dt1 - time2 ).Ticks > 0);		
	}
	
	internal static DateTime StringToData(string datetime)
	{
		
		//2013-08-09T13:15:07.410Z
		DateTime result = GetServerTime();
		try {
			result = DateTime.ParseExact(datetime, Communications.DATETIME_FORMAT, 
			                             System.Globalization.CultureInfo.InvariantCulture, 
			                             (System.Globalization.DateTimeStyles.AssumeUniversal | 
			                              System.Globalization.DateTimeStyles.AdjustToUniversal));
		} catch (Exception e) {
			Debug.LogError("StringToData-> ParseExact ->"+datetime+" message -> "+e.Message);
		}
			
        return result;
    }
	
	internal void UpdateAllUsers(){
		
		// Needs a player ID and an online connection; otherwise it only shows a message.
		if(GameManager.Instance.GetPlayerId() == string.Empty || !IsOnline())
		{
			string message = ConstantLanguage.MUST_BE_LOGGED_ON_ARGUMENT;
			GUIManager.Instance.ShowImportantMessage(ref message);
			return;
		}

		GameManager.Instance.DeletePersistance();
		
		LocalDB.DeleteAll();
		
		// Local data is wiped before the request is queued, and the restart waits for its
		// callback.
		Send_Request(ConstantServer.SERVER_ACCOUNT_PERSISTANCE_PREFIX + GameManager.Instance.GetPlayerId(), null, new Action<string>(OnUserAccountCorreclyUpdated), false, false);
		m_AccountUpdateDone = false; 
	} 
	
	
	void OnUserAccountCorreclyUpdated(string result)
	{
		// Wipes LocalDB again, then resets the tutorials and restarts the game before marking the
		// update done.
		LocalDB.DeleteAll();
		
		Debug.Log(base.name +" OnUserAccountCorreclyUpdated -> jsonPlayerAccount="+result);
		
		if(TutorialsManager.Instance)
		{
			TutorialsManager.Instance.Reset();
		}
		
		if(GameManager.Instance)
		{
			GameManager.Instance.Restart();
		}

		m_AccountUpdateDone = true;
	}

	/// <summary>
	/// Started tasks are aborted and every task is dropped, so none of their callbacks run.
	/// </summary>
	internal void ClearNetworkQueue()
	{
		foreach(NetworkTask task in m_NetworkQueue)
		{
			if(task.m_WWW != null){
				task.Abort();
			}
			Debug.Log(name + " -> Request #"+task.taskID+" INVALID");
		}

		m_NetworkQueue.Clear();
	}

	internal string CensurCensorText(ref string message)   
	{
		// The Censor is built from the word list on first use and reused afterwards.
		if (m_Censur == null) 
			m_Censur = new Censor( HardCodedJson.censoredWords );
			
		if (m_Censur == null)
			return message; 
		
		return m_Censur.CensorText( ref message );
	}
	
	internal bool Censur_HasBadWords(ref string name) 
	{
		if (m_Censur == null) 
			m_Censur = new Censor( HardCodedJson.censoredWords );
		
		if (m_Censur == null)
			return false; 
		
		return m_Censur.HasBadWords(ref name);
	}
	
	internal bool IsCensoredOrNotName(string str)
	{
		// Returns the bad-word result for the cleaned, shortened name, so true means censored
		// words were found.
		string tempName = PrepareUserName(str);
		bool ok = Censur_HasBadWords(ref tempName);
		return ok;
	}
	
	static internal bool IsValidGUID( string str ) 
	{
		if( str == null)
			return false;
		
		// Only the length is checked: any 24-character string passes.
		return str.Length == 24;
	}
	
	internal static string EscapeURL( string url) 
	{
		return WWW.EscapeURL(url);
	}
	
	static internal string UnEscapeURL( string keyArgument) 
	{
		return WWW.UnEscapeURL(keyArgument);
	}
	
	static internal string ModifyString( string inputString )
	{
		// Strips every non-alphanumeric character before the split.
		inputString = RemoveSpecialCharacters(inputString, string.Empty );
		return string.Join(string.Empty, inputString.Split(unEscapedValueChars));
	}
	
	static internal string PrepareUserName( string str ) 
	{
		str.Trim();
		
		str = ModifyString(str);

		// Keeps at most 14 cleaned characters: "John Smith!!" becomes "JohnSmith".
		return str.Substring(0, Math.Min(str.Length,14)).Trim();
	}
	
	static internal string PrepareUserName_UNTRIMMED( string str ) 
	{
		str.Trim();
		
		str = ModifyString(str);
		
		// Same cleaning as PrepareUserName, but keeps up to 24 characters.
		return str.Substring(0, Math.Min(str.Length,24)).Trim();
	}
	
	static internal string Base64Encode(string value)
	{
		if(string.IsNullOrEmpty(value))
			return value;
		
		string original = value;
		
		try{
			// ASCII bytes are compressed with CLZF2 and then Base64-encoded; on an exception the
			// input is returned unchanged.
			value = Convert.ToBase64String(CLZF2.Compress(System.Text.Encoding.ASCII.GetBytes(value)));
			
		}catch(Exception e){
			Debug.Log("Base64Encode message ->"+e.ToString()+" Original="+value);
		}
		
		
		Debug.Log("Base64Encode ->" +original+" result->"+value);
		
		return value;
	}
	
	static internal string Base64Decode (string value)
	{
		
		if(string.IsNullOrEmpty(value))
			return value;
		
		// Input that is not Base64 is returned as is, so plain text passes straight through.
		if(!value.IsBase64String())
		{
			Debug.Log("Base64Decode ->NOT! base64 string! ->"+value);
			return value;
		}
		
		
		string original = value;
		
		Debug.LogWarning("Base64Decode COMPRESSED->"+original);
		
		try{
			
			byte[] decode = Convert.FromBase64String(value);
			// Reverses Base64Encode; on an exception the input comes back unchanged.
			byte[] uc = CLZF2.Decompress(decode);
			value = System.Text.Encoding.ASCII.GetString(uc);
			
		}catch(Exception e){
			Debug.Log("Base64Decode message ->"+e.ToString()+" to be UNPACKED string ->"+value);
		}
		
		Debug.Log("Base64Decode ->" +original+" result->"+value);
		
		
		return value;
		
	}
	
	#endregion Formatting
	
	internal string GetDeviceType()
	{
		string deviceString = UnityEngine.SystemInfo.deviceName.Trim();
		
		string device = deviceString;
		
		// Keeps the text before the first "'s ". For a name in the "(SGH-…)" form, only that
		// parenthesised group, parentheses included, is kept.
		if (deviceString.Contains("'s "))
		{
			int firstIndex = deviceString.IndexOf("'s ");
			device = deviceString.Replace(deviceString.Substring(firstIndex), string.Empty);
		}
		else if (deviceString.Contains("(SGH-"))
		{
			Match match = System.Text.RegularExpressions.Regex.Match(deviceString, @"(\(SGH-\w+\))");
			
			if (match.Groups.Count > 1)
				device = match.Groups[1].Value;
		}
		
		return device.Trim();
	}
	
	#region ReloadClient

	void Update()
	{		
		// Runs every frame so finished tracked requests are released promptly.
		DisposeFinishedRequests();
		
		if(TouchManager.Instance)
		{
			if(TouchManager.Instance.IsPressed)
			{
				m_CurrentOfflineTime = 0;
			}else
			{
				m_CurrentOfflineTime += Time.deltaTime;
				
				// After more than 180 s without a touch, the KeepAlive dialog is shown once, and
				// the queue is cleared on every frame until the screen is touched again.
				if((m_CurrentOfflineTime > 180.0f))
				{			
					if(m_KickOutDialog == null)
					{
						m_KickOutDialog = ShowKickOutDialog("KeepAlive", string.Empty);
						
						// Gives screen sleep back to the system setting.
						Screen.sleepTimeout = SleepTimeout.SystemSetting;
							
					}
					ClearNetworkQueue();
				}
			}
		}
	}

	#endregion ReloadClient	

	internal string GetClientVersion()
	{
		// Returns the bundle version, not the assembly version held in m_ClientVersion.
		return CurrentBundleVersion.version;
		
	}
	
	private bool MatchesLastRequest (NetworkTask args)
	{
		// Predicate for List.Find that matches the task whose ID equals m_LastRequestID.
		return args.taskID == m_LastRequestID;
	}
	
	internal sealed partial class NetworkTask
	{
		internal bool m_LogEnabled;
		/// <summary>
		/// Unique per task and taken from LastRequestIDSent; it is returned to callers and matched
		/// by CancelOfflineRequest.
		/// </summary>
		internal int taskID;
		internal float m_CreateTime;
		/// <summary>
		/// Zero from the constructor; the lag correction and the log subtract it from Time.time.
		/// </summary>
		internal float m_SendTime;
		internal WWW m_WWW;
		/// <summary>
		/// UpdateNetworkQueue clears it after a failure; GetValidationTaskType ignores the STATUS
		/// header while it is set.
		/// </summary>
		internal bool m_Aborted;
		internal bool m_Handled;
		internal bool m_Get;
		private string m_Path;
		private Hashtable m_Params;
		private Dictionary<string, string> m_Headers;
		private Action<string> m_Callback;
		private bool m_QueueFirst;
		
		internal NetworkTask(string path, Hashtable queryString = null, Dictionary<string, string> headers = null, Action<string> callBack = null, bool queueFirst = false, bool get = false)
		{
			m_LogEnabled = true;
			SetPath(path);
			SetParams(queryString);
			SetHeaders(headers);
			SetCallback(callBack);
			SetQueueFirst(queueFirst);
			m_Get = get;
			// Post-increment: with the counter at 5 this task gets ID 5 and the counter becomes 6.
			taskID = NetworkManager.LastRequestIDSent++;
			m_CreateTime = Time.time;
			m_SendTime = 0f;
			m_WWW = null;
			m_Aborted = false;
			m_Handled = false;
		}
	}
}
