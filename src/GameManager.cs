/*
 * Keeps the local player's state for the whole session in one persistent singleton: currencies,
 * lifetime stats, colonies, events, friends, gangs, boosts and store data. Awake registers the
 * instance and waits for network credentials. OnPlayerCredentialReceived then requests level,
 * store and parameter documents and the player record, and OnPlayerDataLoaded fills a fresh
 * playerData. Most setters write playerData and call SavePlayerData, which either sends at once or
 * merges rapid changes into one delayed request. Level changes pass through the "_Loading" scene,
 * where OnLevelWasLoaded picks the real scene or asset bundle. Restart tears down the persistent
 * objects and reloads that loader scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class GameManager : MonoBehaviour
{
	/// <summary>
	/// Chooses which lifetime counter ChangeGems updates along with the balance; EARNED is handled
	/// by the switch's default branch.
	/// </summary>
	internal enum GemChangeReason
	{
		EARNED,
		PURCHASED,
		BONUS,
		SPENT
	}

	/// <summary>
	/// Gold and rum reward of one offline PvE level, built by OnPveDataLoaded and stored in
	/// offlinePveRewards under the level's key.
	/// </summary>
	public class PveLevelData
	{
		public int goldAmount;
		public int rumAmount;
	}

	public delegate void LevelLoaded(LevelData data);

	public delegate void StateChanged(GameManager sender, GameState change);

	/// <summary>
	/// Raised once a level's scene is ready. OnLevelWasLoaded raises it for scenes loaded directly,
	/// and LoadAssetBundleLevel raises it for asset bundle scenes; a non-empty nextAssetBundle
	/// tells OnLevelWasLoaded to leave it to the bundle path.
	/// </summary>
	public event LevelLoaded OnLevelLoaded;

	/// <summary>
	/// Raised by the CurrentGameState setter before the backing field changes, so handlers that
	/// read CurrentGameState still see the old state and must use the passed GameState for the new
	/// one.
	/// </summary>
	public event StateChanged StateChange;

	/// <summary>
	/// Cache behind the mainCamera property; OnLevelWasLoaded overwrites it with Camera.main after
	/// each scene load.
	/// </summary>
	[HideInInspector]
	public Camera _mainCamera;

	/// <summary>
	/// Premium building types the player may build, rebuilt from an unlock count by
	/// UpdateFreePremiumBuildings and consulted by CanBuildPremiumBuilding.
	/// </summary>
	public List<eBuildingType> freePremiumBuildings = new List<eBuildingType>();

	public UnityEngine.GameObject uiAnchor;

	/// <summary>
	/// ApplyLanguage picks one of these three fonts for MainFont; EnglishFont is also the fallback
	/// the MainFont getter returns while nothing has been set.
	/// </summary>
	public Font EnglishFont;
	public Font AlternativeFont;
	public Font DefaultFont;

	#region private variables

	/// <summary>
	/// Starts at -100 so the very first low-memory warning passes the 10-second throttle even when
	/// Time.time is still near zero.
	/// </summary>
	private float lastLowMemoryWarning = -100;

	/// <summary>
	/// Latest save snapshot waiting for DelayedSave. Non-null also tells SavePlayerData that a
	/// DelayedSave coroutine is already running, so it only swaps the snapshot instead of starting
	/// another wait.
	/// </summary>
	private SavePlayerRequest pendingSaveRequest;

	/// <summary>
	/// Friends keyed by player id; null until the first OnFriendsLoaded, then replaced with a new
	/// dictionary on every friends response.
	/// </summary>
	private Dictionary<string, PlayerInfo> players;

	/// <summary>
	/// Static hooks for screens, raised after the matching network response has been parsed into
	/// this manager's state.
	/// </summary>
	internal static Action onNotificationsLoaded;

	internal static Action onFriendsListLoaded;

	internal static Action onGangInvitationsLoaded;

	internal static Action onMyTribeLoaded;

	/// <summary>
	/// Raised from OnPlayerDataSaved after the server answers a save request, whether the save was
	/// immediate or delayed.
	/// </summary>
	internal static Action onPlayerDataSaved;

	/* system stuff */
	private float lastPauseTime;

	/// <summary>
	/// Server time at the moment of pausing; on resume it is compared with the current server time
	/// so a long absence is caught even when the real-time clock reading alone would not show it.
	/// </summary>
	private DateTime lastPauseTimeUTC;

	/// <summary>
	/// Set when the app goes to the background; resuming does not clear it here, so other code
	/// clears it through setPaused.
	/// </summary>
	private bool wasPaused;

	/// <summary>
	/// Real seconds spent in the background during the last pause, computed when the app resumes.
	/// </summary>
	private float additionalSecondsPaused;

	/// <summary>
	/// Created once by PollChat; its presence is what stops a second chat polling loop from
	/// starting.
	/// </summary>
	private ChatMessageCountHandler chatMessageCountHandler;

	internal ChatTimestampHandler chatTimestampHandler;

	/// <summary>
	/// Cleared in OnDestroy, so subscribers need to register again on the manager created after a
	/// restart.
	/// </summary>
	public static Action onPlayerLoaded;

	public static Action onPlayerStrongholdLoaded;

	public static Action onAllBuildersBusy;

	public static Action<string> onWatchAdButtonClicked;

	public static Action<string> onNoAdAvailable;

	public static Action onLanguageChanged;

	public static Action onChangedFromVisitToAttack;

	/// <summary>
	/// Raised by AddGold when anything was credited, and by SpendGold only when part of the cost
	/// had to come from storages.
	/// </summary>
	public static Action onGoldChanged;

	public static Action onRumChanged;

	/// <summary>
	/// Change only through CurrentGameState so StateChange listeners are told.
	/// </summary>
	private eGameState _currentGameState;

	/// <summary>
	/// Per-level experience thresholds and rewards keyed by level number. Created in
	/// OnPlayerCredentialReceived, so level methods must not run before credentials arrive.
	/// </summary>
	private Dictionary<int, PlayerLevelInfo> levelInfos;

	/// <summary>
	/// Created in OnPlayerCredentialReceived; OnColoniesLoaded clears and refills it, and
	/// GetColonyData appends colonies the server has not sent yet.
	/// </summary>
	private List<ColonyData> colonyDatas;

	/// <summary>
	/// Colony ids that become unlocked whenever any colony is conquered; the list reference passed
	/// to SetColonyUnlocksOnConquer is stored as is.
	/// </summary>
	private List<string> unlockedColonyConquers;

	/// <summary>
	/// Hash strings delivered with each config document, held as obscured strings so their values
	/// are masked in memory.
	/// </summary>
	private ObscuredString levelConfigHash;
	private ObscuredString pveConfigHash;
	private ObscuredString storeConfigHash;

	/// <summary>
	/// Filled from game parameters requested after the game starts; zero until then.
	/// </summary>
	private float parameterFloatA;
	private float parameterFloatB;

	private bool hasSpecialNotification;
	private bool areStoreItemsLoaded;
	private bool pendingLevelUpPopup;

	/// <summary>
	/// Free card games left, set from the card game info response and reduced by
	/// ConsumeFreeCardGames, which never lets it drop below zero.
	/// </summary>
	private int freeCardGames;
	private int cardGameOfferVersion;
	/// <summary>
	/// Read from the player record; UpdateFreePremiumBuildings(-1) turns it into
	/// freePremiumBuildings.
	/// </summary>
	private int premiumBuildingUnlockCount;
	private int friendsCount;

	private Font mainFont;

	internal bool eventsEnabled;
	internal eEventType currentEvent;
	internal int eventProgress;
	internal bool uiFlagPrimary;
	internal bool uiFlagSecondary;

	private LevelData levelData;

	/// <summary>
	/// Blocks overlapping friend request calls; set by LoadFriendRequests and cleared in
	/// OnFriendRequestsLoaded.
	/// </summary>
	private bool isLoadingFriendRequests;
	/// <summary>
	/// These two flags keep PollFriendRequests and PollGangInvitations from running more than one
	/// loop each.
	/// </summary>
	private bool notificationsPollStarted;
	private bool gangPollStarted;
	private bool isLoadingGangInvitations;

	/// <summary>
	/// LoadAssetBundleLevel waits on this before loading a bundle scene; it is true at once when
	/// the level has no shared bundle.
	/// </summary>
	private bool isSharedBundleFinished;
	/// <summary>
	/// Non-null while a level bundle is being cached; OnLevelWasLoaded leaves the loading screen up
	/// while it is set.
	/// </summary>
	private AssetBundleRequest levelAssetBundleRequest;

	/// <summary>
	/// Null until the card sheet response arrives; GetCardGameSettings hands out this same list,
	/// not a copy.
	/// </summary>
	private List<DailyCardGame.CardDetails> cardDetails;

	/// <summary>
	/// Experience needed for the next level. SetLevel and OnPlayerDataLoaded update it only when
	/// level+1 exists in levelInfos, so at the top level it keeps its last value.
	/// </summary>
	private int nextLevelExperience;
	private int gangJoinRequestCount;

	/// <summary>
	/// Both lists are rebuilt from each friend requests response; SendFriendRequest also appends a
	/// local record before the server confirms.
	/// </summary>
	internal List<FriendRequest> incomingFriendRequests = new List<FriendRequest>();

	internal List<FriendRequest> sentFriendRequests = new List<FriendRequest>();

	/* player info */
	internal PlayerData playerData = new PlayerData();

	internal string clanTag = string.Empty;

	/// <summary>
	/// Ids of unlocked colonies. UnlockColony and ApplyColonyUnlocksOnConquer add to it; the code
	/// here does not remove entries.
	/// </summary>
	private List<string> unlockedColonyIds = new List<string>();

	private readonly Dictionary<string, PveLevelData> offlinePveRewards = new Dictionary<string, PveLevelData>();

	/// <summary>
	/// Store entries grouped by category with StoreCategoryComparer as key comparer;
	/// OnStoreConfigLoaded appends to existing lists.
	/// </summary>
	private readonly Dictionary<StoreCategory, List<StoreData>> storeDatas =
		new Dictionary<StoreCategory, List<StoreData>>(StoreCategoryComparer.Instance);

	/// <summary>
	/// Mirrors Time.timeScale, where 0 means paused; savedGameSpeed holds the speed to return to
	/// when unpausing.
	/// </summary>
	private int gameSpeed = 1;
	internal int savedGameSpeed = 1;

	/// <summary>
	/// MaxValue means the time is not known yet; the event time callbacks replace these once
	/// responses arrive.
	/// </summary>
	private DateTime eventEndTime = DateTime.MaxValue;
	private DateTime nextEventStartTime = DateTime.MaxValue;
	private DateTime currentEventStartTime = DateTime.MaxValue;

	/// <summary>
	/// Set by OnEventEnabledLoaded, separate from eventsEnabled, which comes from the app
	/// parameters.
	/// </summary>
	internal bool eventEnabled = true;

	/// <summary>
	/// Feature offer window from the app parameters; OnAppParameterLoaded clears stored offer data
	/// once the end has passed.
	/// </summary>
	internal DateTime featureOffersStart = DateTime.MaxValue;

	internal DateTime featureOffersEnd = DateTime.MaxValue;

	/// <summary>
	/// Defaults that OnAppParameterLoaded overwrites when the matching parameter arrives;
	/// plantBonusHours also sets how long building bonuses last.
	/// </summary>
	internal int rumBonusPercent = 60;

	internal int krakenBonusPercent = 120;

	internal int parrotBonusPercent = 20;

	internal int umbrellaBonusPercent = 20;

	internal int plantBonusHours = 12;

	internal int flagBonusHours = 24;

	internal int noobShieldHours = 25;

	internal bool enableAssetsBundles = true;

	/// <summary>
	/// Defaults that OnGameParameterLoaded overwrites; OnRewardEvent pays the balloon and seagull
	/// values.
	/// </summary>
	internal int cardGameAdReward = 5;

	/// <summary>
	/// One wait object shared by all three polling loops. OnGameParameterLoaded may replace it, and
	/// each loop uses the new delay from its next wait.
	/// </summary>
	private WaitForSeconds delayForUpdateCache = new WaitForSeconds(30f);

	internal int balloonGemReward = 10;

	internal int seagullGemReward = 10;

	internal int chestSkullChance = 25;

	/// <summary>
	/// Ids of event requests in flight; -1 means none is pending. Each sender only sends while its
	/// id is -1, and its callback sets it back to -1.
	/// </summary>
	private int eventEndRequestId = -1;
	private int eventStartRequestId = -1;
	private int eventStatsRequestId = -1;
	private int eventEnabledRequestId = -1;

	/// <summary>
	/// The first start-time answer after RequestEventTimes describes the current event; later
	/// answers describe the next one.
	/// </summary>
	private bool isFirstEventStartRequest = true;

	/// <summary>
	/// Push token most recently written into a save; SavePlayerData adds the token only when it
	/// differs from this and is non-empty.
	/// </summary>
	private string lastNotificationToken = string.Empty;
	/// <summary>
	/// Target scene name and build index remembered while loading passes through the loader scene,
	/// which has index 0.
	/// </summary>
	private string nextAssetBundleLevel = string.Empty;
	private int levelIndex = -1;
	/// <summary>
	/// Non-empty while an asset bundle level is being loaded; OnLevelWasLoaded skips OnLevelLoaded
	/// and asset unloading while it is set.
	/// </summary>
	private string nextAssetBundle = string.Empty;

	private bool strongholdVisitFeatureLocked = true;

	/// <summary>
	/// Unlock order of premium buildings: entry i is unlocked at 3*(i+1), so parrot at 3, umbrella
	/// 6, kraken 9, plant 12 and flag 15.
	/// </summary>
	private eBuildingType[] premiumBuildingOrder = new eBuildingType[]
	{
		eBuildingType.PREMIUM_PARROT,
		eBuildingType.PREMIUM_UMBRELLA,
		eBuildingType.PREMIUM_KRAKEN,
		eBuildingType.PREMIUM_PLANT,
		eBuildingType.PREMIUM_FLAG
	};

	/// <summary>
	/// Card game defaults that OnCardSheetLoaded overrides with any matching values from the card
	/// sheet.
	/// </summary>
	private float cardRewardRate = 0.02f;
	private int cardRewardCap = 1000;
	private int cardRewardMultiplier = 2;
	private int cardBoardSize = 8;
	private int cardBoardChance = 100;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only when the destroyed object is this instance.
	/// </summary>
	static GameManager _instance = null;
	/// <summary>
	/// True while Restart's teardown coroutine runs; a second Restart call returns at once.
	/// </summary>
	public static bool ApplicationIsRestarting = false;

	/// <summary>
	/// Once set by quitting or restarting, Instance stops creating a new manager, and the quit and
	/// low-memory handlers return early.
	/// </summary>
	private static bool _preventRestartCoroutine = false;

	/// <summary>
	/// Frame number of the latest change to cached player values; setters stamp it so readers can
	/// tell whether their cached copy is older.
	/// </summary>
	public static int CacheUpdateFrame = 0;

	/// <summary>
	/// Set by OnFacebookMeLoaded from the profile response.
	/// </summary>
	public static string FacebookID = string.Empty;

	internal static bool skipIntro = false;

	#endregion

	#region state properties

	/// <summary>
	/// When no manager exists and no shutdown is in progress, this creates one from the "Game"
	/// resource; that copy's Awake sets _instance before this returns it. During a shutdown it can
	/// return null.
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			if (!_instance && !_preventRestartCoroutine)
			{
				UnityEngine.Object.Instantiate(Resources.Load("Game"));
			}

			return _instance;
		}
	}

	/// <summary>
	/// Queues a save unless a restart already blocked it, then sets the flag so nothing creates a
	/// new manager while the app quits.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (!_preventRestartCoroutine)
		{
			SavePlayerData(false);
		}
		_preventRestartCoroutine = true;
	}

	public Camera mainCamera
	{
		get
		{
			if (_mainCamera == null)
			{
				_mainCamera = Camera.main;
			}
			return _mainCamera;
		}
	}

	/// <summary>
	/// Frees unused assets and forces a garbage collection at most once every 10 seconds, skipping
	/// restarts and scene loads; the string argument is not read.
	/// </summary>
	public void ReceivedLowMemoryWarning(string s)
	{
		Debug.LogWarning("[TROUBLESHOOTING] ReceivedLowMemoryWarning");
		if (_preventRestartCoroutine)
		{
			return;
		}
		if (Application.isLoadingLevel)
		{
			return;
		}
		// With warnings at t=5 and t=12, the first runs (5 minus -100 is 105) and the second is
		// skipped (12 minus 5 is 7).
		if ((Time.time - lastLowMemoryWarning) > 10f)
		{
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			lastLowMemoryWarning = Time.time;
		}
	}

	#endregion

	#region sessions and login

	/// <summary>
	/// Forwards the FacebookCombo session check.
	/// </summary>
	internal static bool hasValidSession()
	{
		bool sessionValid = false;
		sessionValid = FacebookCombo.isSessionValid();
		return sessionValid;
	}

	internal bool isPaused()
	{
		return wasPaused;
	}

	internal void setPaused(bool pauseState)
	{
		wasPaused = pauseState;
	}

	/// <summary>
	/// Real seconds the app spent in the background last time, as measured when it resumed.
	/// </summary>
	internal float additionalSecondsForThePause()
	{
		return additionalSecondsPaused;
	}

	/// <summary>
	/// On pause, records both clocks and saves immediately. On resume, it measures the absence and
	/// restarts the game when it was too long.
	/// </summary>
	private void OnApplicationPause(bool isPaused)
	{
		Debug.LogWarning(name + ".OnApplicationPause: " + isPaused + ", " + Time.realtimeSinceStartup + ", " + NetworkManager.GetServerTime());
		if (isPaused)
		{
			wasPaused = true;
			lastPauseTime = Time.realtimeSinceStartup;
			lastPauseTimeUTC = NetworkManager.GetServerTime();
			if (playerData != null && !string.IsNullOrEmpty(playerData.getPlayerId()))
			{
				Debug.Log("- UPLOADING PLAYER DATA FOR OTHER PLAYERS");
				SavePlayerData(true);
			}
		}
		else
		{
			// The absence is measured twice: by real time since startup and by server time
			// difference. Either one beyond 25 seconds, or a server difference below -25, counts.
			// Example: 30 real seconds away triggers a restart, and so does a server difference of
			// -40 seconds.
			additionalSecondsPaused = Time.realtimeSinceStartup - lastPauseTime;

			TimeSpan timeSpanPaused = NetworkManager.Instance.GetTimeDiff(NetworkManager.GetServerTime(), lastPauseTimeUTC);

			Debug.Log("Time span in background: " + timeSpanPaused);

			if (additionalSecondsPaused > 25f
			    || timeSpanPaused.TotalSeconds > 25
			    || timeSpanPaused.TotalSeconds < -25)
			{
				// No restart while no player is loaded, receipts are being sent, social login is
				// running, or settings limit access.
				if (playerData != null
					&& !string.IsNullOrEmpty(playerData.getPlayerId())
					&& !PurchaseManager.sentReceipts
					&& SocialManager.Instance
					&& !SocialManager.Instance.authenticating
					&& !SettingsScreen.IsAccessLimited
				)
				{
					Debug.Log("Time span in background: " + additionalSecondsPaused.ToString("F0") + " sec more than allowed!");
					Restart();
				}
			}
		}
	}

	/// <summary>
	/// Runs the teardown only once; later calls return until ApplicationIsRestarting is cleared
	/// near the end of DisableGameManager.
	/// </summary>
	internal void Restart()
	{
		if (ApplicationIsRestarting)
		{
			return;
		}
		ApplicationIsRestarting = true;
		StartCoroutine(DisableGameManager());
	}

	/// <summary>
	/// Tears the game down in stages across frames: lets purchase validation and receipts finish,
	/// blocks recreation of managers, destroys all persistent objects except one camera and itself,
	/// then destroys itself and loads the loader scene.
	/// </summary>
	IEnumerator DisableGameManager()
	{
		Debug.Log(StringTable.Get(-1075498256));
		// Polls every half second while validation is running, lowering the counter by 0.5 per
		// tick, until validation ends or the counter reaches zero.
		if (PurchaseManager.validateReceiptInProgress)
		{
			PurchaseManager.validateReceiptWait = NetworkManager.realtimeSeconds + 5f;
			while (PurchaseManager.validateReceiptInProgress && PurchaseManager.validateReceiptWait > 0f)
			{
				Debug.Log(StringTable.Get(-1075498208) + PurchaseManager.validateReceiptWait);
				PurchaseManager.validateReceiptWait -= 0.5f;
				yield return new WaitForSeconds(0.5f);
			}
			// A save still waiting for DelayedSave is sent at once, because this object is about
			// to be destroyed and the coroutine would be lost.
			if (pendingSaveRequest != null)
			{
				SavePlayerData(true);
			}
			yield return new WaitForSeconds(0.5f);
			Debug.Log(StringTable.Get(-1075498224));
			// Cleared by force so a stuck validation cannot block the next session.
			PurchaseManager.validateReceiptInProgress = false;
		}

		// Same half-second polling, this time waiting for outstanding receipts to finish.
		if (PurchaseManager.sentReceipts)
		{
			PurchaseManager.validateReceiptWait = NetworkManager.realtimeSeconds + 5f;
			while (PurchaseManager.sentReceipts && PurchaseManager.validateReceiptWait > 0f)
			{
				Debug.Log(StringTable.Get(-1075498208) + PurchaseManager.validateReceiptWait);
				PurchaseManager.validateReceiptWait -= 0.5f;
				yield return new WaitForSeconds(0.5f);
			}
		}

		Debug.Log(StringTable.Get(-1075498122));
		GUIManager.Instance.ShowLoadingScreen();
		// Time scale is reset to 1 so the teardown's timed waits and the next session do not run
		// paused or sped up.
		SetGameSpeed(1);
		_preventRestartCoroutine = true;
		ApplicationIsRestarting = true;
		if (PurchaseManager.Instance != null)
		{
			PurchaseManager.Instance.RemoveAndroidGooglePlayAppCallbacks();
		}
		Debug.Log(StringTable.Get(-1075498157));

		Building.ClearInstances();

		// The analytics sender is found up front, initialized before the teardown, and started
		// again after the loader scene is requested.
		NGAnalyticsSender ngAnalyticsSender = UnityEngine.Object.FindObjectOfType<NGAnalyticsSender>();
		if (ngAnalyticsSender)
		{
			ngAnalyticsSender.Init();
		}

		// Waiting until the end of the frame lets rendering finish before objects are destroyed.
		yield return new WaitForEndOfFrame();

		List<GameObject> exceptList = new List<GameObject>();
		// Every object marked DontDestroyOnLoad gets a "DoDestory" message and is added to the
		// destroy list; SendMessage does not require a receiver.
		DontDestroyOnLoad[] dontDestroyOnLoads = UnityEngine.Object.FindObjectsOfType<DontDestroyOnLoad>();
		Debug.Log(StringTable.Get(-1075498064) + dontDestroyOnLoads.Length + StringTable.Get(-1075498105));
		for (int i = 0; i < dontDestroyOnLoads.Length; i++)
		{
			DontDestroyOnLoad ddol = dontDestroyOnLoads[i];
			if (ddol == null || ddol.gameObject == null)
			{
				Debug.Log(StringTable.Get(-1075498046));
				continue;
			}
			Debug.Log(ddol.name + StringTable.Get(-1075472796) + i + StringTable.Get(-1075495877));
			ddol.SendMessage("DoDestory", SendMessageOptions.DontRequireReceiver);

			exceptList.Add(ddol.gameObject);
		}

		yield return null;

		// The first listed object that has a Camera is spared and destroyed three seconds after
		// the loader scene is requested. This manager's own object is skipped here and destroyed
		// after the loop.
		Camera exceptCamera = null;
		for (int j = 0; j < exceptList.Count; j++)
		{
			GameObject go = exceptList[j];
			if (go == null)
			{
				continue;
			}
			// Only the first camera is spared; once exceptCamera is set, later camera objects are
			// destroyed like the rest.
			if (exceptCamera == null)
			{
				exceptCamera = go.GetComponent<Camera>();
				if (exceptCamera != null)
				{
					Debug.Log(StringTable.Get(-1075495844));
					continue;
				}
			}

			if (go == gameObject)
			{
				Debug.Log(StringTable.Get(-1075495776));
				continue;
			}

			Debug.Log(j + StringTable.Get(-1075495805) + go.name);
			UnityEngine.Object.DestroyImmediate(go);
		}

		exceptList.Clear();
		Debug.Log(StringTable.Get(-1075495789));
		// No yield follows, so the remaining steps still run in this same step after the object is
		// destroyed.
		UnityEngine.Object.DestroyImmediate(gameObject);
		ApplicationIsRestarting = false;
		Debug.Log(StringTable.Get(-1075495686));
		// The current main camera is disabled unless it is the spared one, and the loader scene is
		// requested with Loader.Running reset.
		if (Camera.main && Camera.main != exceptCamera)
		{
			Camera.main.enabled = false;
		}

		Loader.Running = false;
		Application.LoadLevel("_Loading");

		if (Camera.main)
		{
			Camera.main.enabled = true;
		}
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if (exceptCamera != null)
		{
			UnityEngine.Object.Destroy(exceptCamera.gameObject, 3f);
		}

		Debug.Log(StringTable.Get(-1075495717));
		if (ngAnalyticsSender)
		{
			ngAnalyticsSender.Start();
		}
	}

	#endregion

	/// <summary>
	/// Exposes the live dictionary, so callers see and share later appends.
	/// </summary>
	public Dictionary<StoreCategory, List<StoreData>> StoreDatas
	{
		get { return storeDatas; }
	}

	internal bool IsOfflineProgress()
	{
		return playerData.getOfflineProgress();
	}

	/// <summary>
	/// Changes the flag and queues a delayed save.
	/// </summary>
	internal void SetOfflineProgress(bool value)
	{
		playerData.setOfflineProgress(value);
		SavePlayerData(false);
	}

	internal float GetParameterFloatA()
	{
		return parameterFloatA;
	}

	internal float GetParameterFloatB()
	{
		return parameterFloatB;
	}

	internal bool HasSpecialNotification()
	{
		return hasSpecialNotification;
	}

	internal bool AreStoreItemsLoaded()
	{
		return areStoreItemsLoaded;
	}

	internal bool HasFreeCardGames()
	{
		return freeCardGames > 0;
	}

	/// <summary>
	/// Subtracts without going below zero: 5 free minus 2 leaves 3, and 2 free minus 5 leaves 0.
	/// </summary>
	internal void ConsumeFreeCardGames(int consumed)
	{
		if (freeCardGames <= consumed)
		{
			freeCardGames = 0;
		}
		else
		{
			freeCardGames -= consumed;
		}
	}

	internal int GetPremiumBuildingUnlockCount()
	{
		return premiumBuildingUnlockCount;
	}

	internal int GetGameSpeed()
	{
		return gameSpeed;
	}

	/// <summary>
	/// Setting 0 pauses gameplay through Time.timeScale.
	/// </summary>
	internal void SetGameSpeed(int speed)
	{
		gameSpeed = speed;
		UnityEngine.Time.timeScale = gameSpeed;
	}

	/// <summary>
	/// Cycles speed through 1, 2, 4 and back to 1. When paused, it advances the saved speed without
	/// unpausing. Example: speed 4 doubles to 8, which is 8 or more, so it becomes 1. Paused with
	/// saved 2 gives 0, so saved*2 = 4 is stored.
	/// </summary>
	internal void IncreaseGameSpeed()
	{
		int speed = GetGameSpeed() * 2;
		if (speed == 0)
		{
			speed = savedGameSpeed * 2;
		}
		if (speed >= 8 || speed < 1)
		{
			speed = 1;
		}
		if (GetGameSpeed() > 0)
		{
			SetGameSpeed(speed);
		}
		else
		{
			savedGameSpeed = speed;
		}
	}

	/// <summary>
	/// Remembers the current speed before pausing and restores that same speed on the next toggle.
	/// </summary>
	internal void ToggleGamePause()
	{
		if (GetGameSpeed() > 0)
		{
			savedGameSpeed = GetGameSpeed();
			SetGameSpeed(0);
		}
		else
		{
			SetGameSpeed(savedGameSpeed);
		}
	}

	/// <summary>
	/// Returns EnglishFont until a font has been set.
	/// </summary>
	public Font MainFont
	{
		get
		{
			if (mainFont == null)
			{
				mainFont = EnglishFont;
			}
			return mainFont;
		}
		set
		{
			mainFont = value;
		}
	}

	internal DateTime GetEventEndTime()
	{
		return eventEndTime;
	}

	internal DateTime GetNextEventStartTime()
	{
		return nextEventStartTime;
	}

	internal DateTime GetCurrentEventStartTime()
	{
		return currentEventStartTime;
	}

	public LevelData CurrentLevel
	{
		get
		{
			return levelData;
		}
	}

	/// <summary>
	/// Does nothing when the value is unchanged. Otherwise it notifies StateChange with the new
	/// state before storing it.
	/// </summary>
	public eGameState CurrentGameState
	{
		get { return _currentGameState; }
		set
		{
			if (_currentGameState != value)
			{
				GameState change = new GameState();
				change.State = value;
				if (StateChange != null)
				{
					StateChange(this, change);
				}
				_currentGameState = value;
			}
		}
	}

	internal bool IsMainCameraReady()
	{
		return true;
	}

	#region colonies

	/// <summary>
	/// Returns a new list of colonies whose income is above zero.
	/// </summary>
	internal List<ColonyData> GetIncomeColonies()
	{
		return colonyDatas.FindAll(colony => colony.Income > 0);
	}

	/// <summary>
	/// Reads the cap for the current level from levelInfos and returns 0 when that level is
	/// unknown; ParseLevelConfig sets the cap to 2 for every level.
	/// </summary>
	internal int GetMaxColonies()
	{
		if (levelInfos.ContainsKey(GetLevel()))
		{
			return levelInfos[GetLevel()].maxColonies;
		}
		return 0;
	}

	/// <summary>
	/// Ignores null. The conquest counter goes up (with a delayed save), the colony is marked
	/// conquered, the conquest unlock list is applied, and the colony is sent to the server.
	/// </summary>
	internal void ConquerColony(ColonyData colony)
	{
		if (colony == null)
		{
			return;
		}
		SetConqueredColonies(GetConqueredColonies() + 1);
		colony.IsConquered = true;
		ApplyColonyUnlocksOnConquer();
		RefreshColonyData(colony);
	}

	internal void SetColonyUnlocksOnConquer(List<string> colonyIds)
	{
		unlockedColonyConquers = colonyIds;
	}

	/// <summary>
	/// Returns at once when the id is already listed. Otherwise it records the id and marks each
	/// colony with that id as unlocked, sending one update per match.
	/// </summary>
	internal void UnlockColony(string colonyId)
	{
		if (unlockedColonyIds == null)
		{
			return;
		}
		if (!unlockedColonyIds.Contains(colonyId))
		{
			unlockedColonyIds.Add(colonyId);
			foreach (ColonyData colony in colonyDatas.Where(c => c.ColonyId == colonyId))
			{
				colony.IsUnlocked = true;
				RefreshColonyData(colony);
			}
		}
	}

	/// <summary>
	/// Unlike UnlockColony, this refreshes matching colonies even when their id was already listed,
	/// so each conquest resends those colonies.
	/// </summary>
	private void ApplyColonyUnlocksOnConquer()
	{
		if (unlockedColonyConquers == null)
		{
			return;
		}
		for (int i = 0; i < unlockedColonyConquers.Count; i++)
		{
			string colonyId = unlockedColonyConquers[i];
			if (!unlockedColonyIds.Contains(colonyId))
			{
				unlockedColonyIds.Add(colonyId);
			}
			for (int j = 0; j < colonyDatas.Count; j++)
			{
				ColonyData colony = colonyDatas[j];
				if (colony == null || colony.ColonyId != colonyId)
				{
					continue;
				}
				colony.IsUnlocked = true;
				RefreshColonyData(colony);
			}
		}
	}

	/// <summary>
	/// The first colony with the id decides the answer; an unknown id gives false. The two lookups
	/// below work the same way.
	/// </summary>
	internal bool IsColonyUnlocked(string colonyId)
	{
		for (int i = 0; i < colonyDatas.Count; i++)
		{
			ColonyData colony = colonyDatas[i];
			if (colony == null || colony.ColonyId != colonyId)
			{
				continue;
			}
			return colony.IsUnlocked;
		}
		return false;
	}

	internal bool IsColonyConquered(string colonyId)
	{
		for (int i = 0; i < colonyDatas.Count; i++)
		{
			ColonyData colony = colonyDatas[i];
			if (colony == null || colony.ColonyId != colonyId)
			{
				continue;
			}
			return colony.IsConquered;
		}
		return false;
	}

	/// <summary>
	/// A colony counts as attempted once its tries exceed zero.
	/// </summary>
	internal bool IsColonyAttempted(string colonyId)
	{
		for (int i = 0; i < colonyDatas.Count; i++)
		{
			ColonyData colony = colonyDatas[i];
			if (colony == null || colony.ColonyId != colonyId)
			{
				continue;
			}
			return colony.Tries > 0;
		}
		return false;
	}

	/// <summary>
	/// Adds up income over all colonies, skipping null entries.
	/// </summary>
	internal int GetTotalColonyIncome()
	{
		int income = 0;
		for (int i = 0; i < colonyDatas.Count; i++)
		{
			ColonyData colony = colonyDatas[i];
			if (colony == null)
			{
				continue;
			}
			income += colony.Income;
		}
		return income;
	}

	#endregion

	#region gold

	/// <summary>
	/// Moves loose player gold into storages; what does not fit stays loose. Example: 500 loose and
	/// 300 free space leaves 200 loose, and a delayed save is queued because the amount changed.
	/// </summary>
	internal void MoveGoldToStorages()
	{
		if (playerData.getGold() > 0)
		{
			int gold = playerData.getGold();
			if (BuildingManager.Instance != null)
			{
				playerData.setGold(BuildingManager.Instance.AddGoldToStorages(gold));
				if (playerData.getGold() != gold)
				{
					Debug.Log(StringTable.Get(-1075495233) + gold + StringTable.Get(-1075495186) + playerData.getGold());
					SavePlayerData(false);
				}
			}
		}
	}

	/// <summary>
	/// Convenience overload that starts overflow at 0 and discards it.
	/// </summary>
	internal int AddGold(int amount, bool keepOverflow)
	{
		int overflow = 0;
		return AddGold(amount, keepOverflow, ref overflow);
	}

	/// <summary>
	/// Storages take what fits and return the rest as overflow. Example: 1000 offered with 700 room
	/// gives overflow 300 and 700 credited; with keepOverflow the 300 goes to loose gold and 1000
	/// is credited. Without a BuildingManager, overflow keeps the value the caller passed in.
	/// </summary>
	internal int AddGold(int amount, bool keepOverflow, ref int overflow)
	{
		int added = 0;
		if (BuildingManager.Instance != null)
		{
			overflow = BuildingManager.Instance.AddGoldToStorages(amount);
			added = amount - overflow;
		}
		if (overflow > 0)
		{
			Debug.Log(StringTable.Get(-1075495178) + overflow + StringTable.Get(-1075448177));
			if (keepOverflow)
			{
				playerData.setGold(playerData.getGold() + overflow);
				Debug.Log(StringTable.Get(-1075495204));
				added += overflow;
			}
			else
			{
				Debug.Log(StringTable.Get(-1075495115));
			}
		}
		// The lifetime total grows only by the amount actually credited, not by overflow that was
		// discarded.
		playerData.setTotalGoldEarned(playerData.getTotalGoldEarned() + added);
		if (added > 0 && onGoldChanged != null)
		{
			onGoldChanged();
		}
		return added;
	}

	/// <summary>
	/// Counts the full cost as spent, then takes loose gold first and the rest from storages.
	/// Example: 200 loose and a cost of 500 leaves 0 loose, takes 300 from storages and raises
	/// onGoldChanged. A cost of 100 leaves 100 loose and raises no event.
	/// </summary>
	internal void SpendGold(int amount)
	{
		playerData.setTotalGoldSpent(playerData.getTotalGoldSpent() + amount);

		int gold = amount;
		if (playerData.getGold() > 0)
		{
			if (playerData.getGold() - gold >= 0)
			{
				playerData.setGold(playerData.getGold() - gold);
				gold = 0;
			}
			else
			{
				gold -= playerData.getGold();
				playerData.setGold(0);
			}
		}

		if (gold > 0)
		{
			if (BuildingManager.Instance != null)
			{
				BuildingManager.Instance.RemoveGoldFromStorages(gold);
			}
			if (onGoldChanged != null)
				onGoldChanged();
		}
	}

	/// <summary>
	/// Loose gold plus what the storages hold; storages count only when a BuildingManager exists.
	/// </summary>
	internal int GetTotalGold()
	{
		int totalGold = playerData.getGold();
		if (BuildingManager.Instance != null)
		{
			totalGold += BuildingManager.Instance.GetGoldAmountInStorages();
		}
		return totalGold;
	}

	internal int GetGoldStorageSpace()
	{
		if (BuildingManager.Instance != null)
		{
			return BuildingManager.Instance.GetGoldStorageSpace();
		}
		return 0;
	}

	#endregion

	#region rum

	/// <summary>
	/// Same logic as MoveGoldToStorages, for rum.
	/// </summary>
	internal void MoveRumToStorages()
	{
		if (playerData.getRum() > 0)
		{
			int rum = playerData.getRum();
			if (BuildingManager.Instance != null)
			{
				playerData.setRum(BuildingManager.Instance.AddRumToStorages(rum));
				if (playerData.getRum() != rum)
				{
					Debug.Log(StringTable.Get(-1075495058) + rum + StringTable.Get(-1075495186) + playerData.getRum());
					SavePlayerData(false);
				}
			}
		}
	}

	internal int AddRum(int amount, bool keepOverflow)
	{
		int overflow = 0;
		return AddRum(amount, keepOverflow, ref overflow);
	}

	/// <summary>
	/// Same logic as the gold version: overflow is kept as loose rum or discarded, and the lifetime
	/// total counts only what was credited.
	/// </summary>
	internal int AddRum(int amount, bool keepOverflow, ref int overflow)
	{
		int added = 0;
		if (BuildingManager.Instance != null)
		{
			overflow = BuildingManager.Instance.AddRumToStorages(amount);
			added = amount - overflow;
		}
		if (overflow > 0)
		{
			Debug.Log(StringTable.Get(-1075495074) + overflow + StringTable.Get(-1075448177));
			if (keepOverflow)
			{
				playerData.setRum(playerData.getRum() + overflow);
				Debug.Log(StringTable.Get(-1075495003));
				added += overflow;
			}
			else
			{
				Debug.Log(StringTable.Get(-1075495037));
			}
		}
		playerData.setTotalRumEarned(playerData.getTotalRumEarned() + added);
		if (added > 0 && onRumChanged != null)
		{
			onRumChanged();
		}
		return added;
	}

	/// <summary>
	/// Same order as SpendGold: loose rum first, then storages, with onRumChanged raised only when
	/// storages were used.
	/// </summary>
	internal void SpendRum(int amount)
	{
		playerData.setTotalRumSpent(playerData.getTotalRumSpent() + amount);

		int rum = amount;
		if (playerData.getRum() > 0)
		{
			if (playerData.getRum() - rum >= 0)
			{
				playerData.setRum(playerData.getRum() - rum);
				rum = 0;
			}
			else
			{
				rum -= playerData.getRum();
				playerData.setRum(0);
			}
		}

		if (rum > 0)
		{
			if (BuildingManager.Instance != null)
			{
				BuildingManager.Instance.RemoveRumFromStorages(rum);
			}
			if (onRumChanged != null)
				onRumChanged();
		}
	}

	/// <summary>
	/// Loose rum plus rum held in storages.
	/// </summary>
	internal int GetTotalRum()
	{
		int totalRum = playerData.getRum();
		if (BuildingManager.Instance != null)
		{
			totalRum += BuildingManager.Instance.GetRumAmountInStorages();
		}
		return totalRum;
	}

	internal int GetRumStorageSpace()
	{
		if (BuildingManager.Instance != null)
		{
			return BuildingManager.Instance.GetRumStorageSpace();
		}
		return 0;
	}

	#endregion

	/// <summary>
	/// The leader is ready once its respawn time is at or before the current server time.
	/// </summary>
	internal bool IsLeaderReady()
	{
		return LeaderManager.Instance.Leader_RespawnTime <= NetworkManager.GetServerTime();
	}

	#region skulls

	internal int GetSkulls()
	{
		return playerData.getSkulls();
	}

	/// <summary>
	/// The signed change decides which counter grows. Example: 100 to 130 adds 30 to skulls earned
	/// and tracks the gain; 130 to 90 adds 40 to skulls spent. The save is sent immediately here,
	/// unlike most setters.
	/// </summary>
	internal void SetSkulls(int value)
	{
		int oldValue = playerData.getSkulls();
		playerData.setSkulls(value);

		int increase = playerData.getSkulls() - oldValue;
		if (increase > 0)
		{
			playerData.setTotalSkullsEarned(playerData.getTotalSkullsEarned() + increase);
			TrackCurrencies.TrackSkullGain(increase);
		}
		else if (increase < 0)
		{
			playerData.setTotalSkullsSpent(playerData.getTotalSkullsSpent() + Mathf.Abs(increase));
		}

		SavePlayerData(true);

		CacheUpdateFrame = UnityEngine.Time.frameCount;
	}

	#endregion

	#region flags

	internal string GetFlag()
	{
		return playerData.getFlag();
	}

	internal void SetFlag(string value)
	{
		playerData.setFlag(value);
		SavePlayerData(false);

		CacheUpdateFrame = UnityEngine.Time.frameCount;
	}

	#endregion

	#region gems

	internal int GetGems()
	{
		return playerData.getGems();
	}

	/// <summary>
	/// The amount is added, except for SPENT, where it is subtracted and its absolute value goes to
	/// the spent total. PURCHASED also counts a purchase, BONUS changes only the balance, and the
	/// default branch adds to the earned total. Example: 50 SPENT from 200 leaves 150. Nothing
	/// clamps the balance at zero.
	/// </summary>
	internal void ChangeGems(int amount, GemChangeReason reason)
	{
		switch (reason)
		{
			case GemChangeReason.PURCHASED:
				playerData.setGems(playerData.getGems() + amount);
				playerData.setGemPurchases(playerData.getGemPurchases() + 1);
				break;
			case GemChangeReason.BONUS:
				playerData.setGems(playerData.getGems() + amount);
				break;
			case GemChangeReason.SPENT:
				playerData.setGems(playerData.getGems() - amount);
				playerData.setTotalGemsSpent(playerData.getTotalGemsSpent() + Mathf.Abs(amount));
				break;
			default:
				playerData.setGems(playerData.getGems() + amount);
				playerData.setTotalGemsEarned(playerData.getTotalGemsEarned() + amount);
				break;
		}
		SavePlayerData(false);
		CacheUpdateFrame = UnityEngine.Time.frameCount;
	}

	#endregion

	#region spins

	internal int GetSpins()
	{
		return playerData.getSpins();
	}

	/// <summary>
	/// Like SetSkulls: increases count as spins earned and decreases as spins used, with a delayed
	/// save.
	/// </summary>
	internal void SetSpins(int spins)
	{
		int oldSpins = playerData.getSpins();
		playerData.setSpins(spins);
		int difference = playerData.getSpins() - oldSpins;
		if (difference > 0)
		{
			playerData.setSpinsEarned(playerData.getSpinsEarned() + difference);
		}
		else if (difference < 0)
		{
			playerData.setSpinsUsed(playerData.getSpinsUsed() + Mathf.Abs(difference));
		}

		SavePlayerData(false);
		CacheUpdateFrame = UnityEngine.Time.frameCount;
	}

	#endregion

	#region invitation codes

	internal int GetInvitationCodes()
	{
		return playerData.getInvitationCodes();
	}

	internal void SetInvitationCodes(int value)
	{
		playerData.setInvitationCodes(value);
		SavePlayerData(false);
		CacheUpdateFrame = UnityEngine.Time.frameCount;
	}

	#endregion

	#region damage stats

	internal int GetDamageDealt()
	{
		return playerData.getDamageDealt();
	}

	internal void SetDamageDealt(int value)
	{
		playerData.setDamageDealt(value);
		SavePlayerData(false);
		CacheUpdateFrame = UnityEngine.Time.frameCount;
	}

	#endregion

	#region experience and levels

	internal int GetExperience()
	{
		return playerData.getExperience();
	}

	/// <summary>
	/// CheckLevelUp runs before the save, so any level-up changes go out in the same delayed save.
	/// </summary>
	internal void SetExperience(int value)
	{
		playerData.setExperience(value);
		CheckLevelUp();
		SavePlayerData(false);
		CacheUpdateFrame = UnityEngine.Time.frameCount;
	}

	internal int GetNextLevelExperience()
	{
		return nextLevelExperience;
	}

	internal void SetNextLevelExperience(int value)
	{
		nextLevelExperience = value;
	}

	/// <summary>
	/// Threshold of the current level, or 0 when that level is not in levelInfos.
	/// </summary>
	internal int GetCurrentLevelExperience()
	{
		if (levelInfos.ContainsKey(playerData.getLevel()))
		{
			return levelInfos[playerData.getLevel()].requiredExperience;
		}
		return 0;
	}

	internal int GetLevel()
	{
		return playerData.getLevel();
	}

	/// <summary>
	/// Also moves the next-level threshold when level+1 exists, so GetNextLevelExperience follows
	/// level changes.
	/// </summary>
	internal void SetLevel(int value)
	{
		playerData.setLevel(value);
		SavePlayerData(false);
		if (levelInfos.ContainsKey(value + 1))
		{
			SetNextLevelExperience(levelInfos[value + 1].requiredExperience);
		}
		CacheUpdateFrame = UnityEngine.Time.frameCount;
	}

	internal int GetLeague()
	{
		return playerData.getLeague();
	}

	internal void SetLeague(int value)
	{
		playerData.setLeague(value);
		SavePlayerData(false);
	}

	internal int GetStrongholdLevel()
	{
		return playerData.getStrongholdLevel();
	}

	internal void SetStrongholdLevel(int value)
	{
		playerData.setStrongholdLevel(value);
		SavePlayerData(false);
	}

	internal int GetConqueredColonies()
	{
		return playerData.getConqueredColonies();
	}

	internal void SetConqueredColonies(int value)
	{
		playerData.setConqueredColonies(value);
		SavePlayerData(false);
	}

	internal int GetCoins()
	{
		return playerData.getCoins();
	}

	internal void SetCoins(int value)
	{
		playerData.setCoins(value);
		SavePlayerData(false);
		CacheUpdateFrame = UnityEngine.Time.frameCount;
	}

	#endregion

	#region tribe info

	internal string GetTribeId()
	{
		return playerData.getTribeId();
	}

	/// <summary>
	/// Does not save; GetMyTribeInfo either fetches the new tribe or, for an empty id, clears the
	/// tribe info and notifies listeners.
	/// </summary>
	internal void SetTribeId(string gang)
	{
		playerData.setTribeId(gang);

		GetMyTribeInfo();
	}

	internal TribeBasicInfo GetMyTribe()
	{
		return playerData.getMyTribeInfo();
	}

	internal string GetMyTribeName()
	{
		return playerData.getTribeName();
	}

	internal void SetMyTribeName(string name)
	{
		playerData.setTribeName(name);
	}

	internal int GetMyTribeLevel()
	{
		return playerData.getTribeLevel();
	}

	internal void SetMyTribeLevel(int levels)
	{
		playerData.setTribeLevel(levels);
		Debug.Log("SetMyTribeLevel: " + playerData.getTribeLevel());
		SavePlayerData(false);
	}

	internal string GetPlayerId()
	{
		return playerData.getPlayerId();
	}

	internal int GetFriendsCount()
	{
		return friendsCount;
	}

	/// <summary>
	/// Plain string equality with the loaded player's id.
	/// </summary>
	internal bool IsItMe(string pid)
	{
		return GetPlayerId() == pid;
	}

	internal string GetFacebookID()
	{
		return playerData.getFacebookId();
	}

	#endregion

	#region others

	internal int GetUserLevel()
	{
		return playerData.getUserLevel();
	}

	internal void SetUserLevel(int value)
	{
		playerData.setUserLevel(value);
	}

	internal int GetClientVersion()
	{
		return playerData.getClientVersion();
	}

	internal void SetClientVersion(int version)
	{
		playerData.setClientVersion(version);
	}

	internal DateTime GetGoldOfferEndDate()
	{
		return playerData.getGoldOfferEndDate();
	}

	internal void SetGoldOfferEndDate(DateTime date)
	{
		playerData.setGoldOfferEndDate(date);
	}

	internal float GetGoldOfferBonus()
	{
		return playerData.getGoldOfferBonus();
	}

	/// <summary>
	/// Adds to the existing bonus rather than replacing it, unlike the potion and building bonus
	/// setters.
	/// </summary>
	internal void AddGoldOfferBonus(float value)
	{
		playerData.setGoldOfferBonus(playerData.getGoldOfferBonus() + value);
	}

	internal DateTime GetGoldPotionEndDate()
	{
		return playerData.getGoldPotionEndDate();
	}

	internal void SetGoldPotionEndDate(DateTime date)
	{
		playerData.setGoldPotionEndDate(date);
	}

	internal float GetGoldPotionBonus()
	{
		return playerData.getGoldPotionBonus();
	}

	internal void SetGoldPotionBonus(float value)
	{
		playerData.setGoldPotionBonus(value);
	}

	internal DateTime GetXpPotionEndDate()
	{
		return playerData.getXpPotionEndDate();
	}

	internal void SetXpPotionEndDate(DateTime date)
	{
		playerData.setXpPotionEndDate(date);
	}

	internal float GetXpPotionBonus()
	{
		return playerData.getXpPotionBonus();
	}

	internal void SetXpPotionBonus(float value)
	{
		playerData.setXpPotionBonus(value);
	}

	internal DateTime GetGoldBuildingEndDate()
	{
		return playerData.getGoldBuildingEndDate();
	}

	internal void SetGoldBuildingEndDate(DateTime date)
	{
		playerData.setGoldBuildingEndDate(date);
	}

	internal float GetGoldBuildingBonus()
	{
		return playerData.getGoldBuildingBonus();
	}

	internal void SetGoldBuildingBonus(float value)
	{
		playerData.setGoldBuildingBonus(value);
	}

	internal DateTime GetRumOfferEndDate()
	{
		return playerData.getRumOfferEndDate();
	}

	internal void SetRumOfferEndDate(DateTime date)
	{
		playerData.setRumOfferEndDate(date);
	}

	internal float GetRumOfferBonus()
	{
		return playerData.getRumOfferBonus();
	}

	internal void AddRumOfferBonus(float value)
	{
		playerData.setRumOfferBonus(playerData.getRumOfferBonus() + value);
	}

	internal DateTime GetRumPotionEndDate()
	{
		return playerData.getRumPotionEndDate();
	}

	internal void SetRumPotionEndDate(DateTime date)
	{
		playerData.setRumPotionEndDate(date);
	}

	internal float GetRumPotionBonus()
	{
		return playerData.getRumPotionBonus();
	}

	internal void SetRumPotionBonus(float value)
	{
		playerData.setRumPotionBonus(value);
	}

	internal DateTime GetRumBuildingEndDate()
	{
		return playerData.getRumBuildingEndDate();
	}

	internal void SetRumBuildingEndDate(DateTime date)
	{
		playerData.setRumBuildingEndDate(date);
	}

	internal float GetRumBuildingBonus()
	{
		return playerData.getRumBuildingBonus();
	}

	internal void SetRumBuildingBonus(float value)
	{
		playerData.setRumBuildingBonus(value);
	}

	internal string GetPlayerName()
	{
		return playerData.getName();
	}

	internal int GetEventScore()
	{
		return playerData.getEventScore();
	}

	internal int GetEventRank()
	{
		return playerData.getEventRank();
	}

	internal int GetEventRewardClaimed()
	{
		return playerData.getEventRewardClaimed();
	}

	internal void SetEventRewardClaimed(int value)
	{
		playerData.setEventRewardClaimed(value);
	}

	internal int GetEventAttacksWon()
	{
		return playerData.getEventAttacksWon();
	}

	internal int GetEventDefensesWon()
	{
		return playerData.getEventDefensesWon();
	}

	internal int GetEventTier()
	{
		return playerData.getEventTier();
	}

	internal int GetTotalGoldEarned()
	{
		return playerData.getTotalGoldEarned();
	}

	/// <summary>
	/// Setters from here on only write playerData; they neither save nor stamp CacheUpdateFrame.
	/// </summary>
	internal void SetTotalGoldEarned(int value)
	{
		playerData.setTotalGoldEarned(value);
	}

	internal int GetTotalGoldLooted()
	{
		return playerData.getTotalGoldLooted();
	}

	internal void SetTotalGoldLooted(int value)
	{
		playerData.setTotalGoldLooted(value);
	}

	internal int GetTotalGoldSpent()
	{
		return playerData.getTotalGoldSpent();
	}

	internal void SetTotalGoldSpent(int value)
	{
		playerData.setTotalGoldSpent(value);
	}

	internal int GetTotalRumEarned()
	{
		return playerData.getTotalRumEarned();
	}

	internal void SetTotalRumEarned(int value)
	{
		playerData.setTotalRumEarned(value);
	}

	internal int GetTotalRumLooted()
	{
		return playerData.getTotalRumLooted();
	}

	internal void SetTotalRumLooted(int value)
	{
		playerData.setTotalRumLooted(value);
	}

	internal int GetTotalRumSpent()
	{
		return playerData.getTotalRumSpent();
	}

	internal void SetTotalRumSpent(int value)
	{
		playerData.setTotalRumSpent(value);
	}

	internal int GetTotalSkullsEarned()
	{
		return playerData.getTotalSkullsEarned();
	}

	internal void SetTotalSkullsEarned(int value)
	{
		playerData.setTotalSkullsEarned(value);
	}

	internal int GetTotalSkullsLooted()
	{
		return playerData.getTotalSkullsLooted();
	}

	internal void SetTotalSkullsLooted(int value)
	{
		playerData.setTotalSkullsLooted(value);
	}

	internal int GetTotalSkullsSpent()
	{
		return playerData.getTotalSkullsSpent();
	}

	internal void SetTotalSkullsSpent(int value)
	{
		playerData.setTotalSkullsSpent(value);
	}

	internal int GetCardGamesPlayed()
	{
		return playerData.getCardGamesPlayed();
	}

	internal void SetCardGamesPlayed(int value)
	{
		playerData.setCardGamesPlayed(value);
	}

	internal string GetCardGameState()
	{
		return playerData.getCardGameState();
	}

	internal void SetCardGameState(string value)
	{
		playerData.setCardGameState(value);
	}

	internal float GetGoldCollectDeviation()
	{
		return playerData.getGoldCollectDeviation();
	}

	internal void SetGoldCollectDeviation(float value)
	{
		playerData.setGoldCollectDeviation(value);
	}

	internal float GetRumCollectDeviation()
	{
		return playerData.getRumCollectDeviation();
	}

	internal void SetRumCollectDeviation(float value)
	{
		playerData.setRumCollectDeviation(value);
	}

	internal float GetSkullCollectDeviation()
	{
		return playerData.getSkullCollectDeviation();
	}

	internal void SetSkullCollectDeviation(float value)
	{
		playerData.setSkullCollectDeviation(value);
	}

	internal int GetFriendStrongholdVisits()
	{
		return playerData.getFriendStrongholdVisits();
	}

	internal void SetFriendStrongholdVisits(int value)
	{
		playerData.setFriendStrongholdVisits(value);
	}

	internal int GetAttacksStarted()
	{
		return playerData.getAttacksStarted();
	}

	internal void SetAttacksStarted(int value)
	{
		playerData.setAttacksStarted(value);
	}

	internal int GetRaidsWon()
	{
		return playerData.getRaidsWon();
	}

	internal void SetRaidsWon(int value)
	{
		playerData.setRaidsWon(value);
	}

	internal int GetRaidsLost()
	{
		return playerData.getRaidsLost();
	}

	internal void SetRaidsLost(int value)
	{
		playerData.setRaidsLost(value);
	}

	internal int GetDefensesWon()
	{
		return playerData.getDefensesWon();
	}

	internal void SetDefensesWon(int value)
	{
		playerData.setDefensesWon(value);
	}

	internal int GetDefensesLost()
	{
		return playerData.getDefensesLost();
	}

	internal void SetDefensesLost(int value)
	{
		playerData.setDefensesLost(value);
	}

	internal int GetReplaysWatched()
	{
		return playerData.getReplaysWatched();
	}

	internal void SetReplaysWatched(int value)
	{
		playerData.setReplaysWatched(value);
	}

	internal int GetUnitsTrained()
	{
		return playerData.getUnitsTrained();
	}

	internal void SetUnitsTrained(int value)
	{
		playerData.setUnitsTrained(value);
	}

	internal DateTime GetLastDailyRewardDate()
	{
		return playerData.getLastDailyRewardDate();
	}

	internal void SetLastDailyRewardDate(DateTime date)
	{
		playerData.setLastDailyRewardDate(date);
	}

	internal int GetDailyRewardStreak()
	{
		return playerData.getDailyRewardStreak();
	}

	internal void SetDailyRewardStreak(int value)
	{
		playerData.setDailyRewardStreak(value);
	}

	internal int GetEventBuildingsUpgraded()
	{
		return playerData.getEventBuildingsUpgraded();
	}

	internal void SetEventBuildingsUpgraded(int value)
	{
		playerData.setEventBuildingsUpgraded(value);
	}

	internal int GetEventUnitsTrained()
	{
		return playerData.getEventUnitsTrained();
	}

	internal void SetEventUnitsTrained(int value)
	{
		playerData.setEventUnitsTrained(value);
	}

	internal int GetEventColoniesConquered()
	{
		return playerData.getEventColoniesConquered();
	}

	internal void SetEventColoniesConquered(int value)
	{
		playerData.setEventColoniesConquered(value);
	}

	internal int GetGemPurchases()
	{
		return playerData.getGemPurchases();
	}

	internal void SetGemPurchases(int value)
	{
		playerData.setGemPurchases(value);
	}

	internal int GetTotalGemsSpent()
	{
		return playerData.getTotalGemsSpent();
	}

	internal void SetTotalGemsSpent(int value)
	{
		playerData.setTotalGemsSpent(value);
	}

	internal int GetTotalGemsEarned()
	{
		return playerData.getTotalGemsEarned();
	}

	internal void SetTotalGemsEarned(int value)
	{
		playerData.setTotalGemsEarned(value);
	}

	internal int GetBalloonsPopped()
	{
		return playerData.getBalloonsPopped();
	}

	internal void SetBalloonsPopped(int value)
	{
		playerData.setBalloonsPopped(value);
	}

	internal int GetSeagullsPopped()
	{
		return playerData.getSeagullsPopped();
	}

	internal void SetSeagullsPopped(int value)
	{
		playerData.setSeagullsPopped(value);
	}

	internal int GetChestsOpened()
	{
		return playerData.getChestsOpened();
	}

	internal void SetChestsOpened(int value)
	{
		playerData.setChestsOpened(value);
	}

	internal int GetAdsWatched()
	{
		return playerData.getAdsWatched();
	}

	internal void SetAdsWatched(int value)
	{
		playerData.setAdsWatched(value);
	}

	internal int GetEventRaidsWon()
	{
		return playerData.getEventRaidsWon();
	}

	internal void SetEventRaidsWon(int value)
	{
		playerData.setEventRaidsWon(value);
	}

	internal int GetEventGoldLooted()
	{
		return playerData.getEventGoldLooted();
	}

	internal void SetEventGoldLooted(int value)
	{
		playerData.setEventGoldLooted(value);
	}

	internal int GetEventRumLooted()
	{
		return playerData.getEventRumLooted();
	}

	internal void SetEventRumLooted(int value)
	{
		playerData.setEventRumLooted(value);
	}

	internal int GetEventSkullsWon()
	{
		return playerData.getEventSkullsWon();
	}

	internal void SetEventSkullsWon(int value)
	{
		playerData.setEventSkullsWon(value);
	}

	internal int GetConsumablesDonated()
	{
		return playerData.ConsumablesDonated;
	}

	internal void SetConsumablesDonated(int value)
	{
		playerData.ConsumablesDonated = value;
	}

	internal int GetConsumablesRequested()
	{
		return playerData.getConsumablesRequested();
	}

	internal void SetConsumablesRequested(int value)
	{
		playerData.setConsumablesRequested(value);
	}

	internal int GetConsumablesReceived()
	{
		return playerData.getConsumablesReceived();
	}

	internal void SetConsumablesReceived(int value)
	{
		playerData.setConsumablesReceived(value);
	}

	internal int GetConsumablesUsed()
	{
		return playerData.getConsumablesUsed();
	}

	internal void SetConsumablesUsed(int value)
	{
		playerData.setConsumablesUsed(value);
	}

	internal int GetGangWarsPlayed()
	{
		return playerData.getGangWarsPlayed();
	}

	internal void SetGangWarsPlayed(int value)
	{
		playerData.setGangWarsPlayed(value);
	}

	internal int GetGangWarsWon()
	{
		return playerData.getGangWarsWon();
	}

	internal void SetGangWarsWon(int value)
	{
		playerData.setGangWarsWon(value);
	}

	internal int GetGangMessagesSent()
	{
		return playerData.getGangMessagesSent();
	}

	internal void SetGangMessagesSent(int value)
	{
		playerData.setGangMessagesSent(value);
	}

	internal int GetShieldsActivated()
	{
		return playerData.getShieldsActivated();
	}

	internal void SetShieldsActivated(int value)
	{
		playerData.setShieldsActivated(value);
	}

	internal int GetTournamentsPlayed()
	{
		return playerData.getTournamentsPlayed();
	}

	internal void SetTournamentsPlayed(int value)
	{
		playerData.setTournamentsPlayed(value);
	}

	internal int GetTournamentsWon()
	{
		return playerData.getTournamentsWon();
	}

	internal void SetTournamentsWon(int value)
	{
		playerData.setTournamentsWon(value);
	}

	internal int GetCardGamesWon()
	{
		return playerData.getCardGamesWon();
	}

	internal void SetCardGamesWon(int value)
	{
		playerData.setCardGamesWon(value);
	}

	internal int GetTutorialStage()
	{
		return playerData.getTutorialStage();
	}

	/// <summary>
	/// Unlike the neighboring stat setters, this one queues a save.
	/// </summary>
	internal void SetTutorialStage(int value)
	{
		playerData.setTutorialStage(value);
		SavePlayerData(false);
	}

	internal DateTime GetShieldEndDate()
	{
		return playerData.getShieldEndDate();
	}

	internal int GetVipLevel()
	{
		return playerData.getVipLevel();
	}

	internal void SetVipLevel(int value)
	{
		playerData.setVipLevel(value);
	}

	internal int GetVipPoints()
	{
		return playerData.getVipPoints();
	}

	internal bool IsMusicOn()
	{
		return playerData.getMusicOn();
	}

	internal void SetMusicOn(bool value)
	{
		playerData.setMusicOn(value);
	}

	internal bool IsSoundOn()
	{
		return playerData.getSoundOn();
	}

	internal void SetSoundOn(bool value)
	{
		playerData.setSoundOn(value);
	}

	internal bool IsNotificationsOn()
	{
		return playerData.getNotificationsOn();
	}

	internal void SetNotificationsOn(bool value)
	{
		playerData.setNotificationsOn(value);
	}

	internal bool IsVibrationOn()
	{
		return playerData.getVibrationOn();
	}

	internal void SetVibrationOn(bool value)
	{
		playerData.setVibrationOn(value);
	}

	internal int GetRatingPromptCount()
	{
		return playerData.getRatingPromptCount();
	}

	internal void SetRatingPromptCount(int value)
	{
		playerData.setRatingPromptCount(value);
	}

	internal int GetRatingLastLevel()
	{
		return playerData.getRatingLastLevel();
	}

	internal void SetRatingLastLevel(int value)
	{
		playerData.setRatingLastLevel(value);
	}

	internal int GetRatingDeclines()
	{
		return playerData.getRatingDeclines();
	}

	internal void SetRatingDeclines(int value)
	{
		playerData.setRatingDeclines(value);
	}

	internal bool GetInitRating()
	{
		return playerData.initRating;
	}

	/// <summary>
	/// OnPlayerDataLoaded sets this when the record has no avatar field.
	/// </summary>
	internal void SetInitRating(bool value)
	{
		playerData.initRating = value;
	}

	internal List<string> GetGangInvitations()
	{
		return playerData.getGangInvitations();
	}

	internal int GetGangJoinRequestCount()
	{
		return gangJoinRequestCount;
	}

	/// <summary>
	/// Set from the gang join requests response by OnGangJoinRequestsLoaded.
	/// </summary>
	internal void SetGangJoinRequestCount(int value)
	{
		gangJoinRequestCount = value;
	}

	internal string GetUniqueId()
	{
		return playerData.getUniqueId();
	}

	internal string GetProfileData()
	{
		return playerData.getProfileData();
	}

	internal string GetReferralCode()
	{
		return playerData.getReferralCode();
	}

	internal DateTime GetMessagesLastSeenTime()
	{
		return playerData.getMessagesLastSeenTime();
	}

	internal void SetMessagesLastSeenTime(DateTime date)
	{
		playerData.setMessagesLastSeenTime(date);
	}

	#endregion

	/// <summary>
	/// A second copy destroys itself, so only the first survives; that one persists across scene
	/// loads, adds the call-state bridge and waits for the network queue before loading anything.
	/// </summary>
	void Awake()
	{
		if (_instance)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}

		ToolKit.DontDestroyOnLoad(gameObject);
		_instance = this;
		Debug.Log(StringTable.Get(-1075474693) + name + StringTable.Get(-1075474740));

		gameObject.AddComponent<CallStateBridge>();

		NetworkManager.OnNetworkQueueRetrieved += OnPlayerCredentialReceived;
	}

	/// <summary>
	/// Resets level data, then starts every document, player and parameter request in sequence,
	/// then starts the waiting coroutines and, when online, the polling loops. levelInfos is
	/// created before LoadLevelConfig so its callback has a dictionary to fill.
	/// </summary>
	void OnPlayerCredentialReceived()
	{
		levelInfos = new Dictionary<int, PlayerLevelInfo>();
		LoadLevelConfig();
		LeaderManager.Instance.LoadConfig();
		Debug.Log(StringTable.Get(-1075494976));
		LoadPlayer();
		colonyDatas = new List<ColonyData>();
		Debug.Log(StringTable.Get(-1075496906));
		// Runs against whatever playerData holds at this moment; OnPlayerDataLoaded sets level and
		// experience later without rechecking.
		CheckLevelUp();
		Debug.Log(StringTable.Get(-1075496854));
		LoadStoreConfig();
		Debug.Log(StringTable.Get(-1075496871));
		LoadAppParameters();
		LoadPartParameters();
		LoadItemsDocument();
		Debug.Log(StringTable.Get(-1075496820));

		StartCoroutine(ShowLoadingScreenWhenReady());
		StartCoroutine(WaitForPlayerAndStartGame());
		// Friend request polling starts only once and only online; PollGangInvitations and
		// PollChat guard against duplicates themselves.
		if (!notificationsPollStarted && !NetworkManager.m_OfflineMode)
		{
			StartCoroutine(PollFriendRequests());
		}

		if (!NetworkManager.m_OfflineMode)
		{
			StartCoroutine(PollGangInvitations());
			StartCoroutine(PollChat());
		}

		Debug.Log(StringTable.Get(-1075496731));
	}

	void Start()
	{
		SocialManager.onAuthenticated += AuthenticatedEvent;
		SocialManager.onFriendsLoaded += FriendsLoadedEvent;
	}

	/// <summary>
	/// Waits frame by frame until the GUI manager exists, then shows its loading screen.
	/// </summary>
	IEnumerator ShowLoadingScreenWhenReady()
	{
		while (GUIManager.Instance == null)
		{
			yield return new WaitForEndOfFrame();
		}
		GUIManager.Instance.ShowLoadingScreen();
	}

	/// <summary>
	/// Waits for a player id, then for missions to exist and finish loading, then for the tutorial
	/// manager, and starts tutorial loading if nothing has started it. Only then does it start the
	/// game and request game parameters.
	/// </summary>
	IEnumerator WaitForPlayerAndStartGame()
	{
		while (GetPlayerId() == string.Empty)
		{
			yield return new WaitForEndOfFrame();
		}
		while (MissionManager.Instance == null)
		{
			yield return new WaitForEndOfFrame();
		}
		while (!MissionManager.Instance.DoneLoading)
		{
			yield return new WaitForEndOfFrame();
		}
		while (TutorialsManager.Instance == null)
		{
			yield return new WaitForEndOfFrame();
		}
		if (!TutorialsManager.Instance.m_LoadingStarted)
		{
			Debug.Log(StringTable.Get(-1075495674));
			TutorialsManager.Instance.LoadTutorialProgress();
		}
		StartGame();
		LoadGameParameters();
	}

	/// <summary>
	/// Stops all coroutines, so a save waiting in DelayedSave is dropped. A duplicate destroyed in
	/// Awake leaves the real _instance in place.
	/// </summary>
	void OnDestroy()
	{
		NetworkManager.OnNetworkQueueRetrieved -= OnPlayerCredentialReceived;
		SocialManager.onAuthenticated -= AuthenticatedEvent;
		SocialManager.onFriendsLoaded -= FriendsLoadedEvent;

		StopAllCoroutines();
		onPlayerLoaded = null;

		if (_instance == this) _instance = null;
	}

	/// <summary>
	/// Retries every half second through Invoke until tutorials are WAITING or ALL_COMPLETED, then
	/// hands over to TutorialsManager.
	/// </summary>
	private void StartGame()
	{
		if (TutorialsManager.Instance.ManagerMode == TutorialsManager.Mode.WAITING
			|| TutorialsManager.Instance.ManagerMode == TutorialsManager.Mode.ALL_COMPLETED)
		{
			Debug.LogWarning("[TROUBLESHOOTING] start tutorials!");
			TutorialsManager.Instance.StartGame();
			return;
		}
		Debug.Log(name + " is still waiting for tutorials to load");
		Invoke("StartGame", 0.5f);
	}

	/// <summary>
	/// Eight cached parameter requests; every response goes to OnGameParameterLoaded, which tells
	/// them apart by the key field inside the response.
	/// </summary>
	private void LoadGameParameters()
	{
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075496625), OnGameParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075496532), OnGameParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075496527), OnGameParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075496546), OnGameParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075496477), OnGameParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075496502), OnGameParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075496402), OnGameParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075496416), OnGameParameterLoaded, true));
	}

	private void OnGameParameterLoaded(string jsonstring)
	{
		// Unity's overloaded comparison is true once this object is destroyed, so late callbacks
		// after a restart return here.
		if (this == null)
		{
			return;
		}
		JSONObject jsonObj = new JSONObject(jsonstring);
		string keyField = StringTable.Get(-1075475127);
		string valueField = StringTable.Get(-1075474625);
		// Responses without a key, without a value, or with a null value are ignored. A matching
		// key overwrites its field, and unmatched keys change nothing.
		if (jsonObj.HasField(keyField) && jsonObj.HasField(valueField) && !jsonObj[valueField].IsNull)
		{
			string key = jsonObj[keyField].str;
			if (key == StringTable.Get(-1075496625))
			{
				jsonObj.GetField(ref cardGameAdReward, valueField);
			}
			if (key == StringTable.Get(-1075496527))
			{
				jsonObj.GetField(ref balloonGemReward, valueField);
			}
			if (key == StringTable.Get(-1075496546))
			{
				jsonObj.GetField(ref seagullGemReward, valueField);
			}
			if (key == StringTable.Get(-1075496477))
			{
				jsonObj.GetField(ref chestSkullChance, valueField);
			}
			if (key == StringTable.Get(-1075496532))
			{
				// This key's value is a number of seconds that replaces the shared polling delay.
				float seconds = jsonObj[valueField].f;
				delayForUpdateCache = new WaitForSeconds(seconds);
			}
			if (key == StringTable.Get(-1075496402))
			{
				jsonObj.GetField(ref parameterFloatA, valueField);
			}
			if (key == StringTable.Get(-1075496416))
			{
				jsonObj.GetField(ref parameterFloatB, valueField);
			}
		}
	}

	private void AuthenticatedEvent()
	{
	}

	private void FriendsLoadedEvent()
	{
	}

	/// <summary>
	/// Does nothing; OnPlayerDataLoaded calls it when social login is already done.
	/// </summary>
	private void HandleAuthenticated()
	{
	}

	public void AddSocialIdToPlayer(string id)
	{
	}

	public void DeclineSocialAccount(string id)
	{
	}

	private void HandleFriendsLoaded()
	{
	}

	#region colony data

	/// <summary>
	/// Replaces the colony list only when the response holds a non-empty colonies array; an empty
	/// or missing array leaves the old list. Each field is applied only when present, so absent
	/// fields keep ColonyData's defaults.
	/// </summary>
	public void OnColoniesLoaded(string data)
	{
		JSONObject jsonObject = new JSONObject(data);
		if (jsonObject == null || jsonObject.Count <= 0)
		{
			return;
		}
		JSONObject colonies = jsonObject.GetField(StringTable.Get(-1075496390));
		if (!colonies || colonies.list == null || colonies.list.Count == 0)
		{
			Debug.LogWarning(StringTable.Get(-1075496437));
			return;
		}
		// Because the list is cleared first and each colony is added only at the end of its loop
		// step, UnlockColony below does not find the colony being parsed; it only records the id.
		colonyDatas.Clear();
		for (int i = 0; i < colonies.list.Count; i++)
		{
			JSONObject colonyJson = colonies[i];
			if (!colonyJson)
			{
				continue;
			}
			ColonyData colony = new ColonyData();
			string colonyId = string.Empty;
			string difficulty = string.Empty;
			int income = 0;
			int sceneId = 0;
			bool conquered = false;
			bool unlocked = false;
			int stars = 0;
			int percentage = 0;
			int rumLooted = 0;
			int goldLooted = 0;
			int tries = 0;
			if (colonyJson.GetField(ref colonyId, StringTable.Get(-1075474902)))
			{
				colony.ColonyId = colonyId;
			}
			if (colonyJson.GetField(ref difficulty, StringTable.Get(-1075496427)))
			{
				eColonyDifficulty parsedDifficulty = eColonyDifficulty.EASY;
				// An unparsable difficulty leaves the colony's default difficulty in place.
				if (ToolKit.TryParseEnum<eColonyDifficulty>(ref parsedDifficulty, difficulty))
				{
					colony.Difficulty = parsedDifficulty;
				}
			}
			if (colonyJson.GetField(ref income, StringTable.Get(-1075496348)))
			{
				colony.Income = income;
			}
			if (colonyJson.GetField(ref sceneId, StringTable.Get(-1075496325)))
			{
				colony.SceneId = sceneId;
			}
			if (colonyJson.GetField(ref conquered, StringTable.Get(-1075496376)))
			{
				colony.IsConquered = conquered;
				if (colony.IsConquered)
				{
					UnlockColony(colony.ColonyId);
				}
			}
			if (colonyJson.GetField(ref unlocked, StringTable.Get(-1075496360)))
			{
				colony.IsUnlocked = unlocked;
				if (colony.IsUnlocked)
				{
					UnlockColony(colony.ColonyId);
				}
			}
			if (colonyJson.GetField(ref stars, StringTable.Get(-1075471876)))
			{
				colony.Stars = stars;
			}
			if (colonyJson.GetField(ref percentage, StringTable.Get(-1075496279)))
			{
				colony.Percentage = percentage;
			}
			if (colonyJson.GetField(ref rumLooted, StringTable.Get(-1075496264)))
			{
				colony.RumLooted = rumLooted;
			}
			if (colonyJson.GetField(ref goldLooted, StringTable.Get(-1075496309)))
			{
				colony.GoldLooted = goldLooted;
			}
			if (colonyJson.GetField(ref tries, StringTable.Get(-1075496299)))
			{
				colony.Tries = tries;
			}
			colonyDatas.Add(colony);
		}
	}

	/// <summary>
	/// The URL is a fixed prefix plus the player id; the response goes to OnColoniesLoaded.
	/// </summary>
	public void LoadColonies()
	{
		NetworkManager.Instance.Send_Request(new ColoniesRequest(StringTable.Get(-1075447259) + Instance.GetPlayerId(), OnColoniesLoaded, false));
	}

	/// <summary>
	/// Stores the hash before parsing. Each payload entry needs a string level key; gold and rum
	/// default to 0, and QuabefenAppParameters.OverridePveData may change them before they are
	/// stored under that key.
	/// </summary>
	void OnPveDataLoaded(string json, string hash)
	{
		pveConfigHash = (ObscuredString)hash;
		JSONObject jsonObj = new JSONObject(json);

		if (jsonObj == null)
		{
			return;
		}

		JSONObject payload = jsonObj.GetField(StringTable.Get(-1075474340));

		if (!payload || payload.list == null)
		{
			return;
		}

		for (int i = 0; i < payload.list.Count; i++)
		{
			JSONObject aLevel = payload.list[i];
			if (!aLevel)
			{
				continue;
			}

			JSONObject levelWrapper = aLevel.GetField(StringTable.Get(-1075496215));

			if (levelWrapper && levelWrapper.IsString)
			{
				PveLevelData pveLevelData = new PveLevelData();
				aLevel.GetField(ref pveLevelData.goldAmount, "gold", 0);
				aLevel.GetField(ref pveLevelData.rumAmount, "rum", 0);

				QuabefenAppParameters.OverridePveData(levelWrapper.str, pveLevelData);
				offlinePveRewards.Add(levelWrapper.str, pveLevelData);
			}
		}
	}

	internal void LoadOfflinePveData()
	{
		NetworkManager.Instance.Send_Request(new DocumentRequest(StringTable.Get(-1075496194), OnPveDataLoaded, false));
	}

	/// <summary>
	/// Null when no rewards were loaded for the key.
	/// </summary>
	internal PveLevelData GetLevelPveData(string levelKey)
	{
		if (offlinePveRewards.ContainsKey(levelKey))
		{
			return offlinePveRewards[levelKey];
		}
		return null;
	}

	internal List<ColonyData> GetColoniesData()
	{
		return colonyDatas;
	}

	/// <summary>
	/// Maps EASY to 3, MEDIUM to 4 and HARD to 5; any other value gives 3.
	/// </summary>
	int DifficultyId(eColonyDifficulty difficulty, int index)
	{
		int value = 3;
		switch (difficulty)
		{
			case eColonyDifficulty.EASY:
				value = 3;
				break;
			case eColonyDifficulty.MEDIUM:
				value = 4;
				break;
			case eColonyDifficulty.HARD:
				value = 5;
				break;
		}
		return value;
	}

	/// <summary>
	/// 0, 1 and 2 map to EASY, MEDIUM and HARD; any other index falls back to EASY.
	/// </summary>
	eColonyDifficulty DifficultyForIndex(int index)
	{
		switch (index)
		{
			case 0:
				return eColonyDifficulty.EASY;
			case 1:
				return eColonyDifficulty.MEDIUM;
			case 2:
				return eColonyDifficulty.HARD;
		}
		return eColonyDifficulty.EASY;
	}

	/// <summary>
	/// Returns the first colony with the id, resending it if its scene index changed. Otherwise it
	/// creates a record with no income, stars or tries. Only an unlocked new colony is also created
	/// on the server, with the same keys RefreshColonyData writes; a locked one exists only
	/// locally.
	/// </summary>
	internal ColonyData GetColonyData(string sceneName, string colonyId, int difficulty, bool unlocked)
	{
		int sceneId = BuildScenes.Instance.GetIndexOfLevel(sceneName);
		eColonyDifficulty diff = DifficultyForIndex(difficulty);
		foreach (ColonyData c in colonyDatas.Where(colony => colony.ColonyId == colonyId))
		{
			if (c.SceneId != sceneId)
			{
				c.SceneId = sceneId;
				RefreshColonyData(c);
			}
			return c;
		}
		ColonyData newColonyData = new ColonyData(0, colonyId, diff, sceneId, unlocked, false, 0, 0, 0);
		if (unlocked)
		{
			JSONObject newColonyJSON = new JSONObject(JSONObject.Type.OBJECT);
			newColonyJSON.AddField(StringTable.Get(-1075474902), colonyId);
			newColonyJSON.AddField(StringTable.Get(-1075496427), diff.ToString());
			newColonyJSON.AddField(StringTable.Get(-1075496348), 0);
			newColonyJSON.AddField(StringTable.Get(-1075496325), sceneId);
			newColonyJSON.AddField(StringTable.Get(-1075496360), unlocked);
			newColonyJSON.AddField(StringTable.Get(-1075496376), false);
			newColonyJSON.AddField(StringTable.Get(-1075496279), 0);
			newColonyJSON.AddField(StringTable.Get(-1075471876), 0);
			newColonyJSON.AddField(StringTable.Get(-1075496309), 0);
			newColonyJSON.AddField(StringTable.Get(-1075496264), 0);
			newColonyJSON.AddField(StringTable.Get(-1075496299), 0);
			Hashtable parameters = new Hashtable();
			parameters.Add(StringTable.Get(-1075474902), Instance.GetPlayerId());
			parameters.Add(StringTable.Get(-1075474340), newColonyJSON.Print(false));
			NetworkManager.Instance.Send_Request(new CreateColonyRequest(parameters, null, false));
		}
		colonyDatas.Add(newColonyData);
		return newColonyData;
	}

	internal void ClearColonyDatas()
	{
		colonyDatas.Clear();
	}

	/// <summary>
	/// Sends every colony field under the same keys OnColoniesLoaded reads, with no callback, so
	/// the server copy tracks the local one.
	/// </summary>
	internal void RefreshColonyData(ColonyData targetData)
	{
		JSONObject colonyJson = new JSONObject(JSONObject.Type.OBJECT);
		colonyJson.AddField(StringTable.Get(-1075474902), targetData.ColonyId);
		colonyJson.AddField(StringTable.Get(-1075496427), targetData.Difficulty.ToString());
		colonyJson.AddField(StringTable.Get(-1075496348), targetData.Income);
		colonyJson.AddField(StringTable.Get(-1075496325), targetData.SceneId);
		colonyJson.AddField(StringTable.Get(-1075496360), targetData.IsUnlocked);
		colonyJson.AddField(StringTable.Get(-1075496376), targetData.IsConquered);
		colonyJson.AddField(StringTable.Get(-1075496279), targetData.Percentage);
		colonyJson.AddField(StringTable.Get(-1075471876), targetData.Stars);
		colonyJson.AddField(StringTable.Get(-1075496309), targetData.GoldLooted);
		colonyJson.AddField(StringTable.Get(-1075496264), targetData.RumLooted);
		colonyJson.AddField(StringTable.Get(-1075496299), targetData.Tries);
		Hashtable parameters = new Hashtable();
		parameters.Add(StringTable.Get(-1075474902), Instance.GetPlayerId());
		parameters.Add(StringTable.Get(-1075474340), colonyJson.Print(false));
		NetworkManager.Instance.Send_Request(new UpdateColonyRequest(targetData.ColonyId, parameters, null, false));
	}

	#endregion

	#region level config

	internal void LoadLevelConfig()
	{
		NetworkManager.Instance.Send_Request(new DocumentRequest(StringTable.Get(-1075496242), OnLevelConfigLoaded, false));
	}

	/// <summary>
	/// Keeps the document hash, then parses the payload.
	/// </summary>
	private void OnLevelConfigLoaded(string data, string hash)
	{
		levelConfigHash = (ObscuredString)hash;
		ParseLevelConfig(new JSONObject(data));
	}

	/// <summary>
	/// Merges levels into levelInfos by level number, so a later entry for the same level
	/// overwrites an earlier one. Missing fields keep PlayerLevelInfo's defaults, and the colony
	/// cap is set to 2 for every level.
	/// </summary>
	private void ParseLevelConfig(JSONObject jsonObject)
	{
		if (jsonObject == null)
		{
			Debug.LogError(name + StringTable.Get(-1075496226));
			return;
		}
		JSONObject payload = jsonObject.GetField(StringTable.Get(-1075496144));
		if (!payload || payload.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < payload.list.Count; i++)
		{
			JSONObject levelJson = payload.list[i];
			if (!levelJson)
			{
				continue;
			}
			PlayerLevelInfo info = new PlayerLevelInfo();
			levelJson.GetField(ref info.level, StringTable.Get(-1075504981));
			levelJson.GetField(ref info.requiredExperience, StringTable.Get(-1075496191));
			levelJson.GetField(ref info.league, StringTable.Get(-1075496176));
			levelJson.GetField(ref info.goldReward, StringTable.Get(-1075496067));
			levelJson.GetField(ref info.rumReward, StringTable.Get(-1075496116));
			levelJson.GetField(ref info.skullsReward, StringTable.Get(-1075496100));
			info.maxColonies = 2;
			levelInfos[info.level] = info;
		}
	}

	/// <summary>
	/// Raises one level at a time so each level's rewards are granted. Example: level 3 with 550
	/// experience and thresholds 400, 500 and 700 for levels 4, 5 and 6 raises to 4, then 5, and
	/// stops at 6. A gap in level numbers also stops it.
	/// </summary>
	internal void CheckLevelUp()
	{
		int currentLevel = GetLevel();
		int nextLevel = currentLevel + 1;
		while (levelInfos.ContainsKey(nextLevel) && levelInfos[nextLevel].requiredExperience <= GetExperience())
		{
			RaiseLevel(nextLevel);
			nextLevel++;
		}
	}

	/// <summary>
	/// SetLevel comes first so the next-level threshold moves. Level 1 gives no rewards. Rewards
	/// are added with keepOverflow false, so gold or rum that does not fit is lost. The popup is
	/// shown now only inside the stronghold outside the map; otherwise it waits for
	/// ShowPendingLevelUp.
	/// </summary>
	internal void RaiseLevel(int level)
	{
		if (!levelInfos.ContainsKey(level))
		{
			Debug.LogError(StringTable.Get(-1075496023) + level);
			return;
		}
		PlayerLevelInfo info = levelInfos[level];
		SetLevel(level);
		if (level > 1)
		{
			AddGold(info.goldReward, false);
			AddRum(info.rumReward, false);
			SetSkulls(GetSkulls() + info.skullsReward);
			if (CurrentLevel.LevelType != LevelType.STRONGHOLD)
			{
				pendingLevelUpPopup = true;
			}
			else if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.MAP)
			{
				pendingLevelUpPopup = true;
			}
			else
			{
				ShowLevelUpPanel(info);
			}
			Debug.Log(StringTable.Get(-1075496016) + level
				+ StringTable.Get(-1075496035) + info.goldReward
				+ StringTable.Get(-1075495963) + info.rumReward
				+ StringTable.Get(-1075495944) + info.skullsReward
				+ StringTable.Get(-1075495992) + GetNextLevelExperience()
				+ StringTable.Get(-1075472639));
			EventManager.Instance.AddAPIEvent(PirateEventCreator.ReachedLevel(PirateEventCreator.LevelUpType.PlayerLevel, level, info.skullsReward, info.goldReward, info.rumReward));
		}
	}

	/// <summary>
	/// The level text uses GetLevel, which already holds the new level because RaiseLevel calls
	/// SetLevel first.
	/// </summary>
	void ShowLevelUpPanel(PlayerLevelInfo info)
	{
		UIPanel levelUp = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.LEVEL_UP, true);
		if (levelUp)
		{
			LevelUpWindow levelUpScreen = levelUp.GetComponent<LevelUpWindow>();
			if (levelUpScreen)
			{
				levelUpScreen.SetLevelText(Language.Get(StringTable.Get(-1075495983), StringTable.Get(-1075460689)) + GetLevel());
				levelUpScreen.HandleRewards(info.goldReward, info.rumReward, info.skullsReward);
			}
		}
	}

	#endregion

	#region player data

	/// <summary>
	/// Device id first, then three ways to reach a player record. Offline: a record from LocalDB,
	/// otherwise a new player request. Online with a GUID device id: that id, unless it is already
	/// loaded. Online otherwise: the user_data file, or a new player request.
	/// </summary>
	internal void LoadPlayer()
	{
		if (!string.IsNullOrEmpty(NetworkManager.Instance.GetDeviceId()))
		{
			playerData.setUniqueId(NetworkManager.Instance.GetDeviceId());
		}
		if (NetworkManager.m_OfflineMode)
		{
			if (LocalDB.HasKey(StringTable.Get(-1075502020)))
			{
				Debug.Log(name + StringTable.Get(-1075502065));
				// The stored string is wrapped as the id field of a new JSON object, the same
				// shape a server record has.
				JSONObject playerObj = new JSONObject(JSONObject.Type.OBJECT);
				playerObj.AddField(StringTable.Get(-1075478232), LocalDB.LoadString(StringTable.Get(-1075502020)));
				OnPlayerRecordLoaded(playerObj.ToString());
			}
			else
			{
				Debug.Log(name + StringTable.Get(-1075501967));
				NetworkManager.Instance.Send_Request(new NewPlayerRequest(OnPlayerRecordLoaded, true));
			}
		}
		else
		{
			string deviceId = NetworkManager.Instance.GetDeviceId();
			if (NetworkManager.IsValidGUID(deviceId))
			{
				if (playerData.getPlayerId() == deviceId)
				{
					Debug.Log(name + StringTable.Get(-1075501896));
					return;
				}
				Debug.Log(name + StringTable.Get(-1075501930) + deviceId);
				// Builds a record string around the device id and passes it on as if it had
				// arrived from the server.
				OnPlayerRecordLoaded(StringTable.Get(-1075501884) + deviceId + StringTable.Get(-1075501788));
			}
			else
			{
				Debug.LogError(name + StringTable.Get(-1075501761));
				string localPath = Path.Combine(UnityEngine.Application.persistentDataPath, "user_data");
				if (File.Exists(localPath))
				{
					Debug.Log(name + StringTable.Get(-1075501697));
					OnPlayerRecordLoaded(File.ReadAllText(localPath));
				}
				else
				{
					Debug.Log(name + StringTable.Get(-1075501744));
					NetworkManager.Instance.Send_Request(new NewPlayerRequest(OnPlayerRecordLoaded, true));
				}
			}
		}
	}

	/// <summary>
	/// A record without a string id is dropped. The record goes to user_data only when no file
	/// exists, so the first one received stays there. Then the full player data is requested by
	/// that id.
	/// </summary>
	private void OnPlayerRecordLoaded(string data)
	{
		JSONObject record = new JSONObject(data);
		if (!record)
		{
			return;
		}
		JSONObject idNode = record.GetField(StringTable.Get(-1075478232));
		if (!idNode || !idNode.IsString)
		{
			Debug.LogWarning(StringTable.Get(-1075501648));
			return;
		}
		string localPath = Path.Combine(UnityEngine.Application.persistentDataPath, "user_data");
		if (!File.Exists(localPath))
		{
			Debug.Log(StringTable.Get(-1075501672) + localPath);
			File.WriteAllText(localPath, record.Print(false));
		}
		NetworkManager.Instance.Send_Request(new PlayerDataRequest(idNode.str, OnPlayerDataLoaded, true));
	}

	/// <summary>
	/// Uses the same en-US culture SavePlayerData uses to write dates; unparsable text gives
	/// DateTime.MinValue.
	/// </summary>
	private DateTime ParseDate(string text)
	{
		DateTime value = DateTime.MinValue;
		DateTime.TryParse(text, new CultureInfo("en-US"), DateTimeStyles.None, out value);
		return value;
	}

	/// <summary>
	/// Turns the server's player record into a fresh playerData, then starts the requests that
	/// depend on a loaded player and raises onPlayerLoaded.
	/// </summary>
	private void OnPlayerDataLoaded(string playerInfo)
	{
		Debug.Log(StringTable.Get(-1075501598));
		JSONObject playerObject = new JSONObject(playerInfo);
		if (playerObject == null)
		{
			Debug.LogError(StringTable.Get(-1075501612));
			// An unparsable record quits the application instead of continuing with empty data.
			UnityEngine.Application.Quit();
			return;
		}

		JSONObject errorNode = playerObject.GetField(StringTable.Get(-1075454527));
		if (errorNode)
		{
			Debug.LogError(name + StringTable.Get(-1075501518) + errorNode.str);
			return;
		}

		int dataVersion = -1;
		playerObject.GetField(ref dataVersion, StringTable.Get(-1075474490));
		JSONObject idNode = playerObject.GetField(StringTable.Get(-1075478232));
		if (idNode == null || !idNode.IsString)
		{
			idNode = playerObject.GetField(StringTable.Get(-1075472192));
		}
		// With no usable id under either key, the cached record is deleted, tutorials are forced
		// to restart, and a new player is requested; because the file is gone,
		// OnPlayerRecordLoaded writes the new record.
		if (idNode == null || !idNode.IsString)
		{
			Debug.LogError(StringTable.Get(-1075501552));
			string localPath = Path.Combine(UnityEngine.Application.persistentDataPath, "user_data");
			if (File.Exists(localPath))
			{
				File.Delete(localPath);
			}
			TutorialsManager.Instance.ForcedStart = true;
			NetworkManager.Instance.Send_Request(new NewPlayerRequest(OnPlayerRecordLoaded, true));
			return;
		}

		// Replacing playerData drops everything set on the old object, including the unique id set
		// in LoadPlayer, which is set again further down. Colonies and PvE data are requested
		// right after the id is set because their requests use GetPlayerId.
		playerData = new PlayerData();
		playerData.setPlayerId(idNode.str);
		LoadColonies();
		LoadOfflinePveData();

		// Fields missing from the record leave these at 0.
		int gold = 0, rum = 0, skulls = 0, gems = 0, spins = 0;
		playerObject.GetField(ref gold, "gold");
		playerObject.GetField(ref rum, "rum");
		playerObject.GetField(ref skulls, StringTable.Get(-1075460572));
		playerObject.GetField(ref gems, StringTable.Get(-1075501481));
		playerObject.GetField(ref spins, StringTable.Get(-1075501398));
		playerData.setGold(gold);
		playerData.setRum(rum);
		playerData.setSkulls(skulls);
		playerData.setGems(gems);
		playerData.setSpins(spins);

		int level = 0, experience = 0;
		playerObject.GetField(ref level, StringTable.Get(-1075504981));
		playerObject.GetField(ref experience, StringTable.Get(-1075501432));
		playerData.setLevel(level);
		playerData.setExperience(experience);
		// Only the next-level threshold is set here; CheckLevelUp does not run, so a record
		// holding enough experience stays at its stored level.
		if (levelInfos.ContainsKey(level + 1))
		{
			SetNextLevelExperience(levelInfos[level + 1].requiredExperience);
		}

		// Each of these setters runs only when GetField reports that its field was found.
		int intValue = 0;
		if (playerObject.GetField(ref intValue, StringTable.Get(-1075501437), 0))
		{
			playerData.setFavoriteUnit((UnitTypes)intValue);
		}
		if (playerObject.GetField(ref intValue, StringTable.Get(-1075501418), 0))
		{
			playerData.setLeaderLevel(intValue);
		}
		if (playerObject.GetField(ref intValue, StringTable.Get(-1075501338), 0))
		{
			playerData.setLeaderExperience(intValue);
		}
		if (playerObject.GetField(ref intValue, StringTable.Get(-1075501363), 0))
		{
			playerData.setLeaderSkinId(intValue);
		}
		if (playerObject.GetField(ref intValue, StringTable.Get(-1075501356), 0))
		{
			playerData.setActiveTalentLevel(intValue);
		}
		if (playerObject.GetField(ref intValue, StringTable.Get(-1075501255), 0))
		{
			playerData.setPassiveTalentLevel(intValue);
		}
		if (playerObject.GetField(ref intValue, StringTable.Get(-1075501281), 0))
		{
			playerData.setLeaderRank(intValue);
		}

		JSONObject nameNode = playerObject.GetField(StringTable.Get(-1075478483));
		if (nameNode && nameNode.IsString)
		{
			playerData.setName(nameNode.str);
		}

		int league = 0;
		if (playerObject.GetField(ref league, StringTable.Get(-1075496176), 0))
		{
			playerData.setLeague(league);
		}

		// Profile data is read only from data version 8 on; dataVersion stays -1 when the record
		// has no version.
		if (dataVersion >= 8)
		{
			JSONObject profileNode = playerObject.GetField(StringTable.Get(-1075501214));
			if (profileNode && profileNode.IsString)
			{
				playerData.setProfileData(profileNode.str);
			}
		}

		// Dates are parsed with ParseDate; a missing date keeps PlayerData's default.
		JSONObject dateNode = playerObject.GetField(StringTable.Get(-1075501197));
		if (dateNode && dateNode.IsString)
		{
			playerData.setRumOfferEndDate(ParseDate(dateNode.str));
		}
		dateNode = playerObject.GetField(StringTable.Get(-1075501220));
		if (dateNode && dateNode.IsString)
		{
			playerData.setGoldOfferEndDate(ParseDate(dateNode.str));
		}

		// Bonuses missing from the record are stored as 0.
		float goldOfferBonus = 0f, rumOfferBonus = 0f;
		playerObject.GetField(ref goldOfferBonus, StringTable.Get(-1075501144));
		playerObject.GetField(ref rumOfferBonus, StringTable.Get(-1075501128));
		playerData.setGoldOfferBonus(goldOfferBonus);
		playerData.setRumOfferBonus(rumOfferBonus);

		dateNode = playerObject.GetField(StringTable.Get(-1075501175));
		if (dateNode && dateNode.IsString)
		{
			playerData.setRumBuildingEndDate(ParseDate(dateNode.str));
		}
		dateNode = playerObject.GetField(StringTable.Get(-1075501166));
		if (dateNode && dateNode.IsString)
		{
			playerData.setGoldBuildingEndDate(ParseDate(dateNode.str));
		}

		float goldBuildingBonus = 0f, rumBuildingBonus = 0f;
		playerObject.GetField(ref goldBuildingBonus, StringTable.Get(-1075501066));
		playerObject.GetField(ref rumBuildingBonus, StringTable.Get(-1075501090));
		playerData.setGoldBuildingBonus(goldBuildingBonus);
		playerData.setRumBuildingBonus(rumBuildingBonus);

		dateNode = playerObject.GetField(StringTable.Get(-1075503065));
		if (dateNode && dateNode.IsString)
		{
			playerData.setRumPotionEndDate(ParseDate(dateNode.str));
		}
		dateNode = playerObject.GetField(StringTable.Get(-1075503090));
		if (dateNode && dateNode.IsString)
		{
			playerData.setGoldPotionEndDate(ParseDate(dateNode.str));
		}
		dateNode = playerObject.GetField(StringTable.Get(-1075503088));
		if (dateNode && dateNode.IsString)
		{
			playerData.setXpPotionEndDate(ParseDate(dateNode.str));
		}

		float goldPotionBonus = 0f, rumPotionBonus = 0f, xpPotionBonus = 0f;
		playerObject.GetField(ref goldPotionBonus, StringTable.Get(-1075502986));
		playerObject.GetField(ref rumPotionBonus, StringTable.Get(-1075503012));
		playerObject.GetField(ref xpPotionBonus, StringTable.Get(-1075502933));
		playerData.setGoldPotionBonus(goldPotionBonus);
		playerData.setRumPotionBonus(rumPotionBonus);
		playerData.setXpPotionBonus(xpPotionBonus);

		float skullCollectDeviation = 0f;
		playerObject.GetField(ref skullCollectDeviation, StringTable.Get(-1075502963));
		playerData.setSkullCollectDeviation(skullCollectDeviation);

		int raidsWon = 0, raidsLost = 0;
		playerObject.GetField(ref raidsWon, StringTable.Get(-1075502949));
		playerObject.GetField(ref raidsLost, StringTable.Get(-1075502876));
		playerData.setRaidsWon(raidsWon);
		playerData.setRaidsLost(raidsLost);

		int defensesWon = 0, conqueredColonies = 0, coins = 0, tribeLevel = 0;
		playerObject.GetField(ref defensesWon, StringTable.Get(-1075502899));
		playerObject.GetField(ref conqueredColonies, StringTable.Get(-1075502886));
		playerObject.GetField(ref coins, StringTable.Get(-1075471892));
		playerObject.GetField(ref tribeLevel, StringTable.Get(-1075502815));
		playerData.setDefensesWon(defensesWon);
		playerData.setConqueredColonies(conqueredColonies);
		playerData.setCoins(coins);
		playerData.setTribeLevel(tribeLevel);

		int tutorialStage = 0;
		playerObject.GetField(ref tutorialStage, StringTable.Get(-1075502835));
		playerData.setTutorialStage(tutorialStage);

		dateNode = playerObject.GetField(StringTable.Get(-1075502822));
		if (dateNode && dateNode.IsString)
		{
			playerData.setLastDailyRewardDate(ParseDate(dateNode.str));
		}

		string statusMessage = string.Empty;
		string cardGameState = string.Empty;
		playerObject.GetField(ref statusMessage, StringTable.Get(-1075502749));
		playerObject.GetField(ref cardGameState, StringTable.Get(-1075502770));
		playerData.setStatusMessage(statusMessage);
		playerData.setCardGameState(cardGameState);

		int vipLevel = 0, vipPoints = 0;
		playerObject.GetField(ref vipLevel, StringTable.Get(-1075502767));
		playerObject.GetField(ref vipPoints, StringTable.Get(-1075502667));
		playerData.setVipLevel(vipLevel);
		playerData.setVipPoints(vipPoints);

		// Invitation ids are appended to the new playerData's list; entries that are not strings
		// are skipped.
		JSONObject invitations = playerObject.GetField(StringTable.Get(-1075502696));
		if (invitations && invitations.Count > 0)
		{
			for (int i = 0; i < invitations.list.Count; i++)
			{
				JSONObject invitation = invitations.list[i];
				if (!invitation || !invitation.IsString)
				{
					continue;
				}
				playerData.getGangInvitations().Add(invitation.str);
			}
		}

		// The current language is used when the field is missing; an empty value falls back to a
		// fixed default language key. ApplyLanguage may switch the language and the main font.
		string language = Language.CurrentLanguageString();
		playerObject.GetField(ref language, StringTable.Get(-1075502614));
		if (string.IsNullOrEmpty(language))
		{
			playerData.setLanguage(StringTable.Get(-1075502593));
		}
		else
		{
			playerData.setLanguage(language);
		}
		ApplyLanguage(playerData.getLanguage());

		// With an event score in the record, event times are requested from cache. Without one,
		// and past tutorial stage 1, stats are fetched first and OnEventStatsLoaded then requests
		// the times.
		if (playerObject.HasField(StringTable.Get(-1075454155)))
		{
			playerData.setEventScore((int)playerObject[StringTable.Get(-1075454155)].n);
			RequestEventTimes(true);
		}
		else if (playerData.getTutorialStage() > 1)
		{
			NetworkManager.Instance.Send_Request(new PlayerStatsRequest(Instance.GetPlayerId(), OnEventStatsLoaded, null, false));
		}
		// Missing event fields reset to defaults: rank -1, and tier, wins and claimed reward 0.
		if (playerObject.HasField(StringTable.Get(-1075502602)))
		{
			playerData.setEventRank((int)playerObject[StringTable.Get(-1075502602)].n);
		}
		else
		{
			playerData.setEventRank(-1);
		}
		if (playerObject.HasField(StringTable.Get(-1075502649)))
		{
			playerData.setEventTier((int)playerObject[StringTable.Get(-1075502649)].n);
		}
		else
		{
			playerData.setEventTier(0);
		}
		if (playerObject.HasField(StringTable.Get(-1075502639)))
		{
			playerData.setEventAttacksWon((int)playerObject[StringTable.Get(-1075502639)].n);
		}
		else
		{
			playerData.setEventAttacksWon(0);
		}
		if (playerObject.HasField(StringTable.Get(-1075502531)))
		{
			playerData.setEventDefensesWon((int)playerObject[StringTable.Get(-1075502531)].n);
		}
		else
		{
			playerData.setEventDefensesWon(0);
		}
		if (playerObject.HasField(StringTable.Get(-1075502583)))
		{
			playerData.setEventRewardClaimed((int)playerObject[StringTable.Get(-1075502583)].n);
		}
		else
		{
			playerData.setEventRewardClaimed(0);
		}

		if (playerObject.HasField(StringTable.Get(-1075502567)))
		{
			playerData.setAvatarId(playerObject[StringTable.Get(-1075502567)].str);
		}
		else
		{
			// A record without an avatar also marks the rating prompt for initialization.
			playerData.setAvatarId(string.Empty);
			SetInitRating(true);
		}

		if (playerObject.HasField(StringTable.Get(-1075502496)))
		{
			playerData.setOfflineProgress(playerObject[StringTable.Get(-1075502496)].b);
		}
		else
		{
			playerData.setOfflineProgress(false);
		}

		if (playerObject.HasField(StringTable.Get(-1075502520)) && playerObject[StringTable.Get(-1075502520)].IsString)
		{
			playerData.setReferralCode(playerObject[StringTable.Get(-1075502520)].str);
		}

		string flag = string.Empty;
		playerObject.GetField(ref flag, StringTable.Get(-1075502502));
		playerData.setFlag(flag);

		if (playerObject.HasField(StringTable.Get(-1075502425)) && playerObject[StringTable.Get(-1075502425)].IsString)
		{
			playerData.setMessagesLastSeenTime(NetworkManager.StringToData(playerObject[StringTable.Get(-1075502425)].str));
		}
		else
		{
			playerData.setMessagesLastSeenTime(DateTime.MinValue);
		}

		if (SocialManager.Instance.IsAuthenticated())
		{
			HandleAuthenticated();
		}

		if (SocialManager.Instance.IsFriendsLoaded())
		{
			HandleFriendsLoaded();
		}

		// SetTribeId starts a tribe info request; GetMyTribeInfo runs again at the end of this
		// method.
		JSONObject tribeNode = playerObject.GetField(StringTable.Get(-1075467592));
		if (tribeNode && tribeNode.IsString)
		{
			SetTribeId(tribeNode.str);
		}

		JSONObject facebookNode = playerObject.GetField(StringTable.Get(-1075502453));
		if (facebookNode && facebookNode.IsString)
		{
			// The social id is stored Base64 encoded; SavePlayerData encodes it the same way.
			playerData.setFacebookId(NetworkManager.Base64Decode(facebookNode.str));
		}

		JSONObject tribeNameNode = playerObject.GetField(StringTable.Get(-1075502443));
		if (tribeNameNode && tribeNameNode.IsString)
		{
			playerData.setTribeName(tribeNameNode.str);
		}

		// Stronghold level and session count default to 1 when missing.
		int strongholdLevel = 1;
		playerObject.GetField(ref strongholdLevel, StringTable.Get(-1075502361));
		playerData.setStrongholdLevel(strongholdLevel);

		int sessionCount = 1;
		playerObject.GetField(ref sessionCount, StringTable.Get(-1075502345));

		// Age in whole days from the creation date to server time, or -1 if the date is missing or
		// unparsable. Example: created 10.5 days ago gives 10, because the cast drops the
		// fraction.
		int strongholdAgeDays = -1;
		JSONObject createdNode = playerObject.GetField(StringTable.Get(-1075502398));
		if (createdNode && createdNode.IsString)
		{
			DateTime createdAt = NetworkManager.GetServerTime();
			if (DateTime.TryParse(createdNode.str, out createdAt))
			{
				strongholdAgeDays = (int)(NetworkManager.GetServerTime() - createdAt).TotalDays;
			}
		}

		// Without a stored end date the shield ends now, so the player starts unshielded.
		JSONObject shieldNode = playerObject.GetField(StringTable.Get(-1075502384));
		if (shieldNode && shieldNode.IsString)
		{
			playerData.setShieldEndDate(NetworkManager.StringToData(shieldNode.str));
		}
		else
		{
			playerData.setShieldEndDate(NetworkManager.GetServerTime());
		}

		// Unique id priority: the record's value, then the device id, then a newly generated GUID.
		JSONObject uniqueIdNode = playerObject.GetField(StringTable.Get(-1075502297));
		if (uniqueIdNode && uniqueIdNode.IsString)
		{
			playerData.setUniqueId(uniqueIdNode.str);
		}
		else if (!string.IsNullOrEmpty(NetworkManager.Instance.GetDeviceId()))
		{
			playerData.setUniqueId(NetworkManager.Instance.GetDeviceId());
		}
		else
		{
			playerData.setUniqueId(Guid.NewGuid().ToString());
		}

		int loginStreak = 0;
		playerObject.GetField(ref loginStreak, StringTable.Get(-1075502282));
		playerData.setLoginStreak(loginStreak);

		DateTime lastShieldAttackTime = DateTime.MinValue;
		JSONObject lastAttackNode = playerObject.GetField(StringTable.Get(-1075502307));
		if (lastAttackNode && lastAttackNode.IsString)
		{
			DateTime.TryParse(lastAttackNode.str, new CultureInfo("en-US"), DateTimeStyles.None, out lastShieldAttackTime);
		}
		// DateTime.MinValue when the record has no parsable time.
		playerData.setLastShieldAttackTime(lastShieldAttackTime);

		// An unparsable event name leaves NONE; ResetEventCountersIfChanged compares this value
		// with the current event.
		JSONObject eventNode = playerObject.GetField(StringTable.Get(-1075502236));
		if (eventNode && eventNode.IsString)
		{
			eEventType lastEvent = eEventType.NONE;
			ToolKit.TryParseEnum<eEventType>(ref lastEvent, eventNode.str);
			playerData.setLastEvent(lastEvent);
		}

		// A missing count becomes 0. Either way, -1 tells UpdateFreePremiumBuildings to use the
		// stored count.
		if (playerObject.HasField(StringTable.Get(-1075502217)))
		{
			premiumBuildingUnlockCount = (int)playerObject[StringTable.Get(-1075502217)].n;
			UpdateFreePremiumBuildings(-1);
		}
		else
		{
			premiumBuildingUnlockCount = 0;
			UpdateFreePremiumBuildings(-1);
		}

		// Session count and stronghold age feed come-back notifications, event tracking and the
		// event creator.
		NotificationManager.Instance.ScheduleComeBackNotifications(sessionCount, strongholdAgeDays);
		EventManager.Instance.SessionCount = sessionCount;
		PirateEventCreator.StrongholdAgeDays = strongholdAgeDays;
		Debug.Log(StringTable.Get(-1075502270) + playerData.getPlayerId()
			+ StringTable.Get(-1075502166) + playerData.getName()
			+ StringTable.Get(-1075502155) + strongholdAgeDays
			+ StringTable.Get(-1075502178) + sessionCount);

		// ReadPartFields reads more fields from the same record before onPlayerLoaded subscribers
		// run.
		ReadPartFields(playerObject);
		if (onPlayerLoaded != null)
		{
			onPlayerLoaded();
		}

		NetworkManager.Instance.Send_Request(new CardSheetRequest(Instance.GetPlayerId(), OnCardSheetLoaded));
		NGAnalyticsSender.playerLoaded = true;

		// initializeFacebook
		FacebookCombo.setAppVersion(StringTable.Get(-1075502081));
		FacebookCombo.init();

		FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SSO_ONLY);

		// Subscribes every time a record loads.
		FacebookManager.sessionOpenedEvent += OnFacebookSessionOpened;

		// The friends list is requested only online, as a cached request with parameters 0 and 100
		// and 180 passed as its cache setting.
		if (!NetworkManager.m_OfflineMode)
		{
			Hashtable parameters = new Hashtable();
			parameters.Add(StringTable.Get(-1075502144), 0);
			parameters.Add(StringTable.Get(-1075502124), 100);
			NetworkManager.Instance.Send_Request(new CachedApiRequest(StringTable.Get(-1075502096) + GetPlayerId(), parameters, OnFriendsLoaded, true, 180));
		}

		GetMyTribeInfo();
	}

	#endregion

	#region tribe

	/// <summary>
	/// Fetches tribe info for a non-empty tribe id. Otherwise it stores default info and notifies
	/// onMyTribeLoaded right away, so listeners run in both cases.
	/// </summary>
	public void GetMyTribeInfo()
	{
		if (GetTribeId() != string.Empty)
		{
			NetworkManager.Instance.Send_Request(new GangRequest(GetTribeId(), true, OnMyTribeInfoLoaded));
		}
		else
		{
			playerData.setMyTribeInfo(default(TribeBasicInfo));
			if (onMyTribeLoaded != null)
			{
				onMyTribeLoaded();
			}
		}
	}

	/// <summary>
	/// Stores score and rank when present, then requests cached event times.
	/// </summary>
	private void OnEventStatsLoaded(string data)
	{
		JSONObject jsonObj = new JSONObject(data);
		if (jsonObj.HasField(StringTable.Get(-1075454155)))
		{
			playerData.setEventScore((int)jsonObj[StringTable.Get(-1075454155)].n);
		}
		if (jsonObj.HasField(StringTable.Get(-1075502602)))
		{
			playerData.setEventRank((int)jsonObj[StringTable.Get(-1075502602)].n);
		}
		RequestEventTimes(true);
	}

	/// <summary>
	/// Empty responses and responses arriving after destruction are ignored without notifying
	/// listeners.
	/// </summary>
	private void OnMyTribeInfoLoaded(string jsonString)
	{
		if (this == null || string.IsNullOrEmpty(jsonString))
		{
			return;
		}
		JSONObject gangJson = new JSONObject(jsonString);

		TribeBasicInfo info = new TribeBasicInfo(gangJson);

		playerData.setMyTribeInfo(info);
		if (onMyTribeLoaded != null)
		{
			onMyTribeLoaded();
		}
	}

	internal void RequestMyGang()
	{
		if (!string.IsNullOrEmpty(GetPlayerId()))
		{
			NetworkManager.Instance.Send_Request(new PlayerGangRequest(GetPlayerId(), false, OnMyGangLoaded));
		}
	}

	/// <summary>
	/// A fixed sentinel response is ignored; otherwise any tribe id in the response is applied and
	/// tribe listeners are notified.
	/// </summary>
	private void OnMyGangLoaded(string dataString)
	{
		if (this == null || dataString == StringTable.Get(-1075449030))
		{
			return;
		}
		JSONObject jsonObject = new JSONObject(dataString);
		if (jsonObject.HasField(StringTable.Get(-1075467592)))
		{
			SetTribeId(jsonObject[StringTable.Get(-1075467592)].str);
			playerData.setTribeId(GetTribeId());
		}
		if (onMyTribeLoaded != null)
		{
			onMyTribeLoaded();
		}
	}

	#endregion

	#region events

	/// <summary>
	/// Resets the first-request flag so the next start-time answer is treated as the current event.
	/// </summary>
	internal void RequestEventTimes(bool cached)
	{
		isFirstEventStartRequest = true;
		RequestEventEndTime(cached);
		RequestEventStartTime(cached);
	}

	/// <summary>
	/// Sends only when no end-time request is in flight, and keeps the request id for
	/// deduplication.
	/// </summary>
	internal void RequestEventEndTime(bool cached)
	{
		if (eventEndRequestId == -1)
		{
			eventEndRequestId = NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075499992), OnEventEndTimeLoaded, cached));
		}
	}

	/// <summary>
	/// Drops a " UTC" suffix before parsing and converts the result to universal time; with no
	/// value field the end time becomes now. A sentinel response returns before the request id is
	/// reset.
	/// </summary>
	internal void OnEventEndTimeLoaded(string data)
	{
		if (data == StringTable.Get(-1075472516))
		{
			return;
		}
		JSONObject jsonObj = new JSONObject(data);
		if (jsonObj[StringTable.Get(-1075474625)] != null)
		{
			eventEndTime = Convert.ToDateTime(jsonObj[StringTable.Get(-1075474625)].str.Replace(" UTC", string.Empty)).ToUniversalTime();
		}
		else
		{
			eventEndTime = NetworkManager.GetServerTime().ToUniversalTime();
		}
		eventEndRequestId = -1;
	}

	internal void RequestEventStartTime(bool cached)
	{
		if (eventStartRequestId == -1)
		{
			eventStartRequestId = NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075499982), OnEventStartTimeLoaded, cached));
		}
	}

	/// <summary>
	/// The first answer after RequestEventTimes sets the current start and clears the next one;
	/// later answers set only the next start.
	/// </summary>
	internal void OnEventStartTimeLoaded(string data)
	{
		if (data == StringTable.Get(-1075472516))
		{
			return;
		}
		JSONObject jsonObj = new JSONObject(data);
		if (jsonObj[StringTable.Get(-1075474625)] != null)
		{
			DateTime startTime = Convert.ToDateTime(jsonObj[StringTable.Get(-1075474625)].str.Replace(" UTC", string.Empty)).ToUniversalTime();
			if (isFirstEventStartRequest)
			{
				currentEventStartTime = startTime;
				nextEventStartTime = DateTime.MaxValue;
				isFirstEventStartRequest = false;
			}
			else
			{
				nextEventStartTime = startTime;
			}
		}
		eventStartRequestId = -1;
	}

	/// <summary>
	/// Moves to the next event: re-fetches stats and the enabled flag, clears and re-requests the
	/// end time, and promotes the next start to the current start. Example: a next start known for
	/// a later day becomes the current start, and the next start returns to MaxValue.
	/// </summary>
	internal void RefreshEvent()
	{
		if (eventStatsRequestId == -1)
		{
			eventStatsRequestId = NetworkManager.Instance.Send_Request(new PlayerEventStatsRequest(GetPlayerId(), OnEventStatsRefreshed, null, false));
		}
		if (eventEnabledRequestId == -1)
		{
			eventEnabledRequestId = NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075500010), OnEventEnabledLoaded, false));
		}
		eventEndTime = DateTime.MaxValue;
		RequestEventEndTime(false);
		currentEventStartTime = nextEventStartTime;
		nextEventStartTime = DateTime.MaxValue;
	}

	/// <summary>
	/// Same defaults as on load when fields are missing: rank -1, everything else 0.
	/// </summary>
	private void OnEventStatsRefreshed(string data)
	{
		if (data == StringTable.Get(-1075472516))
		{
			return;
		}
		JSONObject jsonObj = new JSONObject(data);
		if (jsonObj.IsNull)
		{
			Debug.LogError(StringTable.Get(-1075499909));
			return;
		}
		if (jsonObj.HasField(StringTable.Get(-1075454155)))
		{
			playerData.setEventScore((int)jsonObj[StringTable.Get(-1075454155)].n);
		}
		if (jsonObj.HasField(StringTable.Get(-1075502602)))
		{
			playerData.setEventRank((int)jsonObj[StringTable.Get(-1075502602)].n);
		}
		else
		{
			playerData.setEventRank(-1);
		}
		if (jsonObj.HasField(StringTable.Get(-1075502649)))
		{
			playerData.setEventTier((int)jsonObj[StringTable.Get(-1075502649)].n);
		}
		else
		{
			playerData.setEventTier(0);
		}
		if (jsonObj.HasField(StringTable.Get(-1075502639)))
		{
			playerData.setEventAttacksWon((int)jsonObj[StringTable.Get(-1075502639)].n);
		}
		else
		{
			playerData.setEventAttacksWon(0);
		}
		if (jsonObj.HasField(StringTable.Get(-1075502531)))
		{
			playerData.setEventDefensesWon((int)jsonObj[StringTable.Get(-1075502531)].n);
		}
		else
		{
			playerData.setEventDefensesWon(0);
		}
		if (jsonObj.HasField(StringTable.Get(-1075502583)))
		{
			playerData.setEventRewardClaimed((int)jsonObj[StringTable.Get(-1075502583)].n);
		}
		else
		{
			playerData.setEventRewardClaimed(0);
		}
		eventStatsRequestId = -1;
	}

	/// <summary>
	/// Defaults to disabled, so a response without the value field turns events off.
	/// </summary>
	private void OnEventEnabledLoaded(string data)
	{
		JSONObject jsonObj = new JSONObject(data);
		eventEnabled = false;
		jsonObj.GetField(ref eventEnabled, StringTable.Get(-1075474625));
		eventEnabledRequestId = -1;
	}

	#endregion

	#region online and friends

	/// <summary>
	/// Offline, it first syncs the clock and then the player. Online, it posts an online marker and
	/// starts the polling loops, which guard against duplicates.
	/// </summary>
	internal void GoOnline()
	{
		if (NetworkManager.m_OfflineMode)
		{
			NetworkManager.Instance.Send_Request(new ServerTimeRequest(StringTable.Get(-1075499857), null, OnServerTimeLoaded, false));
		}
		else
		{
			JSONObject onlineJson = new JSONObject(JSONObject.Type.OBJECT);
			onlineJson.AddField(StringTable.Get(-1075477118), Instance.GetPlayerId());
			Hashtable parameters = new Hashtable();
			parameters.Add(StringTable.Get(-1075474340), onlineJson.Print(false));
			NetworkManager.Instance.Send_Request(new ApiRequest(StringTable.Get(-1075499869) + Instance.GetPlayerId(), parameters, OnOnlineDataSaved, false));
			if (!notificationsPollStarted)
			{
				StartCoroutine(PollFriendRequests());
			}
			StartCoroutine(PollGangInvitations());
			StartCoroutine(PollChat());
		}
	}

	/// <summary>
	/// A missing or non-string time keeps the UI offline. Otherwise the local game clock is shifted
	/// by the server offset and the player is synced.
	/// </summary>
	private void OnServerTimeLoaded(string data)
	{
		JSONObject jsonObj = new JSONObject(data);
		if (jsonObj == null)
		{
			GUIManager.Instance.SetOnlineMode(false);
			return;
		}
		JSONObject timeNode = jsonObj.GetField(StringTable.Get(-1075499890));
		if (!timeNode || !timeNode.IsString)
		{
			GUIManager.Instance.SetOnlineMode(false);
			return;
		}
		DateTime localTime = DateTime.UtcNow;
		DateTime serverTime = NetworkManager.StringToData(timeNode.str);
		TimeSpan difference = NetworkManager.Instance.GetTimeDiff(serverTime, localTime);
		LocalGame.SyncTime(difference);
		NetworkManager.Instance.Send_Request(new SyncPlayerRequest(GetPlayerId(), OnPlayerSynced));
	}

	private void OnPlayerSynced(string data)
	{
		// Offline mode is turned off before the response is checked, so a response without coins
		// still leaves the game online.
		NetworkManager.m_OfflineMode = false;
		JSONObject jsonObj = new JSONObject(data);
		int coins = 0;
		if (jsonObj && jsonObj.GetField(ref coins, StringTable.Get(-1075471892)))
		{
			SetCoins(coins);
		}
	}

	private void OnOnlineDataSaved(string data)
	{
		// After the online marker is saved, the friends list is reloaded.
		LoadFriends(string.Empty);
	}

	internal bool IsFriend(string id)
	{
		if (players == null)
		{
			return false;
		}
		return players.ContainsKey(id);
	}

	/// <summary>
	/// The argument is ignored; the signature lets this method serve as a response callback
	/// directly. Does nothing in offline mode.
	/// </summary>
	internal void LoadFriends(string unused)
	{
		if (this == null)
		{
			return;
		}

		if (!NetworkManager.m_OfflineMode)
		{
			Hashtable parameters = new Hashtable();
			parameters.Add(StringTable.Get(-1075502144), 0);
			parameters.Add(StringTable.Get(-1075502124), 100);
			NetworkManager.Instance.Send_Request(new ApiRequest(StringTable.Get(-1075502096) + GetPlayerId(), parameters, OnFriendsLoaded, true));
		}
	}

	/// <summary>
	/// Rebuilds the friends dictionary from scratch, skipping entries without an id, updates the
	/// friend count and notifies listeners.
	/// </summary>
	private void OnFriendsLoaded(string data)
	{
		if (this == null)
		{
			return;
		}
		Debug.Log(StringTable.Get(-1075499901));
		players = new Dictionary<string, PlayerInfo>();
		JSONObject jsonObjectInfo = new JSONObject(data);

		if (jsonObjectInfo.HasField(StringTable.Get(-1075499783))
			&& jsonObjectInfo[StringTable.Get(-1075499783)].isContainer)
		{
			foreach (JSONObject player in jsonObjectInfo[StringTable.Get(-1075499783)].list)
			{
				if (player[StringTable.Get(-1075472192)] == null)
				{
					continue;
				}
				string playerId = player[StringTable.Get(-1075472192)].str;
				players.Add(playerId, new PlayerInfo(playerId, player));
			}
		}
		friendsCount = players.Count();

		if (onFriendsListLoaded != null)
		{
			onFriendsListLoaded();
		}
	}

	/// <summary>
	/// Returns a new list each call, empty before friends load.
	/// </summary>
	internal List<PlayerInfo> GetFriends()
	{
		if (players == null)
		{
			return new List<PlayerInfo>();
		}
		return players.Values.ToList<PlayerInfo>();
	}

	/// <summary>
	/// Linear search over friends; returns PlayerInfo's default value when the id is not found.
	/// </summary>
	internal PlayerInfo GetFriendById(string id)
	{
		if (players != null)
		{
			foreach (PlayerInfo player in players.Values)
			{
				if (player.id == id)
				{
					return player;
				}
			}
		}
		return default(PlayerInfo);
	}

	/// <summary>
	/// Endless loop: waits until no request is running, the stronghold is shown and a player
	/// exists, then loads requests and friends and waits for the shared delay.
	/// </summary>
	private IEnumerator PollFriendRequests()
	{
		notificationsPollStarted = true;
		while (true)
		{
			while (isLoadingFriendRequests
				|| GUIManager.Instance.GetCurrentLevelType() != LevelType.STRONGHOLD
				|| string.IsNullOrEmpty(GetPlayerId()))
			{
				yield return null;
			}
			// Checked after each wait because the manager can be destroyed during a restart while
			// this loop is idle.
			if (this == null)
			{
				yield break;
			}
			LoadFriendRequests(string.Empty);
			LoadFriends(string.Empty);
			yield return delayForUpdateCache;
		}
	}

	internal void LoadFriendRequests(string unused)
	{
		if (this == null)
		{
			return;
		}
		// At most one request at a time; the flag stays set until OnFriendRequestsLoaded.
		if (!isLoadingFriendRequests)
		{
			isLoadingFriendRequests = true;
			NetworkManager.Instance.Send_Request(new ApiRequest(StringTable.Get(-1075499825) + Instance.GetPlayerId(), null, OnFriendRequestsLoaded, false));
			Debug.LogWarning(StringTable.Get(-1075499817));
		}
	}

	/// <summary>
	/// Endless loop that asks for the player's gang invitations when there is no tribe, or for join
	/// requests to the tribe otherwise. The loading flag stays set until the matching callback
	/// clears it.
	/// </summary>
	private IEnumerator PollGangInvitations()
	{
		if (gangPollStarted)
		{
			yield break;
		}
		gangPollStarted = true;
		while (true)
		{
			while (isLoadingGangInvitations
				|| GUIManager.Instance.GetCurrentLevelType() != LevelType.STRONGHOLD
				|| string.IsNullOrEmpty(GetPlayerId())
				|| GetGangInvitations() == null)
			{
				yield return null;
			}
			if (this == null)
			{
				yield break;
			}
			isLoadingGangInvitations = true;
			if (string.IsNullOrEmpty(GetTribeId()))
			{
				NetworkManager.Instance.Send_Request(new ApiRequest(StringTable.Get(-1075495641) + GetPlayerId() + StringTable.Get(-1075495628), null, OnGangInvitationsLoaded, false));
			}
			else
			{
				NetworkManager.Instance.Send_Request(new GangRequest(GetTribeId(), false, OnGangJoinRequestsLoaded));
			}
			yield return delayForUpdateCache;
		}
	}

	internal ChatMessageCountHandler GetChatMessageCountHandler()
	{
		return chatMessageCountHandler;
	}

	/// <summary>
	/// Creating the handlers marks the chat loop as running. The gang chat count is polled only
	/// when there is a tribe; the player's own count is polled every round.
	/// </summary>
	private IEnumerator PollChat()
	{
		if (chatMessageCountHandler != null)
		{
			yield break;
		}
		chatMessageCountHandler = new ChatMessageCountHandler();
		chatTimestampHandler = new ChatTimestampHandler();
		ChatTimestampHandler.Initialize();
		while (true)
		{
			while (GUIManager.Instance.GetCurrentLevelType() != LevelType.STRONGHOLD
				|| string.IsNullOrEmpty(GetPlayerId()))
			{
				yield return null;
			}
			if (GetTribeId() != string.Empty)
			{
				string gangPollUrl = string.Format(StringTable.Get(-1075495603), GetPlayerId(), GetTribeId(), GetMyTribeName());
				NetworkManager.Instance.Send_Request(new ApiRequest(gangPollUrl, null, chatMessageCountHandler.OnGangPollCompleted, false));
			}
			NetworkManager.Instance.Send_Request(new ApiRequest(StringTable.Get(-1075495505) + GetPlayerId(), null, chatMessageCountHandler.OnPlayerPollCompleted, false));
			yield return delayForUpdateCache;
		}
	}

	/// <summary>
	/// Rebuilds both request lists whenever the response holds a requests container, sorting by
	/// whether the local player sent each one. A friend involved in any pending request is removed
	/// locally and the friends list is reloaded.
	/// </summary>
	private void OnFriendRequestsLoaded(string data)
	{
		if (this == null)
		{
			return;
		}
		bool refreshFriends = false;
		JSONObject jo = new JSONObject(data);
		if (jo.HasField(StringTable.Get(-1075499724)) && jo[StringTable.Get(-1075499724)].isContainer)
		{
			int count = jo[StringTable.Get(-1075499724)].list.Count;
			incomingFriendRequests.Clear();
			sentFriendRequests.Clear();
			if (count > 0)
			{
				foreach (JSONObject requestJson in jo[StringTable.Get(-1075499724)].list)
				{
					FriendRequest request = new FriendRequest();
					if (requestJson.HasField(StringTable.Get(-1075472192)))
					{
						request.id = requestJson[StringTable.Get(-1075472192)].str;
					}
					if (requestJson.HasField(StringTable.Get(-1075449679)))
					{
						request.message = requestJson[StringTable.Get(-1075449679)].str;
					}
					if (requestJson.HasField(StringTable.Get(-1075499771)))
					{
						request.senderId = requestJson[StringTable.Get(-1075499771)].str;
					}
					if (requestJson.HasField(StringTable.Get(-1075499746)))
					{
						request.receiverId = requestJson[StringTable.Get(-1075499746)].str;
					}
					if (requestJson.HasField(StringTable.Get(-1075478483)))
					{
						request.senderName = requestJson[StringTable.Get(-1075478483)].str;
					}
					if (requestJson.HasField(StringTable.Get(-1075467592)))
					{
						request.senderGangId = requestJson[StringTable.Get(-1075467592)].str;
					}
					if (request.senderId != GetPlayerId())
					{
						incomingFriendRequests.Add(request);
					}
					else
					{
						sentFriendRequests.Add(request);
					}
					if (players != null)
					{
						// The removal inside the loop is followed at once by break, so the
						// dictionary is not enumerated after it changes.
						foreach (string friendId in players.Keys)
						{
							if (friendId == request.senderId || friendId == request.receiverId)
							{
								players.Remove(friendId);
								refreshFriends = true;
								break;
							}
						}
					}
				}
			}
		}
		// Any entries in this second container also trigger a friends reload.
		int periodicCount = 0;
		if (jo.HasField(StringTable.Get(-1075499759)) && jo[StringTable.Get(-1075499759)].isContainer)
		{
			periodicCount = jo[StringTable.Get(-1075499759)].list.Count;
			if (periodicCount > 0)
			{
				refreshFriends = true;
			}
		}
		if (refreshFriends)
		{
			LoadFriends(string.Empty);
		}
		Debug.LogWarning(StringTable.Get(-1075499674) + incomingFriendRequests.Count);
		Debug.LogWarning(StringTable.Get(-1075499710) + sentFriendRequests.Count);
		Debug.LogWarning(StringTable.Get(-1075499614) + periodicCount);
		isLoadingFriendRequests = false;
		if (onNotificationsLoaded != null)
		{
			onNotificationsLoaded();
		}
	}

	/// <summary>
	/// The invitation list is cleared first; new ids are read only when the response has exactly
	/// one top-level element, from that element's list.
	/// </summary>
	internal void OnGangInvitationsLoaded(string data)
	{
		if (this == null)
		{
			return;
		}
		GetGangInvitations().Clear();
		JSONObject jsonObject = new JSONObject(data);
		if (jsonObject.list != null && jsonObject.list.Count == 1)
		{
			foreach (JSONObject invitation in jsonObject.list[0].list)
			{
				GetGangInvitations().Add(invitation.str);
			}
		}
		isLoadingGangInvitations = false;
		if (onGangInvitationsLoaded != null)
		{
			onGangInvitationsLoaded();
		}
	}

	/// <summary>
	/// Also clears the invitation list, then stores the join request count and hands the requests
	/// to ReadPendingRequests before notifying tribe listeners.
	/// </summary>
	internal void OnGangJoinRequestsLoaded(string data)
	{
		if (this == null)
		{
			return;
		}
		GetGangInvitations().Clear();
		JSONObject jsonObject = new JSONObject(data);
		if (jsonObject[StringTable.Get(-1075499618)] != null && jsonObject[StringTable.Get(-1075499618)].isContainer)
		{
			SetGangJoinRequestCount(jsonObject[StringTable.Get(-1075499618)].list.Count);
			ReadPendingRequests(jsonObject[StringTable.Get(-1075499618)]);
		}
		isLoadingGangInvitations = false;
		if (onMyTribeLoaded != null)
		{
			onMyTribeLoaded();
		}
	}

	/// <summary>
	/// Despite its name, this scans only sentFriendRequests, matching either direction between the
	/// local player and the given id.
	/// </summary>
	internal bool HasPendingFriendRequest(string playerId)
	{
		if (sentFriendRequests.Count > 0)
		{
			foreach (FriendRequest request in sentFriendRequests)
			{
				if (request.receiverId == playerId && request.senderId == GetPlayerId())
				{
					return true;
				}
				if (request.receiverId == GetPlayerId() && request.senderId == playerId)
				{
					return true;
				}
			}
		}
		return false;
	}

	#endregion

	#region saving

	/// <summary>
	/// Serializes the player into one JSON document and sends it. It does nothing without a player
	/// id. Dates use en-US format so ParseDate reads them back, and the name is URL-escaped. An
	/// immediate save cancels any queued snapshot. Otherwise the newest snapshot replaces the
	/// queued one. Example: three setters within 1.5 seconds start one DelayedSave, which sends
	/// only the third snapshot.
	/// </summary>
	internal void SavePlayerData(bool immediately)
	{
		if (string.IsNullOrEmpty(playerData.getPlayerId()))
		{
			Debug.LogError(StringTable.Get(-1075499541));
			return;
		}

		CultureInfo culture = new CultureInfo("en-US");
		JSONObject playerInfo = new JSONObject(JSONObject.Type.OBJECT);

		playerInfo.AddField(StringTable.Get(-1075474490), PlayerData.PLAYER_DATA_VERSION);
		playerInfo.AddField(StringTable.Get(-1075478232), playerData.getPlayerId());
		playerInfo.AddField(StringTable.Get(-1075478483), NetworkManager.EscapeURL(playerData.getName()));
		playerInfo.AddField(StringTable.Get(-1075502453), NetworkManager.Base64Encode(playerData.getFacebookId()));
		playerInfo.AddField("gold", playerData.getGold());
		playerInfo.AddField("rum", playerData.getRum());
		playerInfo.AddField(StringTable.Get(-1075460572), playerData.getSkulls());
		playerInfo.AddField(StringTable.Get(-1075501481), playerData.getGems());
		playerInfo.AddField(StringTable.Get(-1075501398), playerData.getSpins());
		playerInfo.AddField(StringTable.Get(-1075501432), playerData.getExperience());
		playerInfo.AddField(StringTable.Get(-1075504981), playerData.getLevel());
		playerInfo.AddField(StringTable.Get(-1075496176), playerData.getLeague());
		playerInfo.AddField(StringTable.Get(-1075502835), playerData.getTutorialStage());
		playerInfo.AddField(StringTable.Get(-1075502886), playerData.getConqueredColonies());
		playerInfo.AddField(StringTable.Get(-1075502443), playerData.getTribeName());
		playerInfo.AddField(StringTable.Get(-1075501144), playerData.getGoldOfferBonus());
		playerInfo.AddField(StringTable.Get(-1075501220), playerData.getGoldOfferEndDate().ToString(culture));
		playerInfo.AddField(StringTable.Get(-1075501128), playerData.getRumOfferBonus());
		playerInfo.AddField(StringTable.Get(-1075501197), playerData.getRumOfferEndDate().ToString(culture));
		playerInfo.AddField(StringTable.Get(-1075502986), playerData.getGoldPotionBonus());
		playerInfo.AddField(StringTable.Get(-1075503012), playerData.getRumPotionBonus());
		playerInfo.AddField(StringTable.Get(-1075502933), playerData.getXpPotionBonus());
		playerInfo.AddField(StringTable.Get(-1075503065), playerData.getRumPotionEndDate().ToString(culture));
		playerInfo.AddField(StringTable.Get(-1075503090), playerData.getGoldPotionEndDate().ToString(culture));
		playerInfo.AddField(StringTable.Get(-1075503088), playerData.getXpPotionEndDate().ToString(culture));
		playerInfo.AddField(StringTable.Get(-1075501066), playerData.getGoldBuildingBonus());
		playerInfo.AddField(StringTable.Get(-1075501090), playerData.getRumBuildingBonus());
		playerInfo.AddField(StringTable.Get(-1075501166), playerData.getGoldBuildingEndDate().ToString(culture));
		playerInfo.AddField(StringTable.Get(-1075501175), playerData.getRumBuildingEndDate().ToString(culture));
		playerInfo.AddField(StringTable.Get(-1075502361), playerData.getStrongholdLevel());
		playerInfo.AddField(StringTable.Get(-1075502963), playerData.getSkullCollectDeviation());
		playerInfo.AddField(StringTable.Get(-1075502822), playerData.getLastDailyRewardDate().ToString(culture));
		playerInfo.AddField(StringTable.Get(-1075502749), playerData.getStatusMessage());
		playerInfo.AddField(StringTable.Get(-1075502567), playerData.getAvatarId());
		playerInfo.AddField(StringTable.Get(-1075502770), playerData.getCardGameState());
		playerInfo.AddField(StringTable.Get(-1075502297), playerData.getUniqueId());
		playerInfo.AddField(StringTable.Get(-1075502236), currentEvent.ToString());
		playerInfo.AddField(StringTable.Get(-1075502614), playerData.getLanguage());
		playerInfo.AddField(StringTable.Get(-1075502502), playerData.getFlag());
		// Offline progress is written only in offline mode.
		if (NetworkManager.m_OfflineMode)
		{
			playerInfo.AddField(StringTable.Get(-1075502496), playerData.getOfflineProgress());
		}
		// The push token is sent only when it is non-empty and has changed since the last save
		// that included it.
		if (lastNotificationToken != NotificationManager.m_NotificationToken && NotificationManager.m_NotificationToken != string.Empty)
		{
			playerInfo.AddField(StringTable.Get(-1075499480), NotificationManager.m_NotificationToken);
			lastNotificationToken = NotificationManager.m_NotificationToken;
		}
		playerInfo.AddField(StringTable.Get(-1075450476), DailyMissionManager.Instance.NextTimeCardExpected.ToString(culture));

		// WritePartFields adds more fields to the same document before it is sent.
		WritePartFields(playerInfo);

		string playerId = playerInfo[StringTable.Get(-1075478232)].str;
		Hashtable parameters = new Hashtable();
		parameters.Add(StringTable.Get(-1075474902), playerId);
		parameters.Add(StringTable.Get(-1075474340), playerInfo.Print(false));
		if (immediately)
		{
			pendingSaveRequest = null;
			NetworkManager.Instance.Send_Request2(new SavePlayerRequest(playerId, parameters, OnPlayerDataSaved, false));
		}
		else
		{
			if (pendingSaveRequest == null)
			{
				StartCoroutine(DelayedSave());
			}
			pendingSaveRequest = new SavePlayerRequest(playerId, parameters, OnPlayerDataSaved, false);
		}
	}

	private void OnPlayerDataSaved(string data)
	{
		if (this == null)
		{
			return;
		}
		if (onPlayerDataSaved != null)
		{
			onPlayerDataSaved();
		}
	}

	/// <summary>
	/// Waits 1.5 seconds and then sends whatever snapshot is queued at that moment, which may be
	/// newer than the one that started the wait.
	/// </summary>
	private IEnumerator DelayedSave()
	{
		yield return new WaitForSeconds(1.5f);
		if (pendingSaveRequest != null)
		{
			NetworkManager.Instance.Send_Request(pendingSaveRequest);
		}
		pendingSaveRequest = null;
	}

	#endregion

	#region level loading

	internal void LoadLevel(int id, LevelType levelType)
	{
		// Only the player's own stronghold carries the player id; all other level types get an
		// empty id.
		LoadLevel(id, levelType, levelType != LevelType.STRONGHOLD ? string.Empty : Instance.GetPlayerId(), string.Empty, string.Empty);
	}

	/// <summary>
	/// Friend stronghold visits also fetch that player's gang and count the visit. The target is
	/// recorded, the loading screen shown, animations cleared and memory collected, then a method
	/// named by the string table is invoked 0.01 seconds later. OnLevelWasLoaded continues the
	/// load.
	/// </summary>
	internal void LoadLevel(int id, LevelType levelType, string playerId, string logEvent, string levelName)
	{
		if (levelType == LevelType.FRIEND_STRONGHOLD)
		{
			NetworkManager.Instance.Send_Request(new PlayerGangRequest(playerId, true, data => OnFriendStrongholdInfoLoaded(data, playerId)));
			playerData.setFriendStrongholdVisits(playerData.getFriendStrongholdVisits() + 1);
		}
		levelData = new LevelData(id, levelType, playerId, logEvent);
		nextAssetBundleLevel = levelName;
		levelIndex = id;
		GUIManager.Instance.ShowLoadingScreen();
		ToolKit.ClearAllAnimations();
		System.GC.Collect();
		UnityEngine.Debug.Log(StringTable.Get(-1075499461));
		Invoke(StringTable.Get(-1075499510), 0.01f);
	}

	internal void LoadLevel(string levelName, LevelType levelType)
	{
		LoadLevel(levelName, levelType, levelType != LevelType.STRONGHOLD ? string.Empty : Instance.GetPlayerId(), string.Empty);
		// Units are reset right after the load is requested.
		if (UnitManager.Instance != null)
		{
			UnitManager.Instance.ResetUnits();
		}
	}

	/// <summary>
	/// A normal scene is resolved to its build index; an unknown name is logged and still passed on
	/// as -1. Asset bundle levels always pass -1 along with their name.
	/// </summary>
	internal void LoadLevel(string levelName, LevelType levelType, string playerId, string logEvent)
	{
		int position = -1;
		if (!BuildScenes.Instance.IsAssetBundleLevel(levelName))
		{
			position = BuildScenes.Instance.GetIndexOfLevel(levelName);
			if (position == -1)
			{
				Debug.LogError(StringTable.Get(-1075499499) + levelName + StringTable.Get(-1075499417));
			}
			LoadLevel(position, levelType, playerId, logEvent, levelName);
		}
		else
		{
			LoadLevel(-1, levelType, playerId, logEvent, levelName);
		}
	}

	void LoadLoader()
	{
		Application.LoadLevel("_Loading");
	}

	/// <summary>
	/// Loads the shared resource, unloads the bundle while keeping the objects already loaded,
	/// removes the request component and releases LoadAssetBundleLevel.
	/// </summary>
	void OnSharedBundleCached(AssetBundleRequest assetBundleRequest)
	{
		assetBundleRequest.OnCached -= OnSharedBundleCached;
		assetBundleRequest.LoadResource(nextAssetBundle + StringTable.Get(-1075461149));
		assetBundleRequest.Unload(false);
		UnityEngine.Object.Destroy(assetBundleRequest);
		isSharedBundleFinished = true;
	}

	/// <summary>
	/// Clears the field first so OnLevelWasLoaded no longer sees a pending level bundle, then loads
	/// the resource and waits for the shared bundle in a coroutine.
	/// </summary>
	void OnLevelBundleCached(AssetBundleRequest assetBundleRequest)
	{
		levelAssetBundleRequest = null;
		assetBundleRequest.LoadResource(nextAssetBundle);
		assetBundleRequest.OnCached -= OnLevelBundleCached;
		UnityEngine.Object.Destroy(assetBundleRequest);
		StartCoroutine(LoadAssetBundleLevel());
	}

	/// <summary>
	/// Waits for the shared bundle plus one more frame, then loads the bundle's scene and raises
	/// OnLevelLoaded itself, because OnLevelWasLoaded skips that while a bundle is pending.
	/// </summary>
	IEnumerator LoadAssetBundleLevel()
	{
		while (!isSharedBundleFinished)
		{
			yield return null;
		}
		yield return null;
		UnityEngine.Application.LoadLevel(nextAssetBundle);
		nextAssetBundle = string.Empty;
		if (OnLevelLoaded != null)
		{
			OnLevelLoaded(levelData);
		}
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Scene 0 is the loader. When a target name is pending, it caches bundles or loads the named
	/// scene; with only an index, it loads by index. Any other scene is the target: pending targets
	/// are cleared and setup runs by level type. Example: a normal stronghold scene at index 5 goes
	/// from loader to name lookup to scene 5, then runs stronghold setup.
	/// </summary>
	void OnLevelWasLoaded(int levelId)
	{
		if (levelId == 0)
		{
			System.GC.Collect();
			if (nextAssetBundleLevel != string.Empty)
			{
				Debug.Log(StringTable.Get(-1075499445) + nextAssetBundleLevel);
				if (BuildScenes.Instance.IsAssetBundleLevel(nextAssetBundleLevel))
				{
					if (levelAssetBundleRequest != null)
					{
						// Pauses the editor player if a level bundle request is still outstanding
						// when a new one is about to start.
						UnityEngine.Debug.Break();
					}
					nextAssetBundle = nextAssetBundleLevel;
					string sharedLevelName = BuildScenes.Instance.GetSharedAssetBundleForLevel(nextAssetBundleLevel);
					if (!string.IsNullOrEmpty(sharedLevelName))
					{
						isSharedBundleFinished = false;
						AssetBundleRequest sharedLevel = gameObject.AddComponent<AssetBundleRequest>();
						sharedLevel.Initialize(sharedLevelName);
						sharedLevel.OnCached += OnSharedBundleCached;
						sharedLevel.CacheBundleAsync();
					}
					else
					{
						isSharedBundleFinished = true;
					}
					string levelName = BuildScenes.Instance.GetAssetBundleForLevel(nextAssetBundle);
					levelAssetBundleRequest = gameObject.AddComponent<AssetBundleRequest>();
					levelAssetBundleRequest.Initialize(levelName);
					levelAssetBundleRequest.OnCached += OnLevelBundleCached;
					levelAssetBundleRequest.CacheBundleAsync();
				}
				else
				{
					nextAssetBundle = string.Empty;
					UnityEngine.Application.LoadLevel(nextAssetBundleLevel);
				}
				return;
			}
			if (levelIndex > 0)
			{
				Debug.Log(StringTable.Get(-1075499358) + levelIndex);
				UnityEngine.Application.LoadLevel(levelIndex);
				return;
			}
		}
		nextAssetBundleLevel = string.Empty;
		levelIndex = -1;
		// Without level data there is nothing to set up; the loading screen is hidden unless a
		// bundle load is still running.
		if (levelData == null)
		{
			if (nextAssetBundle == string.Empty)
			{
				GUIManager.Instance.HideLoadingScreen();
			}
			return;
		}
		if (levelId == 0)
		{
			MusicManager.sharedInstance.PlayMenuMusic();
		}
		// Own stronghold: live mode, any deferred level-up popup, card game info, the stronghold
		// listeners, then an attempt to go online.
		if (levelData.LevelType == LevelType.STRONGHOLD)
		{
			ReplayManager.Instance.SetIsReplay(false);
			ShowPendingLevelUp();
			NetworkManager.Instance.Send_Request(new CardGameInfoRequest(Instance.GetPlayerId(), OnCardGameInfoLoaded));
			if (onPlayerStrongholdLoaded != null)
			{
				onPlayerStrongholdLoaded();
			}
			TryGoOnline();
		}
		else if (levelData.LevelType == LevelType.ENEMY_STRONGHOLD || levelData.LevelType == LevelType.FRIEND_STRONGHOLD)
		{
			ReplayManager.Instance.SetLogShowStarted();
			if (levelData.LevelType == LevelType.ENEMY_STRONGHOLD)
			{
				ReplayManager.Instance.EnablePurposeDebug();
			}
			if (BuffManager.Instance != null && !string.IsNullOrEmpty(levelData.PlayerId))
			{
				BuffManager.Instance.disableBuffs(levelData.PlayerId);
			}
		}
		else if (levelData.LevelType == LevelType.REPLAY)
		{
			ReplayManager.Instance.ApplyLogForReplay();
			if (BuffManager.Instance != null && !string.IsNullOrEmpty(levelData.PlayerId))
			{
				BuffManager.Instance.disableBuffs(levelData.PlayerId);
			}
		}
		_mainCamera = Camera.main;
		// A far clip plane above 5000 is cut to 500 with a near plane of 1.
		if (_mainCamera && mainCamera.farClipPlane > 5000f)
		{
			_mainCamera.farClipPlane = 500f;
			_mainCamera.nearClipPlane = 1f;
		}
		if (nextAssetBundle == string.Empty && OnLevelLoaded != null)
		{
			OnLevelLoaded(levelData);
		}
		// Broadcasts and attack notices are checked only in the player's own stronghold and not
		// while the map panel is open.
		if (levelData.LevelType == LevelType.STRONGHOLD && GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.MAP)
		{
			CheckBroadcastMessages();
			CheckAttackNotices();
		}
		if (nextAssetBundle == string.Empty)
		{
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
		// The loading screen is hidden here only for non-stronghold level types with no pending
		// level bundle.
		if (levelId != -1 && levelData.LevelType != LevelType.STRONGHOLD
			&& levelData.LevelType != LevelType.ENEMY_STRONGHOLD
			&& levelData.LevelType != LevelType.FRIEND_STRONGHOLD
			&& levelAssetBundleRequest == null)
		{
			GUIManager.Instance.HideLoadingScreen();
		}
	}

	/// <summary>
	/// Goes online only when currently offline, a lighthouse exists and the network reports it is
	/// online.
	/// </summary>
	private void TryGoOnline()
	{
		if (NetworkManager.m_OfflineMode && BuildingManager.Instance.HasLighthouse() && NetworkManager.Instance.IsOnline())
		{
			GoOnline();
		}
	}

	/// <summary>
	/// Reloads the player, units, colonies and PvE rewards, calling through Instance.
	/// </summary>
	internal void ReloadPlayer()
	{
		Debug.Log(StringTable.Get(-1075499373));
		Instance.LoadPlayer();
		UnitManager.Instance.LoadUnits();
		Instance.LoadColonies();
		Instance.LoadOfflinePveData();
	}

	internal void OnMyLeaderChanged(UnitTypes leader)
	{
		LeaderManager.Instance.Leader = leader;
	}

	/// <summary>
	/// The flag is cleared even when no GUI or level info is available, so a skipped popup is not
	/// retried.
	/// </summary>
	internal void ShowPendingLevelUp()
	{
		if (pendingLevelUpPopup)
		{
			pendingLevelUpPopup = false;
			if (GUIManager.Instance && levelInfos.ContainsKey(GetLevel()))
			{
				PlayerLevelInfo info = levelInfos[GetLevel()];
				ShowLevelUpPanel(info);
			}
		}
	}

	/// <summary>
	/// Defaults to enabled. When the config is loaded, the parameter decides: a value of 0 or an
	/// unparsable value gives false, because int.TryParse sets 0 on failure. The result is also
	/// stored in strongholdVisitFeatureLocked.
	/// </summary>
	internal bool HasFriendStrongholdVisitFeature()
	{
		int num = 1;
		if (QuabefenAppParameters.IsGameConfigLoaded)
		{
			int.TryParse(QuabefenAppParameters.GetFieldValue(StringTable.Get(-1075499280)), out num);
		}
		strongholdVisitFeatureLocked = num > 0;
		return strongholdVisitFeatureLocked;
	}

	#endregion

	#region card game

	/// <summary>
	/// Opens the card game panel and passes it the free game count and offer version from
	/// OnCardGameInfoLoaded.
	/// </summary>
	internal void ShowCardGame()
	{
		UIPanel cardGamePanel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.CARD_GAME, true);
		if (!cardGamePanel)
		{
			return;
		}
		DailyCardGame cardGame = cardGamePanel.GetComponent<DailyCardGame>();
		if (cardGame)
		{
			cardGame.Init(freeCardGames, cardGameOfferVersion);
		}
	}

	#endregion

	/// <summary>
	/// Posts a reset body for this player to the given URL with no callback, and clears the tribe
	/// id locally, which notifies tribe listeners with empty info.
	/// </summary>
	internal void ResetPlayer(string url)
	{
		JSONObject adminReset = new JSONObject(JSONObject.Type.OBJECT);
		adminReset.AddField(StringTable.Get(-1075478329), StringTable.Get(-1075478253));
		adminReset.AddField(StringTable.Get(-1075478232), Instance.GetPlayerId());
		Hashtable parameters = new Hashtable();
		parameters.Add(StringTable.Get(-1075474340), adminReset.Print(false));
		NetworkManager.Instance.Send_Request(new ResetPlayerRequest(url, parameters, null, false));
		SetTribeId(string.Empty);
	}

	#region notices and messages

	internal void CheckAttackNotices()
	{
		if (GetPlayerId() != null)
		{
			NetworkManager.Instance.Send_Request(new ApiRequest(StringTable.Get(-1075472256) + GetPlayerId(), null, OnAttackNoticesLoaded, true));
		}
	}

	/// <summary>
	/// Starts showing notices only when the response holds a non-empty list.
	/// </summary>
	private void OnAttackNoticesLoaded(string data)
	{
		JSONObject jsonObject = new JSONObject(data);
		if (!jsonObject)
		{
			return;
		}
		JSONObject notices = jsonObject.GetField(StringTable.Get(-1075477579));
		if (!notices || notices.list == null)
		{
			return;
		}
		if (notices.list.Count > 0)
		{
			StartCoroutine(ShowAttackNotices(notices));
		}
	}

	/// <summary>
	/// Waits until no in-game panel is open before showing the notice panel.
	/// </summary>
	private IEnumerator ShowAttackNotices(JSONObject notices)
	{
		while (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
		{
			yield return null;
		}
		UIPanel panel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.ATTACK_NOTICE, true);
		if (panel)
		{
			WelcomeScreen welcomeScreen = panel.GetComponent<WelcomeScreen>();
			if (welcomeScreen)
			{
				welcomeScreen.ShowBattleResults(notices.list);
			}
		}
	}

	internal void CheckBroadcastMessages()
	{
		if (GetPlayerId() != null)
		{
			NetworkManager.Instance.Send_Request(new ApiRequest(StringTable.Get(-1075499300) + GetPlayerId(), null, OnBroadcastLoaded, true));
		}
	}

	/// <summary>
	/// The response must hold a node under the message key, and ShowBroadcastMessage reads the text
	/// from that node under the same key again.
	/// </summary>
	private void OnBroadcastLoaded(string data)
	{
		JSONObject jsonObject = new JSONObject(data);
		if (jsonObject == null || jsonObject.IsNull)
		{
			return;
		}
		JSONObject messageNode = jsonObject.GetField(StringTable.Get(-1075449679));
		if (messageNode == null || messageNode.IsNull)
		{
			return;
		}
		StartCoroutine(ShowBroadcastMessage(messageNode));
	}

	/// <summary>
	/// Also waits for a free panel slot; it ends without showing anything if the node has no text
	/// field.
	/// </summary>
	private IEnumerator ShowBroadcastMessage(JSONObject messageNode)
	{
		while (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
		{
			yield return null;
		}
		string message = string.Empty;
		if (!messageNode.GetField(ref message, StringTable.Get(-1075449679)))
		{
			yield break;
		}
		UIPanel panel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.BROADCAST_MESSAGE, true);
		if (panel)
		{
			BroadcastMessagesPanel broadcastPanel = panel.GetComponent<BroadcastMessagesPanel>();
			if (broadcastPanel)
			{
				broadcastPanel.SetMessageText(message);
			}
		}
	}

	#endregion

	/// <summary>
	/// Resets to 0 free games and offer version 1 before reading, so fields missing from the
	/// response keep these values.
	/// </summary>
	private void OnCardGameInfoLoaded(string data)
	{
		Debug.Log(StringTable.Get(-1075499217) + data);
		JSONObject jsonObject = new JSONObject(data);
		if (!jsonObject)
		{
			return;
		}
		freeCardGames = 0;
		cardGameOfferVersion = 1;
		jsonObject.GetField(ref freeCardGames, StringTable.Get(-1075449963));
		jsonObject.GetField(ref cardGameOfferVersion, StringTable.Get(-1075449879));
	}

	#region boosts

	/// <summary>
	/// The percent value becomes a fraction that is added to the current bonus, while the end time
	/// restarts at now plus the given hours. Example: 50 and 24 add 0.5 and end 24 hours from now.
	/// </summary>
	internal void ClaimGoldOfferReward(int value, int hours)
	{
		AddGoldOfferBonus(value / 100f);
		SetGoldOfferEndDate(NetworkManager.GetServerTime() + new TimeSpan(hours, 0, 0));
		SavePlayerData(false);
	}

	internal void ClaimRumOfferReward(int value, int hours)
	{
		AddRumOfferBonus(value / 100f);
		SetRumOfferEndDate(NetworkManager.GetServerTime() + new TimeSpan(hours, 0, 0));
		SavePlayerData(false);
	}

	/// <summary>
	/// Potions replace the bonus instead of adding to it, and they restart the duration.
	/// </summary>
	internal void ClaimGoldPotionReward(int value, int hours)
	{
		SetGoldPotionEndDate(NetworkManager.GetServerTime() + new TimeSpan(hours, 0, 0));
		SetGoldPotionBonus(value / 100f);
		SavePlayerData(false);
	}

	internal void ClaimRumPotionReward(int value, int hours)
	{
		SetRumPotionEndDate(NetworkManager.GetServerTime() + new TimeSpan(hours, 0, 0));
		SetRumPotionBonus(value / 100f);
		SavePlayerData(false);
	}

	internal void ClaimXpPotionReward(int value, int hours)
	{
		SetXpPotionEndDate(NetworkManager.GetServerTime() + new TimeSpan(hours, 0, 0));
		SetXpPotionBonus(value / 100f);
		SavePlayerData(false);
	}

	/// <summary>
	/// Both gold and rum building bonuses last plantBonusHours from now.
	/// </summary>
	internal void ActivateGoldBuildingBonus(int value)
	{
		SetGoldBuildingEndDate(NetworkManager.GetServerTime().AddHours(Instance.plantBonusHours));
		SetGoldBuildingBonus(value / 100f);
		SavePlayerData(false);
	}

	internal void ActivateRumBuildingBonus(int value)
	{
		SetRumBuildingEndDate(NetworkManager.GetServerTime().AddHours(Instance.plantBonusHours));
		SetRumBuildingBonus(value / 100f);
		SavePlayerData(false);
	}

	/// <summary>
	/// Counts the offer as available through the exact end instant.
	/// </summary>
	internal bool IsGoldOfferAvailable()
	{
		return GetGoldOfferEndDate() >= NetworkManager.GetServerTime();
	}

	internal bool IsRumOfferAvailable()
	{
		return GetRumOfferEndDate() >= NetworkManager.GetServerTime();
	}

	/// <summary>
	/// Starts at 1 and adds each gold bonus still running plus the gold boost buff as a fraction.
	/// Example: offer 0.5 and potion 0.25 active, building bonus expired, buff 20 gives 1 + 0.5 +
	/// 0.25 + 0.2 = 1.95.
	/// </summary>
	internal float GetGoldOfferMultiplier()
	{
		float multiplier = 1f;
		if (NetworkManager.GetServerTime() < GetGoldOfferEndDate())
		{
			multiplier += GetGoldOfferBonus();
		}

		if (NetworkManager.GetServerTime() < GetGoldBuildingEndDate())
		{
			multiplier += GetGoldBuildingBonus();
		}

		if (NetworkManager.GetServerTime() < GetGoldPotionEndDate())
		{
			multiplier += GetGoldPotionBonus();
		}

		if (BuffManager.Instance.IsActive(true, BuffID.OFFER_GOLD_BOOST))
		{
			multiplier += BuffManager.Instance.GetBuffEffect(true, BuffID.OFFER_GOLD_BOOST) / 100f;
		}

		return multiplier;
	}

	/// <summary>
	/// Same sum as the gold multiplier, using the rum bonuses and the rum boost buff.
	/// </summary>
	internal float GetRumOfferMultiplier()
	{
		float multiplier = 1f;
		if (NetworkManager.GetServerTime() < GetRumOfferEndDate())
		{
			multiplier += GetRumOfferBonus();
		}

		if (NetworkManager.GetServerTime() < GetRumBuildingEndDate())
		{
			multiplier += GetRumBuildingBonus();
		}

		if (NetworkManager.GetServerTime() < GetRumPotionEndDate())
		{
			multiplier += GetRumPotionBonus();
		}

		if (BuffManager.Instance.IsActive(true, BuffID.OFFER_RUM_BOOST))
		{
			multiplier += BuffManager.Instance.GetBuffEffect(true, BuffID.OFFER_RUM_BOOST) / 100f;
		}

		return multiplier;
	}

	internal bool HasTalent()
	{
		return LeaderManager.Instance.Active_Talent != TalentTypes.NONE;
	}

	internal bool HasSecondTalent()
	{
		return LeaderManager.Instance.Passive_Talent != TalentTypes.NONE;
	}

	#endregion

	#region store

	private void LoadStoreConfig()
	{
		NetworkManager.Instance.Send_Request(new DocumentRequest(StringTable.Get(-1075499209), OnStoreConfigLoaded, false));
	}

	/// <summary>
	/// Until the Quabefen config has loaded or timed out, the same data and hash are passed back to
	/// this method through a waiting coroutine. Early returns leave areStoreItemsLoaded false.
	/// </summary>
	private void OnStoreConfigLoaded(string data, string hash)
	{
		storeConfigHash = (ObscuredString)hash;
		if (!QuabefenAppParameters.IsGameConfigLoaded && !QuabefenAppParameters.IsTimedOut)
		{
			StartCoroutine(QuabefenAppParameters.WaitToLoadData(OnStoreConfigLoaded, data, hash));
			return;
		}
		JSONObject jsonResult = new JSONObject(data);
		if (!jsonResult)
		{
			return;
		}
		JSONObject payload = jsonResult.GetField(StringTable.Get(-1075499254));
		if (!payload || payload.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < payload.list.Count; i++)
		{
			JSONObject storeObject = payload.list[i];
			if (!storeObject)
			{
				continue;
			}
			JSONObject storeCategoryNode = storeObject.GetField(StringTable.Get(-1075475658));
			if (!storeCategoryNode || !storeCategoryNode.IsString)
			{
				continue;
			}
			// A category that does not parse is logged and the entry still goes under
			// DECORATIVE_BUILDINGS.
			StoreCategory categoryType = StoreCategory.DECORATIVE_BUILDINGS;
			if (!ToolKit.TryParseEnum<StoreCategory>(ref categoryType, storeCategoryNode.str))
			{
				Debug.LogWarning(StringTable.Get(-1075499234) + storeCategoryNode.str);
			}
			StoreData storeData = new StoreData();
			if (!storeObject.GetField(ref storeData.productId, StringTable.Get(-1075510929)))
			{
				storeData.productId = string.Empty;
			}
			JSONObject currencyNode = storeObject.GetField(StringTable.Get(-1075475633));
			if (currencyNode && currencyNode.IsString && !ToolKit.TryParseEnum<StoreCurrency>(ref storeData.currency, currencyNode.str))
			{
				Debug.LogWarning(StringTable.Get(-1075499140) + currencyNode.str);
			}
			// The raw price also serves as the dollar price and the display text until something
			// else replaces them.
			storeObject.GetField(ref storeData.price, StringTable.Get(-1075475521));
			storeData.dollarPrice = storeData.price;
			storeData.formattedPrice = storeData.price.ToString();
			storeObject.GetField(ref storeData.yield, StringTable.Get(-1075475541));
			JSONObject yieldTypeNode = storeObject.GetField(StringTable.Get(-1075475696));
			if (yieldTypeNode && yieldTypeNode.IsString && !ToolKit.TryParseEnum<InGameCurrency>(ref storeData.yieldType, yieldTypeNode.str))
			{
				Debug.LogWarning(StringTable.Get(-1075499196) + yieldTypeNode.str);
			}
			storeObject.GetField(ref storeData.localizationKey, StringTable.Get(-1075475584));
			storeObject.GetField(ref storeData.priority, StringTable.Get(-1075475475));
			storeObject.GetField(ref storeData.quabefenKey, StringTable.Get(-1075499090));
			storeObject.GetField(ref storeData.duration, StringTable.Get(-1075475533));
			storeObject.GetField(ref storeData.offer, StringTable.Get(-1075499077));
			// Entries flagged as offers are hidden from the store list.
			storeData.showInStore = !storeData.offer;
			// Pairs each key with the list value at the same index, copying strings as they are
			// and printing any other value as JSON.
			for (int j = 0; storeObject.keys != null && j < storeObject.keys.Count; j++)
			{
				JSONObject param = storeObject.list[j];
				storeData.storeParams[storeObject.keys[j]] = param.IsString ? param.str : param.Print(false);
			}
			// MAIN and SHIELD entries may be changed by Quabefen app parameters before they are
			// stored.
			if (categoryType == StoreCategory.MAIN)
			{
				QuabefenAppParameters.OverrideStoreData(storeData);
			}
			else if (categoryType == StoreCategory.SHIELD)
			{
				QuabefenAppParameters.OverrideImmunityData(storeData);
			}
			if (storeDatas.ContainsKey(categoryType))
			{
				storeDatas[categoryType].Add(storeData);
			}
			else
			{
				List<StoreData> newStoreList = new List<StoreData>();
				newStoreList.Add(storeData);
				storeDatas.Add(categoryType, newStoreList);
			}
		}
		areStoreItemsLoaded = true;
	}

	#endregion

	#region app parameters

	/// <summary>
	/// Sixteen cached parameter requests, all answered through OnAppParameterLoaded.
	/// </summary>
	private void LoadAppParameters()
	{
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075456624), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075499121), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075499011), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075499055), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075501006), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075500959), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075500972), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075500917), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075500802), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075500755), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075500752), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075500777), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075500677), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075500734), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075509621), OnAppParameterLoaded, true));
		NetworkManager.Instance.Send_Request(new AppParameterRequest(StringTable.Get(-1075500634), OnAppParameterLoaded, true));
	}

	/// <summary>
	/// Responses without a key, without a value, or with a null value are ignored; the first
	/// matching key decides which setting changes.
	/// </summary>
	private void OnAppParameterLoaded(string jsonstring)
	{
		JSONObject jsonObj = new JSONObject(jsonstring);
		string keyField = StringTable.Get(-1075475127);
		string valueField = StringTable.Get(-1075474625);
		if (!jsonObj.HasField(keyField) || !jsonObj.HasField(valueField) || jsonObj[valueField].IsNull)
		{
			return;
		}
		string key = jsonObj[keyField].str;
		if (key == StringTable.Get(-1075456624))
		{
			eventsEnabled = jsonObj[valueField].b;
		}
		else if (key == StringTable.Get(-1075499121))
		{
			featureOffersStart = Convert.ToDateTime(jsonObj[valueField].str.Replace(" UTC", string.Empty)).ToUniversalTime();
		}
		else if (key == StringTable.Get(-1075499011))
		{
			// Once the offer end is in the past and old offer data is stored, that data is deleted
			// after a player is loaded.
			featureOffersEnd = Convert.ToDateTime(jsonObj[valueField].str.Replace(" UTC", string.Empty)).ToUniversalTime();
			if (featureOffersEnd < NetworkManager.GetServerTime() && LocalDB.HasKey(StringTable.Get(-1075495499)))
			{
				StartCoroutine(ClearExpiredOfferData());
			}
		}
		else if (key == StringTable.Get(-1075499055))
		{
			eEventType eventType = eEventType.NONE;
			ToolKit.TryParseEnum<eEventType>(ref eventType, jsonObj[valueField].str);
			currentEvent = eventType;
			// The counters are compared with the player's last event only after a player is
			// loaded.
			StartCoroutine(ResetEventCountersIfChanged());
		}
		else if (key.StartsWith(StringTable.Get(-1075500660)) && key.EndsWith(StringTable.Get(-1075500562)))
		{
			DateTime dt = Convert.ToDateTime(jsonObj[valueField].str.Replace(" UTC", string.Empty)).ToUniversalTime();
			if (dt > NetworkManager.GetServerTime())
			{
				int sec = (int)dt.Subtract(NetworkManager.GetServerTime()).TotalSeconds;
				// The notification index is the fourth underscore-separated part of the key, so
				// for parts p0_p1_p2_7_p4 it is 7. A date 3600 seconds ahead schedules a local
				// notification in 3600 seconds; past dates schedule nothing.
				int notificationIndex = int.Parse(key.Split(new char[] { '_' })[3]);
				string text = Language.Get(StringTable.Get(-1075500551) + notificationIndex, StringTable.Get(-1075462170));
				NotificationManager.Instance.Schedule(sec, text, StringTable.Get(-1075500607), 1);
			}
		}
		else if (key == StringTable.Get(-1075500755))
		{
			rumBonusPercent = (int)jsonObj[valueField].n;
		}
		else if (key == StringTable.Get(-1075500752))
		{
			krakenBonusPercent = (int)jsonObj[valueField].n;
		}
		else if (key == StringTable.Get(-1075500777))
		{
			parrotBonusPercent = (int)jsonObj[valueField].n;
		}
		else if (key == StringTable.Get(-1075500677))
		{
			umbrellaBonusPercent = (int)jsonObj[valueField].n;
		}
		else if (key == StringTable.Get(-1075500734))
		{
			plantBonusHours = (int)jsonObj[valueField].n;
		}
		else if (key == StringTable.Get(-1075500587))
		{
			flagBonusHours = (int)jsonObj[valueField].n;
		}
		else if (key == StringTable.Get(-1075509621))
		{
			enableAssetsBundles = jsonObj[valueField].b;
		}
		else if (key == StringTable.Get(-1075500634))
		{
			noobShieldHours = (int)jsonObj[valueField].n;
		}
	}

	/// <summary>
	/// Waits until a player is loaded so the deletion does not run before player data.
	/// </summary>
	private IEnumerator ClearExpiredOfferData()
	{
		while (GetPlayerId() == string.Empty)
		{
			yield return null;
		}
		LocalDB.DeleteKey(StringTable.Get(-1075495499));
	}

	/// <summary>
	/// Zeroes every per-event counter when the current event differs from the one stored for the
	/// player. It does not update the stored event, but SavePlayerData writes currentEvent under
	/// that key, so the next load matches.
	/// </summary>
	private IEnumerator ResetEventCountersIfChanged()
	{
		while (GetPlayerId() == string.Empty)
		{
			yield return null;
		}
		if (currentEvent != playerData.getLastEvent())
		{
			SetSpins(0);
			SetEventSkullsWon(0);
			SetEventRumLooted(0);
			SetEventGoldLooted(0);
			SetEventRaidsWon(0);
			SetEventColoniesConquered(0);
			SetEventUnitsTrained(0);
			SetEventBuildingsUpgraded(0);
			SetGemPurchases(0);
			SetTotalGemsSpent(0);
			SetBalloonsPopped(0);
			SetSeagullsPopped(0);
			SetChestsOpened(0);
			SetAdsWatched(0);
			eventProgress = 0;
		}
	}

	#endregion

	/// <summary>
	/// Balloons and seagulls pay the configured rewards and ignore amount; chests pay amount as a
	/// bonus; ads pay amount as earned, so only ads add to the earned total.
	/// </summary>
	internal void OnRewardEvent(RewardEventTypes rewardType, int amount)
	{
		if (rewardType == RewardEventTypes.BALLOON)
		{
			ChangeGems(balloonGemReward, GemChangeReason.BONUS);
			SetBalloonsPopped(GetBalloonsPopped() + 1);
			PirateEventCreator.AnimalPopped(rewardType, balloonGemReward);
		}
		if (rewardType == RewardEventTypes.SEAGULL)
		{
			ChangeGems(seagullGemReward, GemChangeReason.BONUS);
			SetSeagullsPopped(GetSeagullsPopped() + 1);
			PirateEventCreator.AnimalPopped(rewardType, seagullGemReward);
		}
		if (rewardType == RewardEventTypes.CHEST)
		{
			ChangeGems(amount, GemChangeReason.BONUS);
			SetChestsOpened(GetChestsOpened() + 1);
		}
		if (rewardType == RewardEventTypes.AD)
		{
			ChangeGems(amount, GemChangeReason.EARNED);
		}
	}

	#region shields

	/// <summary>
	/// An expired shield restarts from now; an active one is extended. Example: 5 hours left plus
	/// 24 gives 29. Nothing is saved here.
	/// </summary>
	internal void ExtendShield(int hours)
	{
		TimeSpan remaining = Instance.GetShieldEndDate() - NetworkManager.GetServerTime();
		if (remaining < TimeSpan.Zero)
		{
			playerData.setShieldEndDate(NetworkManager.GetServerTime());
		}
		playerData.setShieldEndDate(playerData.getShieldEndDate().AddHours(hours));
		Debug.Log(StringTable.Get(-1075500482) + playerData.getShieldEndDate());
	}

	/// <summary>
	/// Ends the shield at the current server time.
	/// </summary>
	internal void ResetShield()
	{
		playerData.setShieldEndDate(NetworkManager.GetServerTime());
		Debug.Log(StringTable.Get(-1075500515));
	}

	#endregion

	#region facebook

	private void CheckFacebookSession()
	{
		if (FacebookCombo.isSessionValid())
		{
			LoadFacebookData();
		}
	}

	private void OnFacebookLoginResult(bool success)
	{
		Debug.Log(StringTable.Get(-1075500438));
	}

	/// <summary>
	/// Requests the profile and the friends list; each answer is handled by its own callback.
	/// </summary>
	internal void LoadFacebookData()
	{
		Facebook.instance.getMe(OnFacebookMeLoaded);
		Facebook.instance.getFriends(OnFacebookFriendsLoaded);
	}

	/// <summary>
	/// Clears the social id and saves immediately.
	/// </summary>
	internal void ClearFacebookId()
	{
		playerData.setFacebookId(string.Empty);
		SavePlayerData(true);
	}

	/// <summary>
	/// Encodes each friend id in Base64, posts the list and reloads friends once the server
	/// answers; an error or empty result does nothing more.
	/// </summary>
	private void OnFacebookFriendsLoaded(string error, FacebookFriendsResult result)
	{
		if (this == null)
		{
			return;
		}
		if (error != null)
		{
			Debug.LogWarning(StringTable.Get(-1075500425) + error);
			return;
		}
		if (result == null || result.data == null)
		{
			return;
		}
		JSONObject friendsJson = new JSONObject(JSONObject.Type.OBJECT);
		JSONObject idsJson = new JSONObject(JSONObject.Type.ARRAY);
		friendsJson.AddField(StringTable.Get(-1075500475), idsJson);
		for (int i = 0; i < result.data.Count; i++)
		{
			FacebookFriend friend = result.data[i];
			string scrambledId = NetworkManager.Base64Encode(friend.id);
			idsJson.Add(scrambledId);
		}
		Hashtable parameters = new Hashtable();
		parameters.Add(StringTable.Get(-1075474340), friendsJson.Print(false));
		NetworkManager.Instance.Send_Request(new ApiRequest(StringTable.Get(-1075500449) + Instance.GetPlayerId(), parameters, LoadFriends, false));
	}

	#endregion

	#region friend requests

	/// <summary>
	/// Removes the friend locally first, then asks the server and reloads friends from the
	/// response.
	/// </summary>
	internal void RemoveFriend(string friendId)
	{
		if (this == null)
		{
			return;
		}
		players.Remove(friendId);
		Hashtable parameters = new Hashtable();
		parameters.Add(StringTable.Get(-1075500408), friendId);
		NetworkManager.Instance.Send_Request(new ApiRequest(StringTable.Get(-1075500381) + Instance.GetPlayerId(), parameters, LoadFriends, false));
	}

	/// <summary>
	/// Adds a local record with an empty id so HasPendingFriendRequest is true before the server
	/// answers; the reload on response rebuilds both lists.
	/// </summary>
	internal void SendFriendRequest(string receiverId, string message)
	{
		if (this == null)
		{
			return;
		}
		JSONObject requestJson = new JSONObject(JSONObject.Type.OBJECT);
		requestJson.AddField(StringTable.Get(-1075499746), receiverId);
		requestJson.AddField(StringTable.Get(-1075449679), message);
		FriendRequest request = new FriendRequest();
		request.id = string.Empty;
		request.message = message;
		request.senderId = GetPlayerId();
		request.receiverId = receiverId;
		sentFriendRequests.Add(request);
		Hashtable parameters = new Hashtable();
		parameters.Add(StringTable.Get(-1075474340), requestJson.Print(false));
		NetworkManager.Instance.Send_Request(new ApiRequest(StringTable.Get(-1075499825) + Instance.GetPlayerId(), parameters, LoadFriendRequests, false));
	}

	/// <summary>
	/// Finds the request by id, taking the last match, and removes it locally. Accepting uses one
	/// URL and reloads friends; declining uses the other and reloads requests. The URL ends with
	/// the receiver id.
	/// </summary>
	internal void AnswerFriendRequest(bool accept, string requestId)
	{
		if (this == null)
		{
			return;
		}
		FriendRequest request = null;
		for (int i = 0; i < incomingFriendRequests.Count; i++)
		{
			if (requestId == incomingFriendRequests[i].id)
			{
				request = incomingFriendRequests[i];
			}
		}
		if (request != null)
		{
			JSONObject answerJson = new JSONObject(JSONObject.Type.OBJECT);
			answerJson.AddField(StringTable.Get(-1075499771), request.senderId);
			string url = StringTable.Get(-1075500391);
			if (accept)
			{
				url = StringTable.Get(-1075500290);
			}
			incomingFriendRequests.Remove(request);
			Hashtable parameters = new Hashtable();
			parameters.Add(StringTable.Get(-1075474340), answerJson.Print(false));
			if (accept)
			{
				NetworkManager.Instance.Send_Request(new ApiRequest(url + request.receiverId, parameters, LoadFriends, false));
			}
			else
			{
				NetworkManager.Instance.Send_Request(new ApiRequest(url + request.receiverId, parameters, LoadFriendRequests, false));
			}
		}
	}

	#endregion

	/// <summary>
	/// The flag is reset first, so it reflects only this batch; it is set when any notification has
	/// the special type.
	/// </summary>
	public void OnNotificationsReceived(string data)
	{
		hasSpecialNotification = false;
		if (string.IsNullOrEmpty(data))
		{
			return;
		}
		JSONObject jsonObject = new JSONObject(data);
		if (!jsonObject)
		{
			return;
		}
		JSONObject notifications = jsonObject.GetField(StringTable.Get(-1075500321));
		if (!notifications || !notifications.isContainer)
		{
			return;
		}
		for (int i = 0; i < notifications.list.Count; i++)
		{
			JSONObject notification = notifications.list[i];
			if (notification == null)
			{
				continue;
			}
			JSONObject typeNode = notification.GetField(StringTable.Get(-1075475319));
			if (!typeNode || !typeNode.IsString)
			{
				continue;
			}
			if (typeNode.str == StringTable.Get(-1075500245))
			{
				hasSpecialNotification = true;
			}
		}
	}

	#region language

	/// <summary>
	/// Saves the choice, then switches the language and font.
	/// </summary>
	internal void SetLanguage(string language)
	{
		playerData.setLanguage(language);
		SavePlayerData(false);
		ApplyLanguage(language);
	}

	internal string GetLanguage()
	{
		return playerData.getLanguage();
	}

	/// <summary>
	/// Switches language only when it differs. The default language key selects EnglishFont, six
	/// specific keys select AlternativeFont, and anything else uses DefaultFont.
	/// </summary>
	private void ApplyLanguage(string language)
	{
		if (language != Language.CurrentLanguageString())
		{
			Debug.Log(StringTable.Get(-1075500240) + language);
			Language.SwitchLanguage(language);
		}
		if (language == StringTable.Get(-1075502593))
		{
			MainFont = EnglishFont;
		}
		else if (language == StringTable.Get(-1075500179)
			|| language == StringTable.Get(-1075500188)
			|| language == StringTable.Get(-1075500161)
			|| language == StringTable.Get(-1075500170)
			|| language == StringTable.Get(-1075500215)
			|| language == StringTable.Get(-1075500224))
		{
			MainFont = AlternativeFont;
		}
		else
		{
			MainFont = DefaultFont;
		}
	}

	#endregion

	/// <summary>
	/// Replaces the card list from the response; an unparsable reward keeps the default. Reward and
	/// board settings change only the values present in the response.
	/// </summary>
	private void OnCardSheetLoaded(string data)
	{
		if (this == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(data))
		{
			return;
		}
		JSONObject jsonObject = new JSONObject(data);
		if (jsonObject == null)
		{
			return;
		}
		JSONObject cards = jsonObject.GetField(StringTable.Get(-1075449933));
		if (cards == null || !cards.isContainer)
		{
			return;
		}
		cardDetails = new List<DailyCardGame.CardDetails>(cards.list.Count);
		for (int i = 0; i < cards.list.Count; i++)
		{
			JSONObject cardJson = cards.list[i];
			if (!cardJson)
			{
				continue;
			}
			DailyCardGame.CardDetails card = default(DailyCardGame.CardDetails);
			JSONObject rewardNode = cardJson.GetField(StringTable.Get(-1075475319));
			if (rewardNode && rewardNode.IsString)
			{
				ToolKit.TryParseEnum<CardRewards>(ref card.reward, rewardNode.str);
			}
			cardJson.GetField(ref card.amount, StringTable.Get(-1075500198));
			cardDetails.Add(card);
		}
		JSONObject rewardSettings = jsonObject.GetField(StringTable.Get(-1075453238));
		if (rewardSettings != null && rewardSettings.isContainer)
		{
			rewardSettings.GetField(ref cardRewardRate, StringTable.Get(-1075500119));
			rewardSettings.GetField(ref cardRewardCap, StringTable.Get(-1075477083));
			rewardSettings.GetField(ref cardRewardMultiplier, StringTable.Get(-1075500100));
		}
		JSONObject boardSettings = jsonObject.GetField(StringTable.Get(-1075500111));
		if (boardSettings != null && boardSettings.isContainer)
		{
			boardSettings.GetField(ref cardBoardSize, StringTable.Get(-1075500156));
			boardSettings.GetField(ref cardBoardChance, StringTable.Get(-1075500142));
		}
	}

	/// <summary>
	/// Hands out the stored list itself, which is null until the card sheet has loaded.
	/// </summary>
	internal void GetCardGameSettings(out List<DailyCardGame.CardDetails> cards, out float rewardRate, out int rewardCap, out int rewardMultiplier, out int boardSize, out int boardChance)
	{
		cards = cardDetails;
		rewardRate = cardRewardRate;
		rewardCap = cardRewardCap;
		rewardMultiplier = cardRewardMultiplier;
		boardSize = cardBoardSize;
		boardChance = cardBoardChance;
	}

	#region premium buildings

	/// <summary>
	/// A negative count means the stored unlock count. Buildings unlock in order every three,
	/// stopping at the first not reached. Example: 7 unlocks parrot (3) and umbrella (6), while
	/// kraken needs 9.
	/// </summary>
	internal void UpdateFreePremiumBuildings(int unlockCount)
	{
		freePremiumBuildings.Clear();
		int count = 0;
		if (unlockCount < 0)
		{
			count = premiumBuildingUnlockCount;
		}
		else
		{
			count = unlockCount;
		}
		for (int i = 0; i < premiumBuildingOrder.Length; i++)
		{
			if (count >= i * 3 + 3)
			{
				freePremiumBuildings.Add(premiumBuildingOrder[i]);
			}
			else
			{
				break;
			}
		}
	}

	/// <summary>
	/// Returns the building unlocked at exactly this count: 3 gives parrot and 15 gives flag. Zero,
	/// non-multiples of three and 16 or more give NONE.
	/// </summary>
	internal eBuildingType GetPremiumBuildingForCount(int count)
	{
		if (count > 0 && count < 16 && count % 3 == 0)
		{
			return premiumBuildingOrder[(count - 3) / 3];
		}
		return eBuildingType.NONE;
	}

	/// <summary>
	/// Types outside the premium order can be built; premium types only once they are in
	/// freePremiumBuildings.
	/// </summary>
	internal bool CanBuildPremiumBuilding(eBuildingType buildingType)
	{
		if (!premiumBuildingOrder.Contains(buildingType))
		{
			return true;
		}
		if (freePremiumBuildings.Contains(buildingType))
		{
			return true;
		}
		return false;
	}

	internal bool IsFreePremiumBuilding(eBuildingType buildingType)
	{
		if (freePremiumBuildings == null)
		{
			return false;
		}
		return freePremiumBuildings.Contains(buildingType);
	}

	#endregion

	/// <summary>
	/// Converts days to hours and sends them with a signature, then extends the local shield
	/// without waiting for the server. The signature is the lowercase hex MD5 of player id, a fixed
	/// string and the hours. Example: 2 days sends 48 hours, and the 16 hash bytes give 32 hex
	/// characters, so the final padding changes nothing.
	/// </summary>
	internal void ActivateShield(int days, bool logEvent)
	{
		int hours = 24 * days;
		Hashtable parameters = new Hashtable();
		parameters.Add(StringTable.Get(-1075500046), hours);
		string signatureSource = Instance.GetPlayerId() + StringTable.Get(-1075502384) + hours.ToString();
		byte[] sourceBytes = new UTF8Encoding().GetBytes(signatureSource);
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(sourceBytes);
		string signature = string.Empty;
		for (int i = 0; i < hashBytes.Length; i++)
		{
			signature += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		parameters.Add(StringTable.Get(-1075475127), signature.PadLeft(32, '0'));
		NetworkManager.Instance.Send_Request(new ApiRequest(StringTable.Get(-1075500035) + Instance.GetPlayerId(), parameters, null, false));
		Instance.ExtendShield(hours);
		if (logEvent)
		{
			EventManager.Instance.AddEvent(PirateEventCreator.Defending(string.Format(StringTable.Get(-1075500090), hours)));
			Instance.SetShieldsActivated(Instance.GetShieldsActivated() + 1);
		}
	}

	private void OnFacebookSessionOpened()
	{
		CheckFacebookSession();
	}

	/// <summary>
	/// Errors and empty results are ignored. The static id is always updated, but a save is queued
	/// only when the stored id changes.
	/// </summary>
	private void OnFacebookMeLoaded(string error, FacebookMeResult result)
	{
		if (error != null)
		{
			return;
		}
		if (result == null)
		{
			return;
		}
		FacebookID = result.id;
		if (playerData.getFacebookId() != FacebookID)
		{
			playerData.setFacebookId(FacebookID);
			SavePlayerData(false);
		}
	}
}
