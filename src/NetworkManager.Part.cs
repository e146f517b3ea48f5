using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public partial class NetworkManager
{
	// Fixed values shared with the server and its replies.
	internal const string FAILED_RESULT = "error";
	internal const string SIGNATURE_FIELD = "signature";
	internal const string EVENT_SUBPROTOCOL_FIELD = "shield_hours";
	internal const string EVENT_SUBPROTOCOL_SHIELD_ON_REQUEST = "shield_on_request";
	internal const string ROUT_SYS_START_ATTACK = "sys/start-attack/";
	internal const string ROUT_LOGGET = "log/get/";
	internal const string ROUT_GETREPLAY = "replay/get/";
	internal const string NETWORK_API_PLAYER_READ_MAIL = "player/read-mail/";
	internal const string fhq = "secure/";
	internal const string ROUT_BILLING_REPORT = "billing/report";
	internal static readonly string[] KEYS = new string[] { "points" };
	internal const int KEY_POINT = 0;
	internal const string KEY_PLAYER_ID = "playerId";

	// Platform and build.
	internal static readonly bool IS_ANDROID = Application.platform == RuntimePlatform.Android;
	internal static readonly bool IS_IOS = Application.platform == RuntimePlatform.IPhonePlayer;
	internal static readonly bool IS_DEVELOPMENT_BUILD = Debug.isDebugBuild;
	internal static bool IS_STAGING = false;

	// Store test modes: either one makes the Samsung store answer paid; only a test may set them.
	internal static bool fhn = false;
	internal static bool fho = false;

	// Sign-in state: nobody is signed in until a sign-in succeeds.
	internal static bool kUsingFB = false;
	internal static bool kUsingGC = false;
	internal static bool isFacebookConnecting = false;

	// Features the game can switch on or off; all on unless set otherwise.
	internal static bool AoOEnabled = false;
	internal static bool IsBrawlEnabled = true;
	internal static bool IsLeagueEnabled = true;
	internal static bool IsChatEnabled = true;
	internal static bool IsGameServerEnabled = false;
	internal static bool isPerformanceBoost = false;
	internal static bool IsOnSupport = false;
	internal static bool tutorialMode = false;
	internal static bool LighthouseIsRepaired = false;
	internal static bool IsGiftPickedUp = false;

	// Set while the connection is stopped (chat off, raids refused) until the client reconnects.
	internal static bool Shutdown = false;
	internal static bool IsConnectionPaused = false;

	/// <summary>
	/// Seconds between two chat polls.
	/// </summary>
	internal static float chatUpdateRate = 10.0f;

	/// <summary>
	/// Seconds since start-up, in real time.
	/// </summary>
	internal static float realtimeSeconds
	{
		get { return Time.realtimeSinceStartup; }
	}

	/// <summary>
	/// Steps of the profile set-up during which the game does not sync.
	/// </summary>
	internal enum SyncLocks
	{
		NONE,
		PROFILE_SETUP
	}

	/// <summary>
	/// Invoked by name half a second after Awake and after entering offline mode: with the device
	/// reachable it brings the manager online, which starts the queue loop (the login waits first
	/// in the queue); while offline it only makes sure the loop runs, so the keep-alive goes out.
	/// An unreachable device tries again after m_TimeBetweenFails seconds.
	/// </summary>
	void GetUTCTime()
	{
		if(!IsInternetReachable())
		{
			Invoke("GetUTCTime", m_TimeBetweenFails);
			return;
		}
		m_NetworkStarted = true;
		if(!m_OfflineMode && !IsOnline())
			GoOnline();
		if(!m_UpdateRunning)
			OnNetworkStarted_Event();
		Debug.Log(name + " -> GetUTCTime -> server time -> " + GetServerTime().ToString(Communications.DATETIME_FORMAT));
	}

	/// <summary>
	/// Posts one entry of the skull billing report (item and amount) to the server; returns the
	/// request id.
	/// </summary>
	internal int SendBillingReport(BillingReportItem report)
	{
		Hashtable form = new Hashtable();
		form.Add("item", report.item);
		form.Add("amount", report.amount.ToString(System.Globalization.CultureInfo.InvariantCulture));
		return Send_Request(ROUT_BILLING_REPORT, form, null, false, false);
	}

	/// <summary>
	/// The id this device logs in with.
	/// </summary>
	internal string GetDeviceId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// The owner part of the device name ("Name" of "Name's phone"), or the whole name.
	/// </summary>
	internal string GetCaptainDisplayName()
	{
		string deviceName = SystemInfo.deviceName.Trim();
		int index = deviceName.IndexOf("'s ");
		return (index > 0 ? deviceName.Substring(0, index) : deviceName).Trim();
	}

	/// <summary>
	/// Whether this account is the master of its linked accounts: the authenticated one.
	/// </summary>
	internal bool IsAoOMaster()
	{
		return m_Authenticated;
	}

	/// <summary>
	/// Whether the store's items can come from the game server: only while it is reached.
	/// </summary>
	internal bool GetSkuFromGameServer()
	{
		return IsOnline();
	}

	/// <summary>
	/// Skulls asked in place of an amount of gold or rum, or of minutes of time: the app config's
	/// price, or, without one (a negative answer), the game's own cost curves.
	/// </summary>
	internal int AmountToSkulls(double amount, QuabefenAppParameters.ResourceToSkullsType type)
	{
		int skulls = QuabefenAppParameters.AmountToSkulls(amount, type, false);
		if(skulls >= 0)
			return skulls;
		float num = (float)amount;
		if(type == QuabefenAppParameters.ResourceToSkullsType.TIME)
		{
			float seconds = num * 60f;
			if(seconds <= 60f) return 1;
			if(seconds <= 3600f) return (int)Mathf.Round(0.00960452f * (seconds - 60f) + 1f);
			if(seconds <= 86400f) return (int)Mathf.Round(0.006884058f * (seconds - 3600f) + 30f);
			return (int)Mathf.Round(0.006095679f * (seconds - 86400f) + 640f);
		}
		if(num <= 0) return 0;
		if(num <= 1000) return 1;
		if(type == QuabefenAppParameters.ResourceToSkullsType.GOLD)
		{
			if(num <= 5000) return (int)Mathf.Round(.00475f * (num - 1000) + 1);
			if(num <= 10000) return (int)Mathf.Round(.006f * (num - 5000) + 20);
			if(num <= 100000) return (int)Mathf.Round(.0022222223f * (num - 10000) + 50);
			if(num <= 1000000) return (int)Mathf.Round(.0019444445f * (num - 100000) + 250);
			return (int)Mathf.Round(.0006f * (num - 1000000) + 2000);
		}
		if(num <= 7500) return (int)Mathf.Round(.0044615385f * (num - 1000) + 1);
		if(num <= 15000) return (int)Mathf.Round(.006f * (num - 7500) + 30);
		if(num <= 100000) return (int)Mathf.Round(.002352941f * (num - 15000) + 75);
		if(num <= 1000000) return (int)Mathf.Round(.0016944445f * (num - 100000) + 275);
		return (int)Mathf.Round(.0014f * (num - 1000000) + 1800);
	}

	/// <summary>
	/// Time from now until dateTime, in whole seconds (rounded up), never negative.
	/// </summary>
	internal TimeSpan RoundToSeconds(DateTime dateTime, DateTime now)
	{
		double seconds = Math.Ceiling((dateTime - now).TotalSeconds);
		return TimeSpan.FromSeconds(Math.Max(0.0, seconds));
	}

	/// <summary>
	/// A Unix timestamp in seconds (as text) as a UTC date; a text that is no number gives the
	/// server time.
	/// </summary>
	internal static DateTime GetUnixDateTime(string timestamp)
	{
		double seconds;
		if(!double.TryParse(timestamp, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
			return GetServerTime();
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
	}

	/// <summary>
	/// Change handler of text inputs: censors the current input's text.
	/// </summary>
	internal static void CensureInput()
	{
		if(UIInput.current && Instance)
		{
			string value = UIInput.current.value;
			UIInput.current.value = Instance.CensurCensorText(ref value);
		}
	}

	/// <summary>
	/// The text censored; use names what the text is for (logged when a word was censored).
	/// </summary>
	internal static string CensureInput(string text, string use)
	{
		if(string.IsNullOrEmpty(text) || !Instance)
			return text;
		string censored = Instance.CensurCensorText(ref text);
		if(censored != text)
			Debug.Log("CensureInput -> censored " + use);
		return censored;
	}

	/// <summary>
	/// The text with its banned words censored.
	/// </summary>
	internal static string DeleteBadWords(string text)
	{
		return CensureInput(text, "name");
	}

	/// <summary>
	/// The text with each line break (\r\n, \n or \r) replaced by replaceValue.
	/// </summary>
	internal static string RemoveNewLine(string text, string replaceValue)
	{
		if(string.IsNullOrEmpty(text))
			return text;
		return text.Replace("\r\n", replaceValue).Replace("\n", replaceValue).Replace("\r", replaceValue);
	}

	/// <summary>
	/// The text without the characters that break the server's escaping (quote, backslash, tab,
	/// line breaks, '$').
	/// </summary>
	internal static string ValidateString(string text)
	{
		if(string.IsNullOrEmpty(text))
			return text;
		return string.Join(string.Empty, text.Split(unEscapedValueChars));
	}

	/// <summary>
	/// The text with every occurrence of the delimiter removed.
	/// </summary>
	internal static string StripStringDelimitor(string text, string delimiter)
	{
		if(string.IsNullOrEmpty(text) || string.IsNullOrEmpty(delimiter))
			return text;
		return text.Replace(delimiter, string.Empty);
	}

	/// <summary>
	/// The text with each character outside ASCII written as a \uXXXX escape.
	/// </summary>
	internal static string ToUnicode(string text)
	{
		if(string.IsNullOrEmpty(text))
			return text;
		StringBuilder result = new StringBuilder(text.Length);
		foreach(char c in text)
		{
			if(c > 127)
				result.Append("\\u").Append(((int)c).ToString("x4"));
			else
				result.Append(c);
		}
		return result.ToString();
	}

	/// <summary>
	/// A rating that is no plain number shown as the number it starts with ("0" when none).
	/// </summary>
	internal static string GetFixedPlayerMmrString(string mmr)
	{
		Match number = Regex.Match(mmr ?? string.Empty, @"^\s*-?\d+");
		return number.Success ? number.Value.Trim() : "0";
	}

	/// <summary>
	/// A social id without its network prefix ("fb:123", "fb_123" give "123"): the digits at its
	/// end, or the id unchanged when it ends in none.
	/// </summary>
	internal static string removeNetworkIDFromString(string id)
	{
		if(string.IsNullOrEmpty(id))
			return id;
		Match digits = Regex.Match(id, @"\d+$");
		return digits.Success ? digits.Value : id;
	}

	/// <summary>
	/// Whether the id is one a player is known by: a social network's (digits) or the server's
	/// (hex digits).
	/// </summary>
	internal static bool IsSocialId(string id)
	{
		return !string.IsNullOrEmpty(id) && Regex.IsMatch(id, @"^[0-9a-fA-F]+$");
	}

	internal static bool IsNonNullNonEmptyString(string text)
	{
		return !string.IsNullOrEmpty(text);
	}

	/// <summary>
	/// The code in an error text (its first number), or the text itself when it holds none.
	/// </summary>
	internal static string getErrorCode(string errorText)
	{
		if(string.IsNullOrEmpty(errorText))
			return string.Empty;
		Match code = Regex.Match(errorText, @"\d+");
		return code.Success ? code.Value : errorText;
	}

	internal sealed partial class NetworkTask
	{
		private bool m_Cancelled;
		private float m_SendRealTime;

		internal void SetPath(string path)
		{
			m_Path = path ?? string.Empty;
		}

		internal void SetParams(Hashtable queryString)
		{
			m_Params = queryString;
		}

		internal void SetHeaders(Dictionary<string, string> headers)
		{
			m_Headers = headers;
		}

		internal void SetCallback(Action<string> callBack)
		{
			m_Callback = callBack;
		}

		internal void SetQueueFirst(bool queueFirst)
		{
			m_QueueFirst = queueFirst;
		}

		internal bool IsQueueFirst()
		{
			return m_QueueFirst;
		}

		internal string GetPath()
		{
			return m_Path;
		}

		internal Action<string> GetCallback()
		{
			return m_Callback;
		}

		/// <summary>
		/// Sends the request: a GET of the path with m_Params as its query string, or a POST of
		/// m_Params as a form, with the manager's headers as they are now, to the selected
		/// connection's URL followed by the path (a path that is a whole URL is used as it is).
		/// Records the send time and has the manager track the WWW. A task already sent is left
		/// as it is.
		/// </summary>
		internal void Execute()
		{
			if(m_WWW != null)
				return;

			string url = m_Path;
			if(!url.StartsWith("http://") && !url.StartsWith("https://") && !url.StartsWith("file://"))
				url = m_BuildVersion + url.TrimStart('/');

			Dictionary<string, string> headers = m_Headers != null ? new Dictionary<string, string>(m_Headers) : new Dictionary<string, string>();
			if(m_Get)
			{
				StringBuilder query = new StringBuilder();
				if(m_Params != null)
				{
					foreach(DictionaryEntry entry in m_Params)
					{
						query.Append(query.Length == 0 ? (url.Contains("?") ? "&" : "?") : "&");
						query.Append(WWW.EscapeURL(entry.Key.ToString())).Append('=').Append(WWW.EscapeURL(entry.Value == null ? string.Empty : entry.Value.ToString()));
					}
				}
				m_WWW = new WWW(url + query.ToString(), null, headers);
			}
			else
			{
				WWWForm form = new WWWForm();
				if(m_Params != null)
				{
					foreach(DictionaryEntry entry in m_Params)
						form.AddField(entry.Key.ToString(), entry.Value == null ? string.Empty : entry.Value.ToString());
				}
				foreach(KeyValuePair<string, string> header in form.headers)
					headers[header.Key] = header.Value;
				m_WWW = new WWW(url, form.data, headers);
			}

			m_SendTime = Time.time;
			m_SendRealTime = Time.realtimeSinceStartup;
			m_Aborted = false;
			m_Handled = false;
			if(m_LogEnabled)
				Debug.Log("Request #" + taskID + " -> " + (m_Get ? "GET " : "POST ") + url);
			NetworkManager.Instance.TrackWWW(m_WWW);
		}

		/// <summary>
		/// True once the answer is in, the request was aborted or cancelled, or it timed out.
		/// </summary>
		internal bool IsFinished()
		{
			if(m_WWW == null)
				return false;
			return m_Aborted || m_Cancelled || m_WWW.isDone || IsTimedOut();
		}

		/// <summary>
		/// True when the finished request was aborted, timed out or answered with an error. Each
		/// finished attempt is judged once: a failure adds to the manager's error count, a success
		/// clears it.
		/// </summary>
		internal bool HasFailed()
		{
			bool failed = m_Aborted || IsTimedOut() || (m_WWW != null && m_WWW.isDone && !string.IsNullOrEmpty(m_WWW.error));
			if(!m_Handled)
			{
				m_Handled = true;
				if(failed)
					networkErrorCount++;
				else
					networkErrorCount = 0;
			}
			return failed;
		}

		internal bool IsCancelled()
		{
			return m_Cancelled;
		}

		/// <summary>
		/// The callback will not be called: the queue counts the task as finished and drops it,
		/// aborting its request if still under way.
		/// </summary>
		internal void Cancel()
		{
			m_Cancelled = true;
		}

		/// <summary>
		/// Stops a request still under way.
		/// </summary>
		internal void Abort()
		{
			if(m_WWW != null && !m_WWW.isDone)
				m_WWW.Dispose();
			m_Aborted = true;
		}

		/// <summary>
		/// What went wrong: "TimedOutException" for a timeout, else the WWW's error; empty when
		/// nothing did.
		/// </summary>
		internal string GetErrorText()
		{
			if(m_WWW == null)
				return string.Empty;
			if(IsTimedOut())
				return "TimedOutException";
			if(m_Aborted && !m_WWW.isDone)
				return "Request aborted";
			return m_WWW.error ?? string.Empty;
		}

		private bool IsTimedOut()
		{
			return m_WWW != null && !m_WWW.isDone && Time.realtimeSinceStartup - m_SendRealTime > m_MaxRequestTimeout;
		}
	}
}
