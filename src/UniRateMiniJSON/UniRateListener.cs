/*
 * Decides when to ask the player for a store rating and keeps the rating counters in the game
 * manager's saved player data. Game events such as a won battle, a level-up, a player load, a
 * closed window or a closed ad set flags. They then call CheckAndOpenRateDialog, which runs the
 * CheckRemoteConfig gate and asks UniRate to show its prompt. UniRate's callbacks feed the user's
 * answer back into the counters, and most changes are saved at once. One listener instance
 * survives scene loads, and the same file holds the JSON entry points that hand strings to a
 * parser and values to a serializer.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections;
using UniRateMiniJSON;
using System.Collections.Generic;

public class UniRateListener : MonoBehaviour
{
    /// <summary>
    /// Set by the first handled player load; until then the gate refuses every prompt, and later
    /// loads no longer count sessions.
    /// </summary>
    private bool hasOpened = false;
    /// <summary>
    /// True while an ad is reported open; the gate refuses to prompt during that time.
    /// </summary>
    private bool adOpend = false;
    public static UniRateListener instance = null;

    /// <summary>
    /// Each RATE_ property reads and writes GameManager.Instance directly, so the rating state is
    /// stored and saved with the player data rather than in this component.
    /// </summary>
    public bool RATE_ShouldRate
    {
        get { return GameManager.Instance.ShouldRate; }
        set { GameManager.Instance.ShouldRate = value; }
    }

    public bool RATE_Victory
    {
        get { return GameManager.Instance.Victory; }
        set { GameManager.Instance.Victory = value; }
    }

    public bool RATE_LevelUp
    {
        get { return GameManager.Instance.LevelUp; }
        set { GameManager.Instance.LevelUp = value; }
    }

    public bool RATE_ShowPopup
    {
        get { return GameManager.Instance.ShowPopup; }
        set { GameManager.Instance.ShowPopup = value; }
    }

    public int RATE_PopUpCounter
    {
        get { return GameManager.Instance.PopUpCounter; }
        set { GameManager.Instance.PopUpCounter = value; }
    }

    public int RATE_SessionCounter
    {
        get { return GameManager.Instance.SessionCounter; }
        set { GameManager.Instance.SessionCounter = value; }
    }

    public int RATE_LevelCriterion
    {
        get { return GameManager.Instance.LevelCriterion; }
        set { GameManager.Instance.LevelCriterion = value; }
    }

    void Awake()
    {
        // A second listener destroys itself here, so the event handlers are registered only once.
        if (instance)
        {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
    // Use this for initialization
    void Start()
    {
        // Rating prompts are run only for the Google Play store; for any other store this object
        // is destroyed.
        if (PurchaseManager.Store != StoreType.Google_Play_Store)
        {
            Destroy(this.gameObject);
        }

        GameManager.onPlayerLoaded += PlayerLoadedHandler;
        GUIManager.onWindowClose += WindowClosedHandler;

        //UniRate CallBacks
        if (UniRate.Instance != null)
        {
            //asks if user should rate app
            UniRate.Instance.ShouldUniRatePromptForRating += ShouldUniRatePromptForRating;
            //asks if should rate the app i.e. perform action 
            UniRate.Instance.ShouldUniRateOpenRatePage += ShouldUniRateOpenRatePage;
            //informs user is prompted to rate
            UniRate.Instance.OnPromptedForRating += OnPromptedForRating;
            //informs that app has ben updated
            UniRate.Instance.OnDetectAppUpdated += OnDetectAppUpdated;
            UniRate.Instance.OnUniRateFaild += OnUniRateFaild;
            //informs user attempt to rate
            UniRate.Instance.OnUserAttemptToRate += OnUserAttemptToRate;
            //informs user decline to rate
            UniRate.Instance.OnUserDeclinedToRate += OnUserDeclinedToRate;
            //informs user wants a reminder to rate
            UniRate.Instance.OnUserWantReminderToRate += OnUserWantReminderToRate;
        }
    }

    /// <summary>
    /// UniRate is always allowed to open the rate page.
    /// </summary>
    private bool ShouldUniRateOpenRatePage()
    {
        return true;
    }

    public void BattleWon()
    {
        RATE_Victory = true;
        if (GameManager.Instance)
        {
            GameManager.Instance.SavePlayerData(false);
        }
        // The flag is saved before the check, so it is kept even when the gate refuses to prompt
        // now.
        CheckAndOpenRateDialog();
    }

    public void LevelUp()
    {
        RATE_LevelUp = true;
        if (GameManager.Instance)
        {
            GameManager.Instance.SavePlayerData(false);
        }
        CheckAndOpenRateDialog();
    }

    /// <summary>
    /// True marks an ad as open; false stops any pending recheck and starts a new one, so only one
    /// delayed check runs at a time.
    /// </summary>
    public void GetAdStatus(bool a)
    {
        if (a)
        {
            adOpend = true;
        }
        else
        {
            adOpend = false;
            StopAllCoroutines();
            StartCoroutine(ReCheckAndOpenRateDialog());
        }
    }

    private void CheckAndOpenRateDialog()
    {
        if (GameManager.Instance == null) return;
            
        CheckRemoteConfig();
        if (RATE_ShowPopup && UniRate.Instance != null)
        {
            UniRate.Instance.ShowPrompt();
            if (UniRate.Instance.remindPopup)
            {
                RATE_ShowPopup = false;
            }
        }
    }

    private void WindowClosedHandler(PanelContainer.ContainerID id)
    {
        // Unity's overloaded == is true for a destroyed component, so a static event that reaches
        // a destroyed listener returns here.
        if (this == null)
        {
            return;
        }

        // Window closes schedule a recheck only on WorldMap, the only scene the gate accepts.
        if (Application.loadedLevelName == "WorldMap")
        {
            StopAllCoroutines();
            StartCoroutine(ReCheckAndOpenRateDialog());
        }
    }

    /// <summary>
    /// Restores first-run values and saves them: prompting allowed, no triggers, no reminders or
    /// sessions counted, and a level criterion of 4.
    /// </summary>
    public void FullReset()
    {
        RATE_ShouldRate = true;
        RATE_Victory = false;
        RATE_LevelUp = false;
        RATE_ShowPopup = false;
        RATE_PopUpCounter = 0;
        RATE_SessionCounter = 0;
        RATE_LevelCriterion = 4;
        if (GameManager.Instance)
        {
            GameManager.Instance.SavePlayerData(false);
        }
    }

    private void PlayerLoadedHandler()
    {
        if (this == null)
        {
            return;
        }
        // Runs once per listener, so later player loads neither reset the state nor count extra
        // sessions.
        if (!hasOpened)
        {
            
            if (GameManager.Instance.IsFirstLogin)
            {
                FullReset();
                GameManager.Instance.IsFirstLogin = false;
            }else if(RATE_LevelCriterion < 4)
            {
                FullReset();
            }

            // Sessions are counted only after a reminder, because only the reminder tiers of
            // CheckRemoteConfig read the session counter.
            if (RATE_PopUpCounter > 0)
            {
                RATE_SessionCounter++;
                if (GameManager.Instance)
                {
                    GameManager.Instance.SavePlayerData(false);
                }
            }
            hasOpened = true;
        }
    }

    IEnumerator ReCheckAndOpenRateDialog()
    {
        // Polls once a second while a level loads, then waits two more seconds; a 3-second load
        // gives a check after roughly 5 seconds.
        while (Application.isLoadingLevel)
        {
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForSeconds(2f);
        CheckAndOpenRateDialog();
    }

    /// <summary>
    /// Recomputes RATE_ShowPopup from scratch, starting false. It refuses before the first player
    /// load, resets when the criterion is under 4, and refuses while an in-game window is open,
    /// after the user has rated or declined, while an ad is open, or outside WorldMap.
    /// </summary>
    void CheckRemoteConfig()
    {
        RATE_ShowPopup = false;
        
        if (!hasOpened)
        {
            return;
        }
        if (RATE_LevelCriterion < 4)
        {
            FullReset();
            return;
        }


        if (GUIManager.Instance && GUIManager.Instance.GetCurrentInGameWindow() != null)
        {
            
            return;
        }
        if (!RATE_ShouldRate)
        {
            return;
        }
        if (adOpend || Application.loadedLevelName != "WorldMap")
        {
            return;
        }


        // Tiers depend on reminders given: 0 reminders need a victory or level-up and a level at
        // or above the criterion, 1 also needs 3 sessions, and 2 to 5 need 5 sessions. At 6 or
        // more nothing is shown.
        if (RATE_PopUpCounter == 0)
        {
            if (RATE_Victory || RATE_LevelUp)
            {
                if (GameManager.Instance.GetLevel() >= RATE_LevelCriterion)
                {
                    RATE_ShowPopup = true;
                    return;
                }
            }
        }
        else if (RATE_PopUpCounter < 2)
        {
            if (RATE_SessionCounter >= 3)
            {
                if (RATE_Victory || RATE_LevelUp)
                {
                    if (GameManager.Instance.GetLevel() >= RATE_LevelCriterion)
                    {
                        RATE_ShowPopup = true;
                        return;

                    }
                }
            }
        }
        else if (RATE_PopUpCounter >= 2 && RATE_PopUpCounter < 6)
        {
            if (RATE_SessionCounter >= 5)
            {
                if (RATE_Victory || RATE_LevelUp)
                {
                    if (GameManager.Instance.GetLevel() >= RATE_LevelCriterion)
                    {
                        RATE_ShowPopup = true;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the triggers and the session count, and sets the level criterion minorLevelDif above
    /// the current level; level 7 with 4 gives a criterion of 11.
    /// </summary>
    void ResetCounterForNextPopUp(int minorLevelDif)
    {
        RATE_ShowPopup = false;
        RATE_Victory = false;
        RATE_LevelUp = false;
        RATE_LevelCriterion = GameManager.Instance.GetLevel() + minorLevelDif;
        RATE_SessionCounter = 0;
        if (GameManager.Instance)
        {
            GameManager.Instance.SavePlayerData(false);
        }
    }

    /// <summary>
    /// UniRate asks this before prompting, and it reruns the same gate so that the answer matches
    /// the current state.
    /// </summary>
    private bool ShouldUniRatePromptForRating()
    {
        CheckRemoteConfig();
        if (RATE_ShowPopup)
        {
            return true;
        }
        return false;
    }

    private void OnUniRateFaild(UniRate.Error error)
    {
    }
    private void OnPromptedForRating()
    {
    }

    private void OnDetectAppUpdated()
    {
        // An app update returns to the first-prompt tier but still requires four more levels.
        RATE_PopUpCounter = 0;
        ResetCounterForNextPopUp(4);
    }

    //user attemptes to rate the app
    private void OnUserAttemptToRate()
    {
        // Rating or declining stops all later prompts through the ShouldRate check until a
        // FullReset enables it again.
        RATE_ShouldRate = false;
        if (GameManager.Instance)
        {
            GameManager.Instance.SavePlayerData(false);
        }
        //No more open ever
    }

    private void OnUserDeclinedToRate()
    {
        RATE_ShouldRate = false;
        if (GameManager.Instance)
        {
            GameManager.Instance.SavePlayerData(false);
        }
        //No more open ever
    }

    private void OnUserWantReminderToRate()
    {
        // Each reminder moves one tier up, so after the sixth reminder the gate never prompts
        // again.
        RATE_PopUpCounter++;
        ResetCounterForNextPopUp(4);
    }

    void OnDestroy()
    {
        // The handlers are removed so that the static events and UniRate stop calling into a
        // destroyed listener.
        GameManager.onPlayerLoaded -= PlayerLoadedHandler;
        GUIManager.onWindowClose -= WindowClosedHandler;
        if (UniRate.Instance)
        {
            UniRate.Instance.ShouldUniRatePromptForRating -= ShouldUniRatePromptForRating;
            UniRate.Instance.ShouldUniRateOpenRatePage -= ShouldUniRateOpenRatePage;
            UniRate.Instance.OnPromptedForRating -= OnPromptedForRating;
            UniRate.Instance.OnDetectAppUpdated -= OnDetectAppUpdated;
            UniRate.Instance.OnUniRateFaild -= OnUniRateFaild;
            UniRate.Instance.OnUserAttemptToRate -= OnUserAttemptToRate;
            UniRate.Instance.OnUserDeclinedToRate -= OnUserDeclinedToRate;
            UniRate.Instance.OnUserWantReminderToRate -= OnUserWantReminderToRate;
        }
        // Only the registered instance clears the static, so a duplicate destroyed in Awake leaves
        // the original in place.
        if (instance == this)
        {
            instance = null;
        }
        Destroy(this.gameObject);
    }
}

namespace UniRateMiniJSON
{
    /// <summary>
    /// This class encodes and decodes JSON strings.
    /// Spec. details, see http://www.json.org/
    /// </summary>

    public static partial class Json
    {
        /// <summary>
        /// Parses the string json into a value
        /// </summary>
        /// <param name="json">A JSON string.</param>
        /// <returns>An List&lt;object&gt;, a Dictionary&lt;string, object&gt;, a double, an integer,a string, null, true, or false</returns>
        public static object Deserialize(string json)
        {
            // A null string returns null and never reaches the parser.
            if (json == null)
            {
                return null;
            }

            return Parser.Parse(json);
        }

        sealed partial class Parser : IDisposable
        {
            StringReader json;

            static Dictionary<string, int> ParseNumberAheadCache;

            /// <summary>
            /// Each parser reads one string through its own reader, and Dispose releases that
            /// reader and drops the reference.
            /// </summary>
            Parser(string jsonString)
            {
                json = new StringReader(jsonString);
            }

            public void Dispose()
            {
                json.Dispose();
                json = null;
            }
        }

        /// <summary>
        /// Converts a C# value into a JSON string
        /// </summary>
        /// <param name="obj">A C# value, this value should be built from string, List&lt;object&gt;, Dictionary&lt;string, object&gt;, double, int, bool, or null</param>
        /// <returns>A JSON encoded string.</returns>
        public static string Serialize(object obj)
        {
            return Serializer.Serialize(obj);
        }

        sealed partial class Serializer
        {
            /// <summary>
            /// Serialized output collects in a builder created for each serializer.
            /// </summary>
            StringBuilder builder;

            Serializer()
            {
                builder = new StringBuilder();
            }
        }
    }
}
