/*
 * Connects the Fuse SDK's remote game configuration and its ads to the game. Awake resets the
 * shared static state and subscribes to FuseSDK and GameManager events. Start opens a Fuse session
 * and then counts down a timeout while the configuration downloads. When the configuration
 * arrives, its string-to-string map is kept in a static field, and the static Override and lookup
 * methods parse JSON values from it to overwrite unit, building, mission, store and PvE numbers in
 * place. Most of these reads do nothing, or fall back to a default, until the configuration has
 * loaded without a timeout. Ad requests go through a shared real-time cooldown, and the zone of
 * the ad on screen is held until Fuse reports that the ad is closing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using FuseMisc;

public class QuabefenAppParameters : MonoBehaviour
{
    #region actions
    /// <summary>
    /// Raised from FuseSDK_AdWillClose with the zone that OnPlayerWatchAd stored, so subscribers
    /// learn which rewarded zone finished.
    /// </summary>
    public static System.Action<string> onAdWatched;
    /// <summary>
    /// Raised just before FuseSDK.ShowAdForZoneID, and only when an ad was reported available for
    /// the zone.
    /// </summary>
    public static System.Action<string> onAdWillShow;
    #endregion

    #region consts
    const string KEY_CONVERT_GOLD = "CONVERT_GOLD";
    /// <summary>
    /// Filled by AmountToSkulls with the type name and an optional suffix. For example, GOLD with
    /// isSecure gives "CONVERT_GOLD_SECURE", and TIME without it gives "CONVERT_TIME".
    /// </summary>
    const string KEY_CONVERT_FORMAT = "CONVERT_{0}{1}";

    /// <summary>
    /// The configuration value must parse as an int number of seconds; otherwise adCooldown keeps
    /// its default and a warning is logged.
    /// </summary>
    private const string KEY_AD_COOLDOWN = "AD_COOLDOWN";
    /// <summary>
    /// A JSON value holding chance, KINGDOM_LEVEL and REQUESTS_PER_ATTEMPT, read by
    /// CoroutineShowAd.
    /// </summary>
    const string KEY_REQUESTS_PER_ATTEMPT = "REQUESTS_PER_ATTEMPT";

    /// <summary>
    /// FuseSettingsLoad reads this as an int. ShowWatchAdButton reads it again as a JSON field.
    /// </summary>
    const string KEY_SHOW_WATCH_AD_BUTTON = "SHOW_WATCH_AD_BUTTON";

    /// <summary>
    /// The watch-ad button's zone (the rewarded pre-roll zone whose reward RewardPerWatchedAd
    /// reads), and the icon and sound of the gold it pays, as the other gold collections use them.
    /// </summary>
    public static readonly string FUSE_PEARL_AD_ZONE_ID = FuseMisc.Constants.RewardedAdOptionKey_ShowPreRoll;
    public const string COIN_GOLD = "TEXTURE_TRESURE_GOLD_COLLECT";
    public const string AUDIO_SFX_COLLECT_1 = "CoinsCollected";
    #endregion

    #region static members
    /// <summary>
    /// Per-instance seconds, counted down in real time by WaitUntilGameConfigLoadedOrTimeout.
    /// </summary>
    public float timeoutForGameConfigDownload = 10f;
    /// <summary>
    /// Both flags are static and reset only in Awake. Once the timeout flag is set, a configuration
    /// that arrives later still leaves every guarded read returning nothing.
    /// </summary>
    static bool gameConfigLoaded = false;
    static bool gameConfigTimedOut = false;
    static Dictionary<string, string> gameConfigData;

    /// <summary>
    /// Seconds between ads; the configuration can replace it.
    /// </summary>
    static int adCooldown = 30; // sec
    /// <summary>
    /// An absolute Time.realtimeSinceStartup value before which no ad may start. Config load and
    /// each shown ad push it forward.
    /// </summary>
    static float currentCooldown = 0;
    /// <summary>
    /// Counts CoroutineShowAd attempts and resets when Fuse reports a session start.
    /// </summary>
    static int adsInSession = 0;

    /// <summary>
    /// Set by OnPlayerWatchAd and cleared after the close callback reports it. ShowAd also clears
    /// it.
    /// </summary>
    static string currentAdZone = string.Empty;

    /// <summary>
    /// Parsed conversion tables keyed by the CONVERT_ key. Filled by AmountToSkulls only after the
    /// configuration has loaded.
    /// </summary>
    static Dictionary<string, JSONObject> skullResourceConversions;
    static Dictionary<string, JSONObject> pveDataConversions;
    static bool canDebugLog = false;

    /// <summary>
    /// Caches the first parsed reward JSON that had a CONVERT_GOLD field, so later
    /// RewardPerWatchedAd calls skip the config lookup.
    /// </summary>
    static JSONObject watchAdRewards;
    static JSONObject watchAdButtonVisibility;

    /// <summary>
    /// The public event below adds to and removes from this static delegate, so subscribers outlive
    /// any single instance and are called from OnFuseGameConfigLoaded.
    /// </summary>
    static Action<bool> gameConfigLoadedHandler;
    public static event Action<bool> onGameConfigLoaded
    {
        add
        {
            gameConfigLoadedHandler += value;
        }

        remove
        {
            gameConfigLoadedHandler -= value;
        }
    }
    #endregion

    #region properties
    public static bool IsGameConfigLoaded
    {
        get
        {
            return gameConfigLoaded;
        }
    }

    public static bool IsTimedOut
    {
        get
        {
            return gameConfigTimedOut;
        }
    }
    #endregion

    #region unity callbacks
    /// <summary>
    /// The caches and flags are static, so a new instance's Awake clears what an earlier one
    /// stored.
    /// </summary>
    void Awake()
    {
        skullResourceConversions = new Dictionary<string, JSONObject>();
        pveDataConversions = new Dictionary<string, JSONObject>();

        gameConfigLoaded = false;
        gameConfigTimedOut = false;
        
        // Every subscription here is undone in OnDestroy, keeping the two lists in step.
        FuseSDK.GameConfigurationReceived += OnFuseGameConfigLoaded;
        FuseSDK.SessionStartReceived += OnFuseSessionStart;
        FuseSDK.AdAvailabilityResponse += FuseSDK_AdAvailabilityResponse;
        FuseSDK.AdWillClose += FuseSDK_AdWillClose;

        GameManager.onPlayerStrongholdLoaded += OnPlayerStrongholdLoaded;
        GameManager.onWatchAdButtonClicked += OnPlayerWatchAd;
    }

    IEnumerator Start()
    {
        // The session is opened before the wait starts, so the countdown covers the configuration
        // request that follows it.
        FuseSDK._StartSession(PurchaseManager.GAME_CODE, false);
        yield return StartCoroutine(WaitUntilGameConfigLoadedOrTimeout());
    }

    void OnLevelWasLoaded(int level)
    {
        Debug.LogWarning("OnLevelWasLoaded: " + level);
    }

    void OnDestroy()
    {
        FuseSDK.GameConfigurationReceived -= OnFuseGameConfigLoaded;
        FuseSDK.SessionStartReceived -= OnFuseSessionStart;
        FuseSDK.AdAvailabilityResponse -= FuseSDK_AdAvailabilityResponse;
        FuseSDK.AdWillClose -= FuseSDK_AdWillClose;

        GameManager.onPlayerStrongholdLoaded -= OnPlayerStrongholdLoaded;
        GameManager.onWatchAdButtonClicked -= OnPlayerWatchAd;
    }

    /// <summary>
    /// Starting a session restarts the count that CoroutineShowAd compares against
    /// REQUESTS_PER_ATTEMPT.
    /// </summary>
    void OnFuseSessionStart()
    {
        adsInSession = 0;
        Debug.Log("[Fuse] Session Start Callback");
    }
    #endregion

    #region coroutines
    /// <summary>
    /// Counts down timeoutForGameConfigDownload each frame. It stops early if the configuration
    /// loads, and otherwise marks a timeout once the budget is spent.
    /// </summary>
    IEnumerator WaitUntilGameConfigLoadedOrTimeout()
    {
        Debug.LogWarning("QuabefenAppParam start: " + Time.realtimeSinceStartup);
        float timeout = timeoutForGameConfigDownload;
        while (!IsGameConfigLoaded && timeout > 0)
        {
            // RealTime.deltaTime drives the countdown instead of the frame-scaled delta.
            timeout -= RealTime.deltaTime;
            yield return null;
        }

        // If the configuration arrived in time, the timeout is still positive and the flag stays
        // false. With the default 10 and no configuration, the flag becomes true after about 10
        // seconds.
        gameConfigTimedOut = (timeout <= 0);

        Debug.LogWarning("QuabefenAppParam end: " + Time.realtimeSinceStartup);
    }

    /// <summary>
    /// Lets other code wait for the configuration outcome before acting. The callback runs whether
    /// the configuration loaded or the timeout fired, so it must check IsGameConfigLoaded and
    /// IsTimedOut itself.
    /// </summary>
    public static IEnumerator WaitToLoadData(Action<string, string> callback, string context, string key)
    {
        Debug.LogWarning("QuabefenAppParam start: " + Time.realtimeSinceStartup);
        // Ends only when the configuration callback sets the loaded flag or the instance countdown
        // sets the timeout flag.
        while (!IsGameConfigLoaded && !IsTimedOut)
        {
            yield return null;
        }

        Debug.LogWarning("QuabefenAppParam end: " + Time.realtimeSinceStartup);

        if (callback != null)
        {
            callback(context, key);
        }
    }
    #endregion

    #region fuse_callbacks
    // server request complete
    private void OnFuseGameConfigLoaded()
    {
        // Runs when Fuse reports that the configuration was received. The map is stored before any
        // flag changes.
        gameConfigData = FuseSDK.GetGameConfiguration();

        if (gameConfigData == null)
        {
            Debug.LogWarning("gameConfigData null");
            // When no map comes back, listeners get false and the loaded flag stays false, so only
            // the countdown can end the waits.
            if (gameConfigLoadedHandler != null)
            {
                gameConfigLoadedHandler(false);
            }
            return;
        }

        foreach (var item in gameConfigData)
        {
            Debug.Log("gameConfigData Key " + item.Key + " Value: " + item.Value);
        }
        // Listeners run before gameConfigLoaded is set, so GetFieldValue and the Override methods
        // called from inside a listener still see the configuration as not loaded.
        if (gameConfigLoadedHandler != null)
        {
            gameConfigLoadedHandler(true);
        }
        // Applies the cooldown and button settings before the loaded flag opens the other readers.
        FuseSettingsLoad();

        gameConfigLoaded = true;
    }

    /// <summary>
    /// Gives the raw configuration string for a key. An unloaded configuration, a timeout and a
    /// missing key all return the same empty string, so callers cannot tell them apart.
    /// </summary>
    public static string GetFieldValue(string key)
    {
        if (!IsGameConfigLoaded || IsTimedOut)
        {
            return string.Empty;
        }

        if (gameConfigData.ContainsKey(key))
        {
            return gameConfigData[key];
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Reads AD_COOLDOWN and SHOW_WATCH_AD_BUTTON from the map; a missing or unparsable value
    /// leaves the current setting.
    /// </summary>
    private static void FuseSettingsLoad()
    {
        if (gameConfigData.ContainsKey(KEY_AD_COOLDOWN))
        {
            int value;
            if (int.TryParse(gameConfigData[KEY_AD_COOLDOWN], out value))
            {
                adCooldown = value;
            }
            else
            {
                Debug.LogWarning("KEY_AD_COOLDOWN is invalid");
            }
        }

        // This arms the cooldown at config load, so the first ad can start only adCooldown seconds
        // later (30 by default).
        currentCooldown = Time.realtimeSinceStartup + adCooldown;

        if (gameConfigData.ContainsKey(KEY_SHOW_WATCH_AD_BUTTON))
        {
            int value;
            if (int.TryParse(gameConfigData[KEY_SHOW_WATCH_AD_BUTTON], out value))
            {
                // Any nonzero integer shows the button; 0 hides it.
                GameManager.showWatchAdButton = !(value == 0);
            }
            else
            {
                Debug.LogWarning("KEY_SHOW_WATCH_AD_BUTTON is invalid");
            }
        }
    }

    /// <summary>
    /// Raised by GameManager when the player's stronghold loads, and turned into a possible delayed
    /// ad.
    /// </summary>
    void OnPlayerStrongholdLoaded()
    {
        CoroutineRequestToShowWatchAdBuilding();
    }

    /// <summary>
    /// Runs a random check on the REQUESTS_PER_ATTEMPT settings and, if it passes, schedules ShowAd
    /// 0.1 seconds later. When the key is absent it does nothing and does not count the attempt.
    /// </summary>
    void CoroutineShowAd()
    {
        if (!IsGameConfigLoaded || IsTimedOut)
        {
            if (canDebugLog)
            {
                Debug.LogWarning("Cannot Show Ad. Timed out or config has not been loaded");
            }
            return;
        }

        string valueText;
        string key = KEY_REQUESTS_PER_ATTEMPT;

        if (gameConfigData.ContainsKey(key))
        {
            float chance = 0.1f;
            int playerKingdomLevel = 3;
            int requestsPerAttempt = 3;

            valueText = gameConfigData[key];
            JSONObject data = new JSONObject(valueText);

            if (data == null)
            {
                Debug.LogWarning("Invalid JSON from " + key);
                return;
            }

            // Counted before the check, so with requestsPerAttempt 3 the first two attempts of a
            // session always fail and the third onward may pass.
            adsInSession++;

            chance = 0.1f;

            playerKingdomLevel = 3;
            
            requestsPerAttempt = 3;  

            int playerLevel = GameManager.Instance.GetLevel();

            if (data.HasField("chance"))
            {
                chance = data["chance"].n;
            }

            if (data.HasField("KINGDOM_LEVEL"))
            {
                playerKingdomLevel = (int)data["KINGDOM_LEVEL"].n;
            }

            if (data.HasField("REQUESTS_PER_ATTEMPT"))
            {
                requestsPerAttempt = (int)data["REQUESTS_PER_ATTEMPT"].n;
            }

            // All three must hold. Example: chance 0.25 needs a roll under 0.25, player level at
            // least KINGDOM_LEVEL, and at least REQUESTS_PER_ATTEMPT attempts this session.
            // Missing fields default to 0.1, 3 and 3.
            if (UnityEngine.Random.Range(0f, 1f) < chance && playerLevel >= playerKingdomLevel && requestsPerAttempt <= adsInSession)
            {
                Invoke("ShowAd", 0.1f);
            }
            else
            {
                Debug.Log("Failed ad request. Eh! Better luck next time");
            }
        }
    }

    /// <summary>
    /// Uses the post-roll key's chance and KINGDOM_LEVEL, with defaults 0.1 and 3. On a passing
    /// roll it schedules ShowAd a second later.
    /// </summary>
    void CoroutineRequestToShowWatchAdBuilding()
    {
        if (!IsGameConfigLoaded || IsTimedOut)
        {
            if (canDebugLog)
            {
                Debug.LogWarning("Cannot Show watch ad button. Timed out or config has not been loaded");
            }
            return;
        }

        string valueText;
        string key = FuseMisc.Constants.RewardedAdOptionKey_ShowPostRoll;

        if (gameConfigData.ContainsKey(key))
        {
            valueText = gameConfigData[key];
            JSONObject data = new JSONObject(valueText);

            if (data == null)
            {
                Debug.LogWarning("Invalid JSON from " + key);
                return;
            }

            float chance = 0.1f;
            int playerKingdomLevel = 3;

            chance = 0.1f;

            playerKingdomLevel = 3;

            int playerLevel = GameManager.Instance.GetLevel();
            // The ad is offered only when no carpenter is free, so the availableCarpenters <= 0
            // test below fails whenever a builder is idle.
            int availableCarpenters = BuildingManager.Instance.GetAvailableCarpenters();

            if (data.HasField("chance"))
            {
                chance = data["chance"].n;
            }

            if (data.HasField("KINGDOM_LEVEL"))
            {
                playerKingdomLevel = (int)data["KINGDOM_LEVEL"].n;
            }

            if (UnityEngine.Random.Range(0f, 1f) < chance && playerLevel >= playerKingdomLevel && availableCarpenters <= 0)
            {
                Invoke("ShowAd", 1f);
            }
            else
            {
                Debug.Log("Ad zone TRACK_BUILD: Failed ad request. Eh! Better luck next time");
            }
        }
    }

    // for future use..
    void ShowAd()
    {
        // ShowAd needs the UniRateListener instance, because it reports ad status to it before the
        // cooldown check.
        if (UniRateListener.instance == null)
        {
            Debug.Log("Cannot show ad. Get uniraterListener class first!");
            return;
        }

        UniRateListener.instance.GetAdStatus(true);

        // An ad inside the cooldown window is refused with a log of the seconds left.
        if (Time.realtimeSinceStartup < currentCooldown)
        {
            Debug.Log("Cannot show ad. Wait " + (currentCooldown - Time.realtimeSinceStartup).ToString() + " secs first!");
            return;
        }

        currentAdZone = string.Empty;

        bool adsAvailable = FuseSDK.IsAdAvailableForZoneID(currentAdZone);
    }

    /// <summary>
    /// Only logs Fuse's availability answer and its error.
    /// </summary>
    private void FuseSDK_AdAvailabilityResponse(bool isAvailable, FuseMisc.FuseError error)
    {
        Debug.Log("isAvailable: " + isAvailable + " Error=" + error.ToString());
    }

    /// <summary>
    /// Fuse calls this as an ad closes. Ad status is reset, the stored zone is reported through
    /// onAdWatched, and the zone is then cleared, in that order, so subscribers see the zone that
    /// was shown.
    /// </summary>
    private void FuseSDK_AdWillClose()
    {
        Debug.Log("[Fuse] SDK_AdWillClose");
        if (UniRateListener.instance != null)
        {
            UniRateListener.instance.GetAdStatus(false);
        }
        if (onAdWatched != null)
        {
            onAdWatched(currentAdZone);
        }
        currentAdZone = string.Empty;
    }

    /// <summary>
    /// Handles the watch-ad button from GameManager. It stores the zone, asks Fuse whether an ad is
    /// ready, and either shows it or reports onNoAdAvailable for that zone.
    /// </summary>
    public void OnPlayerWatchAd(string adZone)
    {
        if (UniRateListener.instance == null)
        {
            Debug.Log("Cannot show ad. Get uniraterListener class first!");
            return;
        }

        // The same cooldown as automatic ads, so a button press right after any shown ad is
        // refused.
        if (Time.realtimeSinceStartup < currentCooldown)
        {
            Debug.Log("Cannot watch ad. Wait " + (currentCooldown - Time.realtimeSinceStartup).ToString() + " secs first!");
            return;
        }

        Debug.Log("currentAdZone: " + currentAdZone + ", adZone passed=" + adZone);

        // Stored before the availability check, so onNoAdAvailable and a later close callback both
        // see the requested zone.
        currentAdZone = adZone;

        bool adsAvailable = FuseSDK.IsAdAvailableForZoneID(currentAdZone);

        if (adsAvailable)
        {
            UniRateListener.instance.GetAdStatus(true);
            // The cooldown restarts only when an ad is actually shown, not when none was
            // available.
            currentCooldown = Time.realtimeSinceStartup + adCooldown;

            if (onAdWillShow != null)
            {
                onAdWillShow(currentAdZone);
            }

            FuseSDK.ShowAdForZoneID(currentAdZone);
        }
        else if (GameManager.onNoAdAvailable != null)
        {
            GameManager.onNoAdAvailable(currentAdZone);
        }
    }
    #endregion

    #region fuse(api) methods
    #region static methods
    /// <summary>
    /// Gives the gold a rewarded zone pays. Only the pre-roll and post-roll keys are recognised.
    /// Any other zone, and any configuration value without a CONVERT_GOLD field, falls back to
    /// GameManager.Instance.cardGameAdReward.
    /// </summary>
    public static int RewardPerWatchedAd(string adZone)
    {
        int rewardedAmount = 0;

        JSONObject jsonData = null;
        // A cached reward object is used when it has the zone's button-text field; in that case
        // jsonData stays null and the last block is skipped.
        if (adZone == FuseMisc.Constants.RewardedAdOptionKey_ShowPreRoll && watchAdRewards != null && watchAdRewards.HasField(FuseMisc.Constants.RewardedOptionKey_PreRollYesButtonText))
        {
            rewardedAmount = (int)watchAdRewards[FuseMisc.Constants.RewardedOptionKey_PreRollYesButtonText].n;
        }
        else if (adZone == FuseMisc.Constants.RewardedAdOptionKey_ShowPostRoll && watchAdRewards != null && watchAdRewards.HasField(FuseMisc.Constants.RewardedOptionKey_PostRollContinueButtonText))
        {
            rewardedAmount = (int)watchAdRewards[FuseMisc.Constants.RewardedOptionKey_PostRollContinueButtonText].n;
        }
        else
        {
            if (adZone == FuseMisc.Constants.RewardedAdOptionKey_ShowPreRoll)
            {
                jsonData = new JSONObject(GetFieldValue(FuseMisc.Constants.RewardedOptionKey_PreRollYesButtonText));
            }
            else if (adZone == FuseMisc.Constants.RewardedAdOptionKey_ShowPostRoll)
            {
                jsonData = new JSONObject(GetFieldValue(FuseMisc.Constants.RewardedOptionKey_PostRollContinueButtonText));
            }

            // A value that parsed but has no CONVERT_GOLD field is not cached, so the next call
            // parses the configuration again.
            if (jsonData == null || !jsonData.HasField(KEY_CONVERT_GOLD))
            {
                return GameManager.Instance.cardGameAdReward;
            }

            // Only one reward object is cached for both zones, so whichever zone is read first
            // fills the shared cache.
            watchAdRewards = jsonData;
        }

        if (jsonData != null && jsonData.HasField(KEY_CONVERT_GOLD))
        {
            rewardedAmount = (int)jsonData[KEY_CONVERT_GOLD].n;
        }

        return rewardedAmount;
    }

    /// <summary>
    /// Returns the cached visibility flag when one is stored. Otherwise it parses the
    /// SHOW_WATCH_AD_BUTTON value, returns GameManager.showWatchAdButton unless that JSON has a
    /// CONVERT_GOLD field, and caches it when it does.
    /// </summary>
    public static bool ShowWatchAdButton()
    {
        bool showWatchAdButton = true;

        JSONObject jsonData = null;
        if (watchAdButtonVisibility != null && watchAdButtonVisibility.HasField(KEY_SHOW_WATCH_AD_BUTTON))
        {
            showWatchAdButton = watchAdButtonVisibility[KEY_SHOW_WATCH_AD_BUTTON].b;
        }
        else
        {
            jsonData = new JSONObject(GetFieldValue(KEY_SHOW_WATCH_AD_BUTTON));

            if (jsonData == null || !jsonData.HasField(KEY_CONVERT_GOLD))
            {
                return GameManager.showWatchAdButton;
            }

            watchAdButtonVisibility = jsonData;
        }

        if (jsonData != null && jsonData.HasField(KEY_CONVERT_GOLD))
        {
            showWatchAdButton = jsonData[KEY_CONVERT_GOLD].b;
        }

        return showWatchAdButton;
    }

    /// <summary>
    /// Resource kinds whose names become part of the CONVERT_ configuration keys.
    /// </summary>
    public enum ResourceToSkullsType
    {
        TIME,GOLD,RUM
    }
    /// <summary>
    /// TIME amounts are multiplied by 60 before lookup. The key is CONVERT_ and the type's name,
    /// with _SECURE for a secure lookup. Parsed tables are cached per key for the process lifetime
    /// once the config has loaded; a lookup made before that returns -1 and caches nothing.
    /// </summary>
    public static int AmountToSkulls(double amount, ResourceToSkullsType type, bool isSecure)
    {
        int skullsToGive = -1;

        // Minutes become seconds. For example, an amount of 2 for TIME is looked up as 120.
        float amountConverted = (float)amount;

        if (type == ResourceToSkullsType.TIME)
        {
            amountConverted = (float)amount * 60;
        }

        // The enum name goes into the key as written, so renaming a member changes which
        // configuration value is read.
        string keyData = string.Format(KEY_CONVERT_FORMAT, ((ResourceToSkullsType)type).ToString(), (!isSecure) ? string.Empty : "_SECURE");

        JSONObject jsonData = null;
        if (skullResourceConversions.ContainsKey(keyData))
        {
            jsonData = skullResourceConversions[keyData];
        }
        else
        {
            jsonData = new JSONObject(GetFieldValue(keyData));
            // Parsed before the check, so a lookup before the configuration loads still parses an
            // empty string but keeps nothing.
            if (IsGameConfigLoaded && !IsTimedOut)
                skullResourceConversions.Add(keyData, jsonData);
        }

        bool complete = false;
        int current = 0;
        if (jsonData != null)
        {
            float amountFrom = 0f;
            float amountTo = 0f;
            float skullFrom = 0f;
            float skullTo = 0f;
            int ID = 1;
            while (!complete)
            {
                string this_key = current.ToString();
                string next_key = (current + 1).ToString();
                // Rows are keyed "0", "1", and so on, each a list of at least five numbers:
                // amountFrom, amountTo, skullFrom, skullTo and ID. A missing or short row stops
                // the walk, so a table without row "0" gives -1.
                if (jsonData.HasField(this_key)
                    && jsonData[this_key].list != null
                    && jsonData[this_key].list.Count >= 5)
                {
                    skullFrom = jsonData[this_key].list[2].n;

                    // Picks the first row whose third number is at least the converted amount, or
                    // the last row when the amount exceeds every row.
                    if (amountConverted <= skullFrom || !jsonData.HasField(next_key))
                    {
                        amountFrom = jsonData[this_key].list[0].n;
                        amountTo = jsonData[this_key].list[1].n;
                        skullTo = jsonData[this_key].list[3].n;
                        ID = (int)jsonData[this_key].list[4].n;

                        // Both clamps keep the lower bound at or below the upper bound, so the
                        // differences below are never negative.
                        if (amountFrom < amountTo)
                        {
                            amountTo = amountFrom;
                        }

                        if (skullFrom < skullTo)
                        {
                            skullTo = skullFrom;
                        }

                        // A zero in any bound skips interpolation and gives the row's ID.
                        if (Mathf.Approximately(amountFrom, 0) || Mathf.Approximately(amountTo, 0) || Mathf.Approximately(skullFrom, 0) || Mathf.Approximately(skullTo, 0))
                        {
                            skullsToGive = ID;
                        }
                        else
                        {
                            // Linear interpolation from the row's ID. For example, row [10, 5,
                            // 120, 60, 3] with an amount of 120 gives (10-5)/(120-60)*(120-60)+3 =
                            // 8.
                            skullsToGive = (int)Mathf.Round((amountFrom - amountTo) / (skullFrom - skullTo) * (amountConverted - skullTo) + ID);
                        }

                        complete = true;
                    }
                }
                else
                {
                    // Reaching a missing row ends the loop; any result already chosen stays.
                    complete = true;
                }

                current++;
            }
        }

        return skullsToGive;
    }

    /// <summary>
    /// Overwrites a unit's stats from the "&lt;TYPE&gt;_STATS" JSON. Only the fields present
    /// change, so an absent field keeps the unit's current value.
    /// </summary>
    public static void OverrideUnitStats(UnitStat unit)
    {
        if (unit == null)
        {
            return;
        }

        if (!IsGameConfigLoaded || IsTimedOut)
        {
            if (canDebugLog)
            {
                Debug.LogWarning("Cannot override unit stats. Timed out or config has not been loaded");
            }
            return;
        }

        // The key comes from the upper-cased unit type name followed by _STATS.
        string key = unit.types.ToString().ToUpper() + "_STATS";
        if (gameConfigData.ContainsKey(key))
        {
            string valueText = gameConfigData[key];
            JSONObject data = new JSONObject(valueText);

            if (data == null)
            {
                Debug.LogWarning("Invalid JSON from " + key);
                return;
            }

            if (data.HasField("damage"))
            {
                unit.damage = (int)data["damage"].n;
            }

            if (data.HasField("health"))
            {
                unit.maxHitpoints = (int)data["health"].n;
            }              

            if (data.HasField("attackspeed"))
            {
                unit.attackSpeed = data["attackspeed"].n;
            }

            if (data.HasField("walkspeed"))
            {
                unit.walkSpeed = data["walkspeed"].n;
            }

            if (data.HasField("cost"))
            {
                unit.price = (int)data["cost"].n;
            }

            if (data.HasField("trainingduration"))
            {
                unit.trainingTime = (float)data["trainingduration"].n;
            }

            if (data.HasField("population"))
            {
                unit.populationRequirement = (int)data["population"].n;
            }

            if (data.HasField("attackrange"))
            {
                unit.attackRange = data["attackrange"].n;
            }
        }
    }

    /// <summary>
    /// Reads "&lt;TYPE&gt;_UPGRADE_STATS", where each field is an array indexed by upgrade level.
    /// </summary>
    public static void OverrideUnitUpgradeStats(UpgradeStat upgradeStat, UnitTypes unitTypes, int level)
    {
        if (upgradeStat == null)
        {
            return;
        }

        if (!IsGameConfigLoaded || IsTimedOut)
        {
            if (canDebugLog)
            {
                Debug.LogWarning("Cannot override unit upgrade stats. Timed out or config has not been loaded");
            }
            return;
        }

        // Level 1 reads element 0. A level of 0 or one past the array's end fails the bounds
        // checks and leaves that field unchanged.
        int index = level - 1;
        string key;
        JSONObject jsonData;

        key = unitTypes.ToString().ToUpper() + "_UPGRADE_STATS";
        if (gameConfigData.ContainsKey(key))
        {
            string valueText = gameConfigData[key];
            jsonData = new JSONObject(valueText);

            if (jsonData == null)
            {
                Debug.LogWarning("Invalid JSON from " + key);
                return;
            }

            key = "cost";
            if (jsonData.HasField(key) && jsonData[key].list != null && index >= 0 && index < jsonData[key].list.Count)
            {
                upgradeStat.rumPrice = (int)jsonData[key].list[index].n;
            }

            key = "duration";
            if (jsonData.HasField(key) && jsonData[key].list != null && index >= 0 && index < jsonData[key].list.Count)
            {                
                upgradeStat.upgradingTime = (int)jsonData[key].list[index].n;
            }

            key = "requiredlevel";
            if (jsonData.HasField(key) && jsonData[key].list != null && index >= 0 && index < jsonData[key].list.Count)
            {
                upgradeStat.levelRequirement = (int)jsonData[key].list[index].n;
            }

            key = "increasecost";
            if (jsonData.HasField(key) && jsonData[key].list != null && index >= 0 && index < jsonData[key].list.Count)
            {
                upgradeStat.priceIncrease = (int)jsonData[key].list[index].n;
            }
        }
    }

    /// <summary>
    /// Reads "&lt;TYPE&gt;_STATS_LEVEL_&lt;n&gt;" for the building level's own number and
    /// overwrites only the fields present.
    /// </summary>
    public static void OverrideBuildingLevel(BuildingLevel buildingLevel, eBuildingType eBuildingType)
    {
        if (buildingLevel == null)
        {
            return;
        }

        if (!IsGameConfigLoaded || IsTimedOut)
        {
            if (canDebugLog)
            {
                Debug.LogWarning("Cannot override building level. Timed out or config has not been loaded");
            }
            return;
        }

        int level = buildingLevel.level;

        // For example, level 2 of a type gives "<TYPE>_STATS_LEVEL_2". Upper-casing the number has
        // no effect.
        string key = eBuildingType.ToString().ToUpper() + "_STATS_LEVEL_" + level.ToString().ToUpper();
        if (gameConfigData.ContainsKey(key))
        {
            string valueText = gameConfigData[key];
            JSONObject data = new JSONObject(valueText);

            if (data == null)
            {
                Debug.LogWarning("Invalid JSON from " + key);
                return;
            }

            if (data.HasField("health"))
            {
                buildingLevel.hitpoints = (int)data["health"].n;
            }

            if (data.HasField("cost"))
            {
                buildingLevel.price = (int)data["cost"].n;
            }

            if (data.HasField("buildtime"))
            {
                buildingLevel.buildingtime = data["buildtime"].n;
            }

            if (data.HasField("storage"))
            {
                buildingLevel.itemStorageAmount = (int)data["storage"].n;
            }

            // for military camp
            if (data.HasField("queuelength"))
            {
                buildingLevel.queuesize = (int)data["queuelength"].n;
            }

            if (data.HasField("productionspeed"))
            {
                buildingLevel.productionspeed = data["productionspeed"].n;
            }

            if (data.HasField("pickupprobability"))
            {
                buildingLevel.pickupprobability = (float)data["pickupprobability"].n;
            }
        }
    }

    /// <summary>
    /// Reward arrays live under the key passed in as missionCsv and are indexed by mission id minus
    /// one, so mission 1 reads element 0.
    /// </summary>
    public static void OverrideMissionDatas(MissionManager.BaseMissionData currentMission, int currentMissionId, string missionCsv)
    {
        if (currentMission == null)
        {
            return;
        }

        if (!IsGameConfigLoaded || IsTimedOut)
        {
            if (canDebugLog)
            {
                Debug.LogWarning("Cannot Override Mission Data. Timed out or config has not been loaded");
            }
            return;
        }

        if (gameConfigData.ContainsKey(missionCsv))
        {
            string valueText = gameConfigData[missionCsv];
            JSONObject data = new JSONObject(valueText);

            if (data == null)
            {
                Debug.LogWarning("Invalid JSON from " + missionCsv);
                return;
            }

            int index = currentMissionId - 1;
            string key;

            // This array feeds rewardGold.
            key = "ROM_REWARD";
            if (data.HasField(key) && data[key].list != null && index >= 0 && index < data[key].list.Count)
            {
                currentMission.rewardGold = (int)data[key].list[index].n;
            }

            key = "XP_REWARD";
            if (data.HasField(key) && data[key].list != null && index >= 0 && index < data[key].list.Count)
            {
                currentMission.rewardXp = (int)data[key].list[index].n;
            }

            key = "SKULL_REWARD";
            if (data.HasField(key) && data[key].list != null && index >= 0 && index < data[key].list.Count)
            {
                currentMission.rewardSkulls = (int)data[key].list[index].n;
            }
        }
    }

    /// <summary>
    /// Only products that yield skulls are adjusted. Their "BUY_&lt;productId&gt;" JSON may change
    /// priority and yield.
    /// </summary>
    public static void OverrideStoreData(global::StoreData storeData)
    {
        if (storeData == null)
        {
            return;
        }

        if (storeData.yieldType != global::InGameCurrency.SKULLS)
        {
            return;
        }

        if (!IsGameConfigLoaded || IsTimedOut)
        {
            if (canDebugLog)
            {
                Debug.LogWarning("Cannot override store data. Timed out or config has not been loaded");
            }
            return;
        }

        // For example, productId p gives the key "BUY_p".
        string key = "BUY_" + storeData.productId;
        if (gameConfigData.ContainsKey(key))
        {
            string valueText = gameConfigData[key];
            JSONObject data = new JSONObject(valueText);

            if (data == null)
            {
                Debug.LogWarning("Invalid JSON from " + key);
                return;
            }

            if (data.HasField("priority"))
            {
                storeData.priority = (int)data["priority"].n;
            }

            if (data.HasField("yield"))
            {
                storeData.yield = (int)data["yield"].n;
            }
        }
    }

    /// <summary>
    /// All immunity products share one BUY_IMMUNITY JSON. Each takes its price from the field named
    /// by its own localization key.
    /// </summary>
    public static void OverrideImmunityData(global::StoreData storeData)
    {
        if (storeData == null)
        {
            return;
        }

        if (!IsGameConfigLoaded || IsTimedOut)
        {
            if (canDebugLog)
            {
                Debug.LogWarning("Cannot override immunity data. Timed out or config has not been loaded");
            }
            return;
        }

        string key = "BUY_IMMUNITY";
        if (gameConfigData.ContainsKey(key))
        {
            string valueText = gameConfigData[key];
            JSONObject data = new JSONObject(valueText);

            if (data == null)
            {
                Debug.LogWarning("Invalid JSON from " + key);
                return;
            }

            string newKey = storeData.localizationKey;
            if (data.HasField(newKey))
            {
                storeData.price = data[newKey].n;
            }
        }
    }

    /// <summary>
    /// Finds the configuration value naming the PvE key, caches its parsed JSON, and copies
    /// AMOUNT_GOLD and AMOUNT_RUM into the level data when present.
    /// </summary>
    public static void OverridePveData(string pveKeyNeeded, global::GameManager.PveLevelData pveLevelData)
    {
        if (pveLevelData == null)
        {
            return;
        }

        if (!IsGameConfigLoaded || IsTimedOut)
        {
            if (canDebugLog)
            {
                Debug.LogWarning("Cannot override Pve Data. Timed out or config has not been loaded");
            }
            return;
        }

        if (pveDataConversions == null)
        {
            pveDataConversions = new Dictionary<string, JSONObject>();
        }

        // Searches for the first config value whose text contains the key as a quoted string, so a
        // key that is the prefix of another (level 1 and level 10) matches only its own value.
        // Dictionary order is not defined, so if several values match, which one wins is not
        // fixed. Only hits are cached, so a miss rescans on every call.
        if (!pveDataConversions.ContainsKey(pveKeyNeeded))
        {
            foreach (var item in gameConfigData)
            {
                if (item.Value.Contains("\"" + pveKeyNeeded + "\""))
                {
                    pveDataConversions.Add(pveKeyNeeded, new JSONObject(item.Value));
                    break;
                }
            }
        }

        // A key never found in any value leaves the level data unchanged.
        if (pveDataConversions.ContainsKey(pveKeyNeeded))
        {
            JSONObject jsonData = pveDataConversions[pveKeyNeeded];

            if (jsonData == null)
            {
                Debug.LogWarning("Invalid JSON from " + pveKeyNeeded);
                return;
            }

            string key;

            key = "AMOUNT_GOLD";
            if (jsonData.HasField(key))
            {
                pveLevelData.goldAmount = (int)jsonData[key].n;
            }

            key = "AMOUNT_RUM";
            if (jsonData.HasField(key))
            {
                pveLevelData.rumAmount = (int)jsonData[key].n;
            }
        }
    }
    #endregion
    #endregion
}
