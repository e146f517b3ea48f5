/*
 * Drives the game's tutorials and hints from the player's saved progress. A server profile reply
 * lists the finished steps, which are written as flags into GameDataManager. Each unfinished
 * tutorial and hint whose class can be found is then built by reflection from its enum name. The
 * CurrentMode setter runs a small mode machine: WAITING polls every two seconds for a ready
 * tutorial, STARTING_TUTORIAL starts the chosen one, and IN_TUTORIAL lets a coroutine run it until
 * it completes or aborts, then returns to WAITING; the cycle ends in ALL_COMPLETED. Hints run
 * alongside in their own coroutine. The singleton also keeps per-tutorial UI state (highlights,
 * clicks, destroyed buildings, guide panels), broadcasts it through static events, and offers
 * level and building checks that tutorials query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.Torreno.Events.JSONDatas;

public partial class TutorialsManager : MonoBehaviour
{
    public bool m_goToStore = true;
    /// <summary>
    /// Overwritten by every IsTutorialCompelete call with that call's result, so it only reflects
    /// the most recent query.
    /// </summary>
    public bool m_isTutorialCompleted = true;
    public string currentPvELevelID = string.Empty;
    #region private_members 
    /// <summary>
    /// Two-second wait reused by evaluatingCoro between polls for a ready tutorial; created once in
    /// Awake so each poll does not allocate a new WaitForSeconds.
    /// </summary>
    private WaitForSeconds m_awaitForEnoughResources;
    /// <summary>
    /// One-second pause between passes of gameReadyHandling over the hint list.
    /// </summary>
    private WaitForSeconds m_awaitToHandleHint;
    /// <summary>
    /// Written by getReadyTutorial as a side effect and read by the STARTING_TUTORIAL branch of the
    /// CurrentMode setter, so the last getReadyTutorial call before that mode change decides which
    /// tutorial starts.
    /// </summary>
    private TutorialBase m_startingTutorial;
    /// <summary>
    /// The tutorial driven by tutorialChainHandling; null whenever no tutorial is running, which
    /// GetCurrentRunningTutorial reports as NONE.
    /// </summary>
    private TutorialBase m_currentTutorial;
    private TutorialsManager.Mode m_currentMode;
    /// <summary>
    /// Toggled by ShowTutorialGuide and ShowEventGuide to alternate between two voice clips when no
    /// sound is given.
    /// </summary>
    private bool m_isRed;
    /// <summary>
    /// Tutorials marked done; filled from the progress flags while loading and extended by
    /// CompleteTutorial and InsertNewTutorialAsDone.
    /// </summary>
    private List<TutorialsManager.Tutorial> m_completedTutorials;
    /// <summary>
    /// Unfinished tutorials whose class exists. Membership here, not in m_tutorialsList, decides
    /// whether an instance may still start.
    /// </summary>
    private List<TutorialsManager.Tutorial> m_remainingTutorials;
    /// <summary>
    /// Hints already done when progress loaded; only hints outside this list get an instance in
    /// m_hintsList.
    /// </summary>
    private List<TutorialsManager.Hint> m_cachedHints;
    private List<TutorialsManager.Hint> m_remainingHints;
    /// <summary>
    /// Instances of every tutorial that was remaining at load time; entries stay here even after
    /// their type leaves m_remainingTutorials.
    /// </summary>
    private List<TutorialBase> m_tutorialsList;
    /// <summary>
    /// Subset of m_tutorialsList with priority 10000 or more. While any of these is still
    /// remaining, AnyMainTutorialsLeftToDo is true and lower-priority tutorials are held back.
    /// </summary>
    private List<TutorialBase> m_tutorialsListWithGold;
    /// <summary>
    /// Instances of unfinished hints; gameReadyHandling removes each one as it completes, and the
    /// coroutine ends when this is empty.
    /// </summary>
    private List<HintBase> m_hintsList;
    /// <summary>
    /// Set by any onBuildingsLoaded callback, whatever its success flag, and not cleared in this
    /// class; building and stronghold checks return false until it is set.
    /// </summary>
    private bool m_buildingsLoaded;
    public bool m_allowTurretToAttack;
    public bool m_immunitytip;
    /// <summary>
    /// Last level reported by GameManager.OnLevelLoaded; null until then, which makes every In...
    /// level check return false.
    /// </summary>
    private LevelData m_currentLevel;
    private bool m_freshBeginning;
    /// <summary>
    /// Copies made by HighlightElement; cleared when a tutorial starts or ends and by Reset.
    /// </summary>
    private List<TutorialElementDescriptor> m_highlightedElements;
    /// <summary>
    /// Elements reported by TutorialElementClicked, kept once each and cleared at tutorial start
    /// and end.
    /// </summary>
    private List<TutorialElementDescriptor> m_elementsClicked;
    /// <summary>
    /// Building types reported by DestroyBuildingCallback while a tutorial runs; the same type can
    /// appear more than once.
    /// </summary>
    private List<eBuildingType> m_buildingsDestroyed;
    private List<TutorialsManager.Hint> m_highlightedHints;
    /// <summary>
    /// Guide panel components fetched lazily from GUIManager the first time a Show method needs
    /// them; m_tutorialGuide is shared by ShowTutorialGuide and ShowEventGuide.
    /// </summary>
    private TutorialGuide m_tutorialGuide;
    private TutorialCarpenter m_tutorialCarpenter;
    private TutorialEnemy m_tutorialEnemy;
    private TutorialScallywag m_tutorialScallywag;
    private BlackScreen m_blackScreen;
    /// <summary>
    /// Incremented for each building destroyed while a tutorial runs; only DestroyBuildingCallback
    /// changes it.
    /// </summary>
    private int _destoryBuildingCounter;
    /// <summary>
    /// Latest level recorded per building type by handleBuildingsDictionary; set to null once
    /// tutorials and rewards are done, after which ShouldShowThisBuildingAfterTutorial always
    /// returns true.
    /// </summary>
    private Dictionary<eBuildingType, int> m_buildingsToShowAfterTutorial;
    private bool _forcedStart;
    public bool m_LoadingStarted = false;
    /// <summary>
    /// Handle of the running gameReadyHandling, kept so a progress reload can stop it before
    /// starting another.
    /// </summary>
    private Coroutine m_gameReadyCoro;
    #endregion
    /// <summary>
    /// Read-only view of the same mode as CurrentMode, without the setter's side effects.
    /// </summary>
    public TutorialsManager.Mode ManagerMode { get { return m_currentMode; }}
    /// <summary>
    /// Set true by StartGame for a player with no completed tutorials or on a forced start, and set
    /// false once TheGreatEscape completes.
    /// </summary>
    public bool FreshBeginning { get { return m_freshBeginning; } private set { m_freshBeginning = value; } }

    public int tutorialEventStep;
    public GameObject topListsButton;
    /// <summary>
    /// Optional progress display; when null, tutorials run without pausing and
    /// AnyUncollectedProgressRewards reports false.
    /// </summary>
    public TutorialProgress progress;
    /// <summary>
    /// Reward indexes parsed from progressClaims in the profile reply; an entry that is not an
    /// integer is stored as 0.
    /// </summary>
    public List<int> collectedProgressReward;

    /// <summary>
    /// Decides whether a raid may finish: always when no priority-10000 tutorial remains, never
    /// during a fresh beginning, and not while TheGreatDefense runs in the player's own stronghold.
    /// Example: with TheGreatDefense running but the current level being a map, InPlayerStronghold
    /// is false and the raid may end.
    /// </summary>
    public bool AllowRaidToEnd()
    {
        if (!AnyMainTutorialsLeftToDo())
        {
            return true;
        }

        if (FreshBeginning)
        {
            return false;
        }

        if (InPlayerStronghold() && (GetCurrentRunningTutorial() == TutorialsManager.Tutorial.TheGreatDefense) )
        {
            return false;
        }
        return true;
    }

    public void SetBlackScreen(BlackScreen blackScreen)
    {
        m_blackScreen = blackScreen;
    }

    public BlackScreen GetBlackScreen()
    {
        return m_blackScreen;
    }
    
    private static TutorialsManager s_instance;
    public static TutorialsManager Instance
    {
        get
        {
            return s_instance;
        }
    }

    /// <summary>
    /// Keeps one manager across scene loads: a second copy destroys its own GameObject and leaves
    /// s_instance untouched.
    /// </summary>
    private void initInstance()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        ToolKit.DontDestroyOnLoad(gameObject);
        s_instance = this;
    }
    
    /// <summary>
    /// Awake continues after initInstance even on a duplicate, so the duplicate still builds its
    /// lists before Unity removes it. Lists are created only when null, and onDataRequestF later
    /// clears and refills them rather than replacing them. Nothing is loaded here; no tutorial or
    /// hint runs until the profile reply reaches onDataRequestF.
    /// </summary>
    public void Awake()
    {
        initInstance();
        m_awaitForEnoughResources = new WaitForSeconds(2f);
        m_awaitToHandleHint = new WaitForSeconds(1f);
        if (m_tutorialsList == null)
        {
            m_tutorialsList = new List<TutorialBase>();
        }
        if (m_tutorialsListWithGold == null)
        {
            m_tutorialsListWithGold = new List<TutorialBase>();
        }
        if (m_remainingTutorials == null)
        {
            m_remainingTutorials = new List<TutorialsManager.Tutorial>();
        }
        if (m_completedTutorials == null)
        {
            m_completedTutorials = new List<TutorialsManager.Tutorial>();
        }
        if (m_highlightedElements == null)
        {
            m_highlightedElements = new List<TutorialElementDescriptor>();
        }
        if (m_elementsClicked == null)
        {
            m_elementsClicked = new List<TutorialElementDescriptor>();
        }
        if (m_buildingsDestroyed == null)
        {
            m_buildingsDestroyed = new List<eBuildingType>();
        }
        if (m_buildingsToShowAfterTutorial == null)
        {
            // The dictionary uses BuildingTypeComparer.Instance to compare its enum keys.
            m_buildingsToShowAfterTutorial = new Dictionary<eBuildingType, int>(BuildingTypeComparer.Instance);
        }
        if (m_hintsList == null)
        {
            m_hintsList = new List<HintBase>();
        }
        if (m_cachedHints == null)
        {
            m_cachedHints = new List<TutorialsManager.Hint>();
        }
        if (m_remainingHints == null)
        {
            m_remainingHints = new List<TutorialsManager.Hint>();
        }
        if (m_highlightedHints == null)
        {
            m_highlightedHints = new List<TutorialsManager.Hint>();
        }

        ForcedStart = false;
        m_LoadingStarted = false;
    }

    /// <summary>
    /// Subscriptions happen once here; a manager whose instance is null at this point is skipped,
    /// and nothing in this class subscribes to it later.
    /// </summary>
    public void Start()
    {
        wireEvents();
    }

    /// <summary>
    /// Only the live singleton clears the static element highlight events, so destroying a
    /// duplicate leaves the listeners of the real manager in place.
    /// </summary>
    public void OnDestroy()
    {
        Debug.Log("destroying");
        unWireEvents();
        if (s_instance == this)
        {
            onElementHighlightAdded = null;
            onElementHighlightRemoved = null;
            onElementHighlightBehaviourChange = null;
        }
    }

    /// <summary>
    /// Each player load triggers a fresh progress request, which resets and rebuilds all tutorial
    /// and hint state.
    /// </summary>
    private void onPlayerLoaded()
    {
        LoadTutorialProgress();
    }

    /// <summary>
    /// Changing the mode runs that mode's entry action. WAITING starts evaluatingCoro,
    /// STARTING_TUTORIAL starts m_startingTutorial through startTutorialChain, and IN_TUTORIAL and
    /// ALL_COMPLETED have no entry action.
    /// </summary>
    public TutorialsManager.Mode CurrentMode
    {
        get
        {
            return m_currentMode;
        }
        set
        {
            // The early return keeps repeated assignments of the same mode from starting extra
            // evaluatingCoro instances.
            if (m_currentMode == value)
            {
                return;
            }
            // The field is updated before the switch, so startTutorialChain sees STARTING_TUTORIAL
            // when it checks the mode.
            this.m_currentMode = value;
            switch (this.m_currentMode)
            {
                case TutorialsManager.Mode.WAITING:
                    {
                        this.StartCoroutine(evaluatingCoro());
                    }
                    break;
                case TutorialsManager.Mode.STARTING_TUTORIAL:
                    {
                        // Filled by getReadyTutorial inside evaluatingCoro just before this mode
                        // is set.
                        if (this.m_startingTutorial != null)
                        {
                            int startResult = startTutorialChain(this.m_startingTutorial);
                            switch (startResult)
                            {
                                case -1:
                                    Debug.Log("TutorialsManager :: Current mode was " + this.m_startingTutorial.GetTutorialType().ToString() + " but tutorialsManager is not ready");
                                    this.m_currentTutorial = null;
                                    CurrentMode = TutorialsManager.Mode.WAITING;
                                    break;
                                // -2 means the tutorial was already complete; CompleteTutorial has
                                // already moved the mode to WAITING, so the assignment below
                                // repeats the same value and does nothing.
                                case -2:
                                    this.m_currentTutorial = null;
                                    CurrentMode = TutorialsManager.Mode.WAITING;
                                    break;
                                // Tutorial chain starting OK:
                                case 0:
                                    {
                                        Debug.Log("TutorialsManager :: Since the current mode is " + this.m_startingTutorial.GetTutorialType().ToString() + " and tutorialsManager is ready, we start it.");
                                        // Highlight, click and destroyed-building state from
                                        // earlier is cleared so the new tutorial starts with empty
                                        // tracking lists; the guide reference is dropped so the
                                        // next Show call fetches the panel again.
                                        this.m_currentTutorial = this.m_startingTutorial;
                                        ClearHighlights();
                                        ClearClickedElements();
                                        ClearDestroyedBuildings();
                                        m_tutorialGuide = null;
                                        if(m_currentTutorial != null)
                                        {
                                          // PrepareFirstRun is called once, before the handling
                                          // coroutine performs its first Run.
                                          this.m_currentTutorial.PrepareFirstRun();
                                          StartCoroutine(tutorialChainHandling());
                                    }
                                        // The mode becomes IN_TUTORIAL only after the coroutine
                                        // has been started.
                                        CurrentMode = TutorialsManager.Mode.IN_TUTORIAL;
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                case TutorialsManager.Mode.IN_TUTORIAL:
                    {
                        // Do nothing,
                    }
                    break;
            }
        }
    }

    public void SkipTutorials()
    {

    }

    private TutorialBase getTutorial(TutorialsManager.Tutorial tutorial)
    {
        foreach (TutorialBase j in this.m_tutorialsList)
        {
            if (j != null && j.GetTutorialType() == tutorial)
            {
                return j;
            }
        }
        return null;
    }

    /// <summary>
    /// Requests the player's profile from the server; the reply arrives later in onDataRequestF.
    /// m_LoadingStarted is set before the request goes out.
    /// </summary>
    public void LoadTutorialProgress()
    {
        m_LoadingStarted = true;
        NetworkManager.Instance.Send_Request(new WebReqProfileRequestSendOptimized("TutorialsManager - Loading progress (for opening or accepting marketing suggestion!)" + GameManager.Instance.GetPlayerId(), new Action<string>(onDataRequestF), false));
    }

    /// <summary>
    /// Rebuilds all tutorial and hint state from the profile reply. Reset first writes 0 to every
    /// tutorial and hint flag, so afterwards a flag is 1 only if the reply lists it under progress
    /// or it is marked done during this load.
    /// </summary>
    private void onDataRequestF(string r)
    {
        this.Reset();
        this.m_tutorialsList.Clear();
        this.m_tutorialsListWithGold.Clear();
        this.m_remainingTutorials.Clear();
        this.m_completedTutorials.Clear();
        this.m_hintsList.Clear();
        this.m_cachedHints.Clear();
        this.m_remainingHints.Clear();

        JSONObject jsonObject = new JSONObject(r, -2, false, false);
        if (jsonObject != null)
        {
            Debug.Log(this.name + " :: onDataRequestF :: json = " + jsonObject.Print());

            if (jsonObject.HasField("progress"))
            {
                // Each progress entry is a flag name, written as "1"; the tutorial and hint loops
                // below read these same names back.
                foreach (JSONObject i in jsonObject.GetField("progress").list)
                {
                    GameDataManager.Instance.SetData(i.str, "1");
                }
            }

            // Replaced on every load, so claims from an earlier profile do not carry over; it
            // stays empty when progressClaims is missing.
            collectedProgressReward = new List<int>();

            var progClaims = jsonObject.GetField("progressClaims");
            if (progClaims != null && progClaims.list != null)
            {
                int val = 0;
                foreach (var claim in progClaims.list)
                {
                    // TryParse leaves val at 0 on failure, so a reply of ["3", "x"] yields the
                    // list [3, 0].
                    int.TryParse(claim.str, out val);
                    collectedProgressReward.Add(val);
                }
            }
        }

        bool shouldForceGreatDefense = false;
        // Values 0 to 32 cover NONE through RifleTower, and NONE is skipped. Each tutorial first
        // goes into the completed or the remaining list according to its flag.
        for (int i = 0; i <= 32; i++)
        {
            Tutorial tutorial = (Tutorial)i;
            switch (tutorial)
            {
                case Tutorial.NONE:
                    continue;
                case Tutorial.LAST_ITEM:
                    continue;
            }

            if (GameDataManager.Instance.GetDataBool(tutorial.ToString()))
            {
                if (!this.m_completedTutorials.Contains(tutorial))
                {
                    this.m_completedTutorials.Add(tutorial);

                    // A completed Missions tutorial implies TheGreatDefense; that one is marked
                    // done after the loop, once both lists are fully loaded.
                    if (tutorial == Tutorial.Missions)
                        shouldForceGreatDefense = true;
                }
            }
            else
            {
                if (!this.m_remainingTutorials.Contains(tutorial))
                {
                    this.m_remainingTutorials.Add(tutorial);
                }
            }

            // The class is found by name; for example Tutorial.Missions maps to a type named
            // TutorialMissions. Type.GetType with a bare name only looks in the calling assembly
            // and the core library.
            string tutorialClassName = "Tutorial" + tutorial.ToString();
            Type tutorialType = Type.GetType(tutorialClassName);
            if (tutorialType != null)
            {
                TutorialBase tutorialBase = (TutorialBase)Activator.CreateInstance(tutorialType);
                if (tutorialBase != null)
                {
                    // Completed tutorials still get an instance so that OnComplete runs for them
                    // on each load, but that instance is then dropped and never added to the
                    // startable lists.
                    if (m_completedTutorials.Contains(tutorial))
                        tutorialBase.OnComplete();

                    if (!this.m_remainingTutorials.Contains(tutorial))
                    {
                        continue;
                    }

                    this.m_tutorialsList.Add(tutorialBase);
                    // Priority 10000 or more marks a main tutorial; for example a priority of
                    // 12000 joins both lists, while 500 joins only m_tutorialsList.
                    if (tutorialBase.GetPriority() >= 10000)
                    {
                        this.m_tutorialsListWithGold.Add(tutorialBase);
                    }
                }
                else
                {
                    // A tutorial without a usable class is dropped from the remaining list while
                    // its flag stays 0, so it is neither started nor counted as completed.
                    Debug.LogWarning("TutorialsManager :: Constructor of " + tutorialClassName + " failed, set to complete so it can be discarded ! Later on ! ");
                    if (this.m_remainingTutorials.Contains(tutorial))
                    {
                        this.m_remainingTutorials.Remove(tutorial);
                    }
                }
            }
            else
            {
                Debug.LogWarning("TutorialsManager :: Couldnt find " + tutorialClassName + ", set to complete so it can be discarded ! ");
                if (this.m_remainingTutorials.Contains(tutorial))
                {
                    this.m_remainingTutorials.Remove(tutorial);
                }
            }
        }

        // Values 0 to 4 cover NONE through DailyCardGame; NONE is skipped and each hint goes into
        // the cached or remaining list according to its flag.
        for (int j = 0; j <= 4; j++)
        {
            Hint hint = (Hint)j;
            switch (hint)
            {
                case Hint.NONE:
                    continue;
                case Hint.LAST_ITEM:
                    continue;
            }

            if (GameDataManager.Instance.GetDataBool(hint.ToString()) == true)
            {
                if (this.m_cachedHints.Contains(hint) == false)
                {
                    this.m_cachedHints.Add(hint);
                }
            }
            else
            {
                if (this.m_remainingHints.Contains(hint) == false)
                {
                    this.m_remainingHints.Add(hint);
                }
            }

            // Only remaining hints get an instance, built from the type named HintManager plus the
            // hint name, for example HintManagerCollectGold.
            if (this.m_remainingHints.Contains(hint))
            {
                string hintClassName = "HintManager" + hint.ToString();
                Type hintType = Type.GetType(hintClassName);
                if (hintType != null)
                {
                    HintBase hintTaskBase = (HintBase)Activator.CreateInstance(hintType);
                    if (hintTaskBase != null)
                    {
                        this.m_hintsList.Add(hintTaskBase);
                    }
                    else
                    {
                        Debug.LogWarning("TutorialsManager :: Constructor of " + hintClassName + " failed, set to complete so it can be discarded ! Later on ! ");
                        if (this.m_remainingHints.Contains(hint))
                        {
                            this.m_remainingHints.Remove(hint);
                        }
                    }
                }
                else
                {
                    Debug.LogWarning("TutorialsManager :: Couldnt find " + hintClassName + ", set to complete so it can be discarded ! ");
                    if (this.m_remainingHints.Contains(hint))
                    {
                        this.m_remainingHints.Remove(hint);
                    }
                }
            }
        }

        // Runs after both loops so InsertNewTutorialAsDone sees the completed list as loaded and
        // only reports TheGreatDefense when it was not already done.
        if(shouldForceGreatDefense)
            InsertNewTutorialAsDone(Tutorial.TheGreatDefense);
        
        // Switching to WAITING starts evaluatingCoro, but only if the mode actually changes; the
        // setter ignores a repeated value. A running tutorial returns to WAITING when it ends.
        if (this.CurrentMode != TutorialsManager.Mode.IN_TUTORIAL)
        {
            this.CurrentMode = TutorialsManager.Mode.WAITING;
        }
        if (m_gameReadyCoro != null)
        {
            this.StopCoroutine(m_gameReadyCoro);
        }
        m_gameReadyCoro = this.StartCoroutine(gameReadyHandling());

    }

    /// <summary>
    /// Marks a tutorial as completed without running it.
    /// </summary>
    /// <param name="tutorial"></param>
    public void InsertNewTutorialAsDone(Tutorial tutorial)
    {
        // Guarded by the completed list, so a second call sends no request. It does not call
        // OnComplete or touch m_tutorialsList; getReadyTutorial skips the leftover instance
        // because its type is no longer remaining.
        if (!this.m_completedTutorials.Contains(tutorial))
        {
            NetworkManager.Instance.Send_Request(new WebReqUserTutorialCompleted(GameManager.Instance.GetPlayerId(), new Hashtable
            {
                    {
                        "progress",
                        tutorial.ToString()
                    }
            }));
            GameDataManager.Instance.SetData(tutorial.ToString(), "1");
            this.m_remainingTutorials.Remove(tutorial);
            this.m_completedTutorials.Add(tutorial);
        }
    }

    /// <summary>
    /// Writes 0 to every tutorial and hint flag and clears the per-tutorial UI tracking. It neither
    /// touches the tutorial and hint lists nor saves, so onDataRequestF clears those lists itself
    /// right after calling it.
    /// </summary>
    public void Reset()
    {
        // Same 0 to 32 range as the loading loop, so every tutorial flag read there is reset here.
        for (int i = 0; i <= 32; i++)
        {
            Tutorial tutorial = (Tutorial)i;
            switch (tutorial)
            {
                case Tutorial.NONE:
                    continue;
                case Tutorial.LAST_ITEM:
                    continue;
            }
            GameDataManager.Instance.SetData(tutorial.ToString(), "0");
        }

        for (int j = 0; j <= 4; j++)
        {
            Hint hint = (Hint)j;
            switch (hint)
            {
                case Hint.NONE:
                    continue;
                case Hint.LAST_ITEM:
                    continue;
            }
            GameDataManager.Instance.SetData(hint.ToString(), "0");
        }

        ClearHighlights();
        ClearHints();
        ClearClickedElements();
        ClearDestroyedBuildings();
        HUDElement.ResetUnlocked();
    }

    /// <summary>
    /// Polls every two seconds until some tutorial is ready or none remain, then leaves WAITING.
    /// Example: two remaining tutorials, neither ready, so it waits two seconds and polls again;
    /// once one is ready, the mode switches to STARTING_TUTORIAL and the coroutine ends.
    /// </summary>
    private IEnumerator evaluatingCoro()
    {
        while (true)
        {
            // With nothing remaining, getReadyTutorial returns null and the count test falls
            // through to ALL_COMPLETED.
            if (getReadyTutorial() == null && this.m_remainingTutorials.Count > 0)
            {
                yield return this.m_awaitForEnoughResources;
                continue;
            }
            if (this.m_remainingTutorials.Count <= 0)
            {
                this.CurrentMode = TutorialsManager.Mode.ALL_COMPLETED;
            }
            else
            {
                // getReadyTutorial has just stored the chosen tutorial in m_startingTutorial,
                // which this mode change starts.
                this.CurrentMode = TutorialsManager.Mode.STARTING_TUTORIAL;
            }
            // The coroutine always ends after one mode change; the next entry into WAITING starts
            // a new one.
            yield break;
        }
    }

    private IEnumerator gameReadyHandling()
    {
        // The coroutine ends once every hint has been cached. A progress reload stops it and
        // starts a fresh one.
        while (this.m_hintsList.Count > 0)
        {
            bool hintCompleted = false;
            // The list is walked from the end so that cacheHint's RemoveAt(i) never shifts an
            // entry still to be visited.
            for (int i = m_hintsList.Count - 1; i >= 0; i--)
            {
                HintBase hintBase = m_hintsList[i];
                if (hintBase == null)
                {
                    continue;
                }
                // A hint starts once it reports ready, runs on each pass while incomplete, and is
                // cached on the first pass that finds it both running and complete.
                if (!hintBase.IsRunning && hintBase.IsReadyToStart())
                {
                    hintBase.Start();
                }
                if (hintBase.IsRunning && !hintBase.IsComplete)
                {
                    hintBase.Run();
                }
                else if (hintBase.IsRunning && hintBase.IsComplete)
                {
                    hintCompleted = cacheHint(i);
                }
            }
            // Flags written by cacheHint are saved once per pass rather than once per hint.
            if (hintCompleted)
            {
                GameDataManager.Instance.SaveData();
            }
            yield return this.m_awaitToHandleHint;
        }
        Debug.Log("TutorialsManager :: hintsList are finished !");
    }

    /// <summary>
    /// Reports the hint as done to the server, sets its flag to 1 and drops its instance, which
    /// also stops HintClicked from reaching it. An index outside the list changes nothing and
    /// returns false.
    /// </summary>
    private bool cacheHint(int index)
    {
        if (index < 0 || index >= m_hintsList.Count)
        {
            Debug.LogWarning("TutorialsManager :: cacheHint :: index out of range !");
            return false;
        }
        NetworkManager.Instance.Send_Request(new WebReqUserTutorialCompleted(GameManager.Instance.GetPlayerId(), new Hashtable
            {
                {
                    "progress",
                    m_hintsList[index].GetHintType().ToString()
                }
            }));
        GameDataManager.Instance.SetData(m_hintsList[index].GetHintType().ToString(), "1");
        m_hintsList.RemoveAt(index);
        return true;
    }

    /// <summary>
    /// Drives the current tutorial until it completes or aborts. A normal finish goes through
    /// CompleteTutorial. An abort, or a cleared m_currentTutorial, only tears down the UI state and
    /// returns to WAITING, which leaves the tutorial in the remaining list so evaluatingCoro can
    /// choose it again.
    /// </summary>
    private IEnumerator tutorialChainHandling()
    {
        while (m_currentTutorial != null && !m_currentTutorial.IsComplete() && !m_currentTutorial.ShouldAbort)
        {
            // Steps are skipped, not queued, while progress is updating; completion and abort are
            // still checked on every tick.
            if (progress == null || !progress.isUpdating)
            {
                m_currentTutorial.Run();
            }
            // The wait between ticks comes from each tutorial, so tutorials can poll at different
            // rates.
            yield return m_currentTutorial.CheckForTutorialCompletionWait;
        }

        if (m_currentTutorial != null && !m_currentTutorial.ShouldAbort)
        {
            CompleteTutorial(m_currentTutorial);
        }
        else
        {
            ClearClickedElements();
            ClearHighlights();
            ClearDestroyedBuildings();
            if (m_tutorialGuide != null && m_tutorialGuide.gameObject != null)
            {
                GameObject.Destroy(m_tutorialGuide.gameObject);
                m_tutorialGuide = null;
            }
            if (m_tutorialCarpenter != null && m_tutorialCarpenter.gameObject != null)
            {
                GameObject.Destroy(m_tutorialCarpenter.gameObject);
                m_tutorialCarpenter = null;
            }
            if (m_tutorialEnemy != null && m_tutorialEnemy.gameObject != null)
            {
                GameObject.Destroy(m_tutorialEnemy.gameObject);
                m_tutorialEnemy = null;
            }
            m_currentTutorial = null;
            this.CurrentMode = TutorialsManager.Mode.WAITING;
        }
    }

    /// <summary>
    /// Picks the tutorial to start and also stores it in m_startingTutorial. Candidates are loaded
    /// instances still remaining that report IsReadyToStart; when there are several, the highest
    /// priority wins. A pick under priority 10000 is dropped while any main tutorial remains.
    /// Example: ready tutorials of priority 500 and 300 with an unready main tutorial remaining
    /// give 500, which is then dropped, so null is returned and evaluatingCoro keeps waiting.
    /// </summary>
    private TutorialBase getReadyTutorial()
    {
        this.m_startingTutorial = null;
        List<TutorialBase> readyTutorialList2 = null;
        // Membership is checked against m_remainingTutorials because instances stay in
        // m_tutorialsList after CompleteTutorial or InsertNewTutorialAsDone removes their type.
        for (int i = 0; i < this.m_tutorialsList.Count; i++)
        {
            TutorialBase tutorial = this.m_tutorialsList[i];
            if (tutorial == null)
            {
                continue;
            }
            bool isNotRemaining = true;
            for (int j = 0; j < this.m_remainingTutorials.Count; j++)
            {
                TutorialsManager.Tutorial remainingTutorial = this.m_remainingTutorials[j];
                if (remainingTutorial == tutorial.GetTutorialType())
                {
                    isNotRemaining = false;
                    break;
                }
            }
            if (isNotRemaining)
            {
                continue;
            }
            if (tutorial.IsReadyToStart())
            {
                // The list is only allocated once a candidate is found, so a poll with no ready
                // tutorial allocates nothing.
                if (readyTutorialList2 == null)
                {
                    readyTutorialList2 = new List<TutorialBase>();
                }
                readyTutorialList2.Add(tutorial);
            }
        }
        if (readyTutorialList2 != null)
        {
            if (readyTutorialList2.Count > 1)
            {
                this.m_startingTutorial = getTutorialByHighestPriority(ref readyTutorialList2);
            }
            else
            {
                this.m_startingTutorial = readyTutorialList2[0];
            }
        }
        if (this.m_startingTutorial != null && this.m_startingTutorial.GetPriority() < 10000 && AnyMainTutorialsLeftToDo())
        {
            Debug.Log("TutorialsManager :: This tutorial is under threshold, only tutorials with priority over thresold and only if there's gold left are allowed. ");
            this.m_startingTutorial = null;
        }
        return this.m_startingTutorial;
    }

    /// <summary>
    /// True when any remaining tutorial has an instance of priority 10000 or more. Example:
    /// remaining A and B where only A is in the gold list gives true; once A completes it gives
    /// false even though B still remains.
    /// </summary>
    public bool AnyMainTutorialsLeftToDo()
    {
        if (m_remainingTutorials == null || m_remainingTutorials.Count == 0)
        {
            return false;
        }
        for (int i = m_remainingTutorials.Count - 1; i >= 0; i--)
        {
            TutorialsManager.Tutorial remainingTutorial = this.m_remainingTutorials[i];
            for (int j = this.m_tutorialsListWithGold.Count - 1; j >= 0; j--)
            {
                TutorialBase tutorial = this.m_tutorialsListWithGold[j];
                if (tutorial == null)
                {
                    continue;
                }
                if (remainingTutorial == tutorial.GetTutorialType())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Reports false when there is no progress display.
    /// </summary>
    public bool AnyUncollectedProgressRewards()
    {
        if (progress == null) return false;
        else return progress.AnyUncollectedRewards();
    }

    /// <summary>
    /// Returns the first instance holding the highest priority; the strict comparison keeps the
    /// earlier one on a tie. Starting from int.MinValue lets any priority win, even a negative one,
    /// and a list of only nulls returns null. Example: priorities 12000, 15000, 15000 in list order
    /// return the second entry. List order follows the enum order used while loading.
    /// </summary>
    private TutorialBase getTutorialByHighestPriority(ref List<TutorialBase> readyTutorials2)
    {
        if (readyTutorials2 == null)
        {
            return null;
        }
        TutorialBase result = null;
        int highestPriority = int.MinValue;
        foreach (TutorialBase tutorial in readyTutorials2)
        {
            if (tutorial != null)
            {
                int tutorialPriority = tutorial.GetPriority();
                if (tutorialPriority > highestPriority)
                {
                    result = tutorial;
                    highestPriority = tutorialPriority;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// True when some remaining, ready tutorial has a strictly higher priority than the one given;
    /// an equal priority does not count.
    /// </summary>
    public bool IsHigherPriorityReadyToStart(int pPriority)
    {
        for (int i = 0; i < this.m_tutorialsList.Count; i++)
        {
            if (m_tutorialsList[i] == null)
            {
                continue;
            }
            if (!m_remainingTutorials.Contains(m_tutorialsList[i].GetTutorialType()))
            {
                continue;
            }
            if (m_tutorialsList[i].IsReadyToStart() && m_tutorialsList[i].GetPriority() > pPriority)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns -1 when the mode is not STARTING_TUTORIAL, -2 after completing a tutorial that was
    /// already complete, and 0 when it may run; the CurrentMode setter switches on these codes.
    /// </summary>
    private int startTutorialChain(TutorialBase tutorial)
    {
        if (this.CurrentMode != TutorialsManager.Mode.STARTING_TUTORIAL)
        {
            return -1;
        }
        this.m_currentTutorial = null;
        if (tutorial.IsComplete())
        {
            CompleteTutorial(tutorial);
            return -2;
        }
        return 0;
    }

    /// <summary>
    /// Records a finished tutorial everywhere it is tracked: server request, local flag, both lists
    /// and a save. It then runs OnComplete, tears down the highlight and guide state and returns to
    /// WAITING, which starts the next evaluation. It returns without effect when GameDataManager
    /// has no instance or the tutorial is null.
    /// </summary>
    public void CompleteTutorial(TutorialBase tutorial)
    {
        if (GameDataManager.Instance == null)
        {
            return;
        }
        if (tutorial != null)
        {
            NetworkManager.Instance.Send_Request(new WebReqUserTutorialCompleted(GameManager.Instance.GetPlayerId(), new Hashtable
                {
                    {
                        "progress",
                        tutorial.GetTutorialType().ToString()
                    }
                }));
            GameDataManager.Instance.SetData(tutorial.GetTutorialType().ToString(), "1");
            if (this.m_remainingTutorials != null)
            {
                this.m_remainingTutorials.Remove(tutorial.GetTutorialType());
            }
            if (this.m_completedTutorials != null)
            {
                this.m_completedTutorials.Add(tutorial.GetTutorialType());
            }

            if (tutorial.GetTutorialType() == Tutorial.ConstructingTavern)
            {
                // Completing ConstructingTavern also queues an API event through EventManager.
                EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(9999, tutorial.ToString(), "true"));
            }

            tutorial.OnComplete();
            GameDataManager.Instance.SaveData();
            Debug.Log("TutorialsManager :: Finishing tutorial : " + tutorial.ToString());
            
            ClearClickedElements();
            ClearDestroyedBuildings();
            ClearHighlights();
            if (m_tutorialGuide != null && m_tutorialGuide.gameObject != null)
            {
                GameObject.Destroy(m_tutorialGuide.gameObject);
                m_tutorialGuide = null;
            }
            if (m_tutorialCarpenter != null && m_tutorialCarpenter.gameObject != null)
            {
                GameObject.Destroy(m_tutorialCarpenter.gameObject);
                m_tutorialCarpenter = null;
            }
            if (m_tutorialEnemy != null && m_tutorialEnemy.gameObject != null)
            {
                GameObject.Destroy(m_tutorialEnemy.gameObject);
                m_tutorialEnemy = null;
            }

            // Finishing TheGreatEscape ends the fresh-beginning phase, which lifts the
            // FreshBeginning block in AllowRaidToEnd.
            if(tutorial.GetTutorialType() == Tutorial.TheGreatEscape)
            {
                FreshBeginning = false;
            }

            m_currentTutorial = null;
            // Entering WAITING here starts the next evaluatingCoro; when called from
            // tutorialChainHandling, that coroutine ends right after.
            this.CurrentMode = TutorialsManager.Mode.WAITING;
        }
    }

    public TutorialsManager.Tutorial GetCurrentRunningTutorial()
    {
        if (m_currentTutorial != null)
        {
            return m_currentTutorial.GetTutorialType();
        }
        return Tutorial.NONE;
    }

    /// <summary>
    /// Adds an element to the highlight list once and tells listeners through
    /// onElementHighlightAdded, passing freeze along. Matching uses ==; when the element is already
    /// highlighted nothing happens, and no event is raised.
    /// </summary>
    public void HighlightElement(ref TutorialElementDescriptor element, bool freeze = true)
    {
        if (this.m_highlightedElements == null)
        {
            return;
        }
        for (int i = 0; i < m_highlightedElements.Count; i++)
        {
            TutorialElementDescriptor t = this.m_highlightedElements[i];
            if (element == t)
            {
                return;
            }
        }
        // A copy is stored, so later changes to the caller's descriptor do not alter the highlight
        // entry; in this class only TutorialElementClicked updates the copy's clickAmount
        // afterwards.
        TutorialElementDescriptor newElement = new TutorialElementDescriptor();
        newElement.element = element.element;
        newElement.buildingCategory = element.buildingCategory;
        newElement.buildingType = element.buildingType;
        newElement.powerupCategory = element.powerupCategory;
        newElement.powerupType = element.powerupType;
        newElement.unitType = element.unitType;
        newElement.clickAmount = element.clickAmount;
        newElement.requiredAmount = element.requiredAmount;
        newElement.BuyYield = element.BuyYield;
        newElement.storeCategory = element.storeCategory;
        newElement.missionID = element.missionID;
        newElement.objectRef = element.objectRef;
        newElement.DestroyOnDisable = element.DestroyOnDisable;
        m_highlightedElements.Add(newElement);
        if (onElementHighlightAdded != null)
        {
            onElementHighlightAdded(newElement, freeze);
        }
    }

    private void disableElement(ref TutorialElementDescriptor element)
    {
        if (this.m_highlightedElements != null)
        {

            for (int i = 0; i < m_highlightedElements.Count; i++)
            {
                TutorialElementDescriptor t = this.m_highlightedElements[i];
                if (element == t)
                {
                    m_highlightedElements.Remove(t);
                    if (onElementHighlightRemoved != null)
                    {
                        onElementHighlightRemoved(t);
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Forwards the descriptor to listeners without checking whether it is highlighted.
    /// </summary>
    public void ChangeHighlightBehavior(ref TutorialElementDescriptor element)
    {
        if (onElementHighlightBehaviourChange != null)
        {
            onElementHighlightBehaviourChange(element);
        }
    }

    /// <summary>
    /// Tells listeners about each highlight before emptying the list; it relies on Awake having
    /// created the list.
    /// </summary>
    public void ClearHighlights()
    {
        foreach (TutorialElementDescriptor elementDescriptor in this.m_highlightedElements)
        {
            if (onElementHighlightRemoved != null)
            {
                onElementHighlightRemoved(elementDescriptor);
            }
        }
        this.m_highlightedElements.Clear();
    }

    /// <summary>
    /// Returns the click count stored on the matching highlight, kept current by
    /// TutorialElementClicked; it returns 0 both when the element is not highlighted and when it
    /// has no clicks.
    /// </summary>
    public int GetClickAmount(ref TutorialElementDescriptor element)
    {
        if (this.m_highlightedElements != null)
        {

            for (int i = 0; i < m_highlightedElements.Count; i++)
            {
                TutorialElementDescriptor t = this.m_highlightedElements[i];
                if (element == t)
                {
                    return t.clickAmount;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Same lookup as GetClickAmount, for the required count copied when the element was
    /// highlighted; 0 when the element is not highlighted.
    /// </summary>
    public int GetRequiredAmount(ref TutorialElementDescriptor element)
    {
        if (this.m_highlightedElements != null)
        {

            for (int i = 0; i < m_highlightedElements.Count; i++)
            {
                TutorialElementDescriptor t = this.m_highlightedElements[i];
                if (element == t)
                {
                    return t.requiredAmount;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// True when an entry equal to the element by == is currently highlighted.
    /// </summary>
    public bool ShouldHighlight(ref TutorialElementDescriptor element)
    {
        if (this.m_highlightedElements != null)
        {
            for (int i = 0; i < m_highlightedElements.Count; i++)
            {
                TutorialElementDescriptor t = this.m_highlightedElements[i];
                if (element == t)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool ShouldHighlight(TutorialsManager.Hint hint)
    {
        return this.m_highlightedHints != null && this.m_highlightedHints.Contains(hint);
    }

    /// <summary>
    /// Adds the hint once and raises onHintHighlightAdded only on that first add.
    /// </summary>
    public void HighlightHint(TutorialsManager.Hint hint)
    {
        if (this.m_highlightedHints != null && !this.m_highlightedHints.Contains(hint))
        {
            m_highlightedHints.Add(hint);
            if (onHintHighlightAdded != null)
            {
                onHintHighlightAdded(hint);
            }
        }
    }

    /// <summary>
    /// Raises onHintHighlightRemoved for each highlighted hint, then empties the list.
    /// </summary>
    public void ClearHints()
    {
        foreach (TutorialsManager.Hint hint in this.m_highlightedHints)
        {
            if (onHintHighlightRemoved != null)
            {
                onHintHighlightRemoved(hint);
            }
        }
        this.m_highlightedHints.Clear();
    }

    /// <summary>
    /// The removal event fires only when the hint was actually highlighted.
    /// </summary>
    public void RemoveHintHighlight(TutorialsManager.Hint hint)
    {
        if (this.m_highlightedHints != null && this.m_highlightedHints.Contains(hint))
        {
            m_highlightedHints.Remove(hint);
            if (onHintHighlightRemoved != null)
            {
                onHintHighlightRemoved(hint);
            }
        }
    }

    /// <summary>
    /// Passes a hint click to every unfinished hint instance; hints already cached are no longer in
    /// m_hintsList and receive nothing.
    /// </summary>
    public void HintClicked(TutorialsManager.Hint hint)
    {
        if (m_hintsList != null)
        {
            foreach (HintBase h in m_hintsList)
            {
                h.OnHintClicked(hint);
            }
        }
    }

    /// <summary>
    /// Static, so UI listeners can subscribe without holding the instance; OnDestroy of the
    /// singleton clears the three element events.
    /// </summary>
    public static System.Action<TutorialElementDescriptor, bool> onElementHighlightAdded;
    public static System.Action<TutorialElementDescriptor> onElementHighlightRemoved;
    public static System.Action<TutorialElementDescriptor> onElementHighlightBehaviourChange;
    public static System.Action<TutorialsManager.Hint> onHintHighlightAdded;
    public static System.Action<TutorialsManager.Hint> onHintHighlightRemoved;

    private void wireEvents()
    {
        if (BuildingManager.Instance != null)
        {
            BuildingManager.Instance.onBuildingsLoaded += onBuildingsLoaded;
        }
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnLevelLoaded += LevelLoaded;
            // onPlayerLoaded is a static event, yet it is only subscribed when a GameManager
            // instance exists.
            GameManager.onPlayerLoaded += onPlayerLoaded;
        }
    }

    private void unWireEvents()
    {
        if (BuildingManager.Instance != null)
        {
            BuildingManager.Instance.onBuildingsLoaded -= onBuildingsLoaded;
        }
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnLevelLoaded -= LevelLoaded;
            GameManager.onPlayerLoaded -= onPlayerLoaded;
        }
    }

    /// <summary>
    /// The success flag is ignored; any callback counts as loaded.
    /// </summary>
    private void onBuildingsLoaded(bool isSuccess)
    {
        m_buildingsLoaded = true;
    }

    /// <summary>
    /// Stores the level used by the In... checks and removes any tutorial highlights the GUI still
    /// shows.
    /// </summary>
    public void LevelLoaded(LevelData level)
    {
        if (GUIManager.Instance != null)
            GUIManager.Instance.RemoveTutorialHighlights();
        this.m_currentLevel = level;
    }

    /// <summary>
    /// Records an element once in the clicked list and copies its clickAmount onto every
    /// highlighted entry equal to it, so GetClickAmount returns the caller's latest count. Example:
    /// a highlight stored with clickAmount 0 and a click report carrying 2 leaves the highlight at
    /// 2.
    /// </summary>
    public void TutorialElementClicked(TutorialElementDescriptor element)
    {
        if (this.m_elementsClicked != null && !this.m_elementsClicked.Contains(element))
        {
            m_elementsClicked.Add(element);
        }
        if (this.m_highlightedElements != null)
        {
            foreach (TutorialElementDescriptor descriptor in m_highlightedElements)
            {
                if (descriptor == element)
                {
                    descriptor.clickAmount = element.clickAmount;
                }
            }
        }
    }

    public void ClearClickedElements()
    {
        if (this.m_elementsClicked != null)
        {
            this.m_elementsClicked.Clear();
        }
    }

    public void ClearDestroyedBuildings()
    {
        if (this.m_buildingsDestroyed != null)
        {
            this.m_buildingsDestroyed.Clear();
        }
    }

    /// <summary>
    /// Matches with == against every element clicked since the current tutorial started; the list
    /// is cleared at tutorial start and end.
    /// </summary>
    public bool IsElementClicked(ref TutorialElementDescriptor element)
    {
        for (int i = 0; i < this.m_elementsClicked.Count; i++)
        {
            TutorialElementDescriptor t = this.m_elementsClicked[i];
            if (element == t)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks the completed list as loaded and updated in this session; a tutorial dropped for a
    /// missing class is not in it and reports false.
    /// </summary>
    public bool IsTutorialCompelete(TutorialsManager.Tutorial tutorial)
    {
        if (this.m_completedTutorials != null)
        {
            for (int i = 0; i < this.m_completedTutorials.Count; i++)
            {
                if (this.m_completedTutorials[i] == tutorial)
                {
                    m_isTutorialCompleted = true;
                    return true;
                }
            }
        }

        m_isTutorialCompleted = false;
        return false;
    }

    /// <summary>
    /// All four conditions must hold: both managers exist, a level is known, buildings have loaded
    /// at least once, and the level type is STRONGHOLD.
    /// </summary>
    public bool InPlayerStronghold()
    {
        if (BuildingManager.Instance == null || GameManager.Instance == null)
        {
            return false;
        }
        if (this.m_currentLevel == null)
        {
            return false;
        }
        if (!m_buildingsLoaded)
        {
            return false;
        }
        if (this.m_currentLevel.LevelType != LevelType.STRONGHOLD)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each of these level checks compares only the type of the last loaded level and returns false
    /// before any level has loaded.
    /// </summary>
    public bool InMapView()
    {
        if (m_currentLevel == null)
        {
            return false;
        }
        if (this.m_currentLevel.LevelType != LevelType.MAP)
        {
            return false;
        }
        return true;
    }

    public bool InEvilPirateCamp()
    {
        if (m_currentLevel == null)
        {
            return false;
        }
        if (this.m_currentLevel.LevelType != LevelType.EVIL_PIRATE_CAMP)
        {
            return false;
        }
        return true;
    }

    public bool InEnemyStronghold()
    {
        if (m_currentLevel == null)
        {
            return false;
        }
        if (this.m_currentLevel.LevelType != LevelType.ENEMY_STRONGHOLD)
        {
            return false;
        }
        return true;
    }

    public bool InFriendStronghold()
    {
        if (m_currentLevel == null)
        {
            return false;
        }
        if (this.m_currentLevel.LevelType != LevelType.FRIEND_STRONGHOLD)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True when a BlockerManager exists and reports at least one unlocked blocker.
    /// </summary>
    public bool ReadyToStartBuildingBase()
    {
        if (BlockerManager.Instance == null)
        {
            return false;
        }
        if (!BlockerManager.Instance.AnyBlockersUnlocked())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Level 1 or more counts as constructed; before buildings have loaded this returns false.
    /// </summary>
    public bool IsBuildingConstructed(eBuildingType buildingType)
    {
        if ((m_buildingsLoaded == true) && (BuildingManager.Instance != null) && (BuildingManager.Instance.GetBuildingLevel(buildingType) >= 1))
        {
            return true;
        }
        return false;
    }

    public bool  IsBuildingBeingUpgraded(eBuildingType buildingType)
    {
        if ((m_buildingsLoaded == true) && (BuildingManager.Instance != null) && (BuildingManager.Instance.isBuildingUnderConstruction(buildingType) == true))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Example: a building at level 3 passes for levels 1 to 3 and fails for 4.
    /// </summary>
    public bool IsBuildingUpgraded(eBuildingType buildingType, int level)
    {
        if ((m_buildingsLoaded == true) && (BuildingManager.Instance != null) && (BuildingManager.Instance.GetBuildingLevel(buildingType) >= level))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows guide text, creating the guide panel through GUIManager on first use. The key is
    /// looked up in the Tutorial language table and every ^ becomes the player's name. With no
    /// sound given the two voice clips alternate: the first call plays VO03_GreenRed and sets
    /// m_isRed, the next plays VO04_RedGreen and clears it. If no panel is found, no text or sound
    /// plays, but the progress display still fades.
    /// </summary>
    public void ShowTutorialGuide(string text, bool staySmallWhenGrowing = false, string sound = "")
    {
        if (m_tutorialGuide == null)
        {
            UIPanel uiPanel = GUIManager.Instance.ShowTutorialGuide();
            if (uiPanel != null && uiPanel.gameObject != null)
            {
                m_tutorialGuide = uiPanel.gameObject.GetComponent<TutorialGuide>();
            }
        }
        if (m_tutorialGuide != null)
        {
            string localizedText = Language.Get(text, "Tutorial");
            if (localizedText.Contains("^"))
            {
                localizedText = localizedText.Replace("^", GameManager.Instance.GetPlayerName());
            }


            m_tutorialGuide.ShowTutorialGuide(localizedText, staySmallWhenGrowing);
            if (sound != string.Empty)
            {
                AudioManager.sharedInstance.PlaySound(sound, true);
            }
            else if (m_isRed)
            {
                AudioManager.sharedInstance.PlaySound("VO04_RedGreen", true);
                m_isRed = !m_isRed;
            }
            else
            {
                AudioManager.sharedInstance.PlaySound("VO03_GreenRed", true);
                m_isRed = !m_isRed;
            }
        }
        if (progress) progress.FadeOut();
    }

    //Evil Pirate Tutorial
    public void ShowTutorialEnemy(string text, bool staySmallWhenGrowing = false, string sound = "")
    {
        // Same flow as ShowTutorialGuide with the enemy panel, but without the alternating default
        // voice clips.
        if (m_tutorialEnemy == null)
        {
            UIPanel uiPanel = GUIManager.Instance.ShowTutorialEnemy();
            if (uiPanel != null && uiPanel.gameObject != null)
            {
                m_tutorialEnemy = uiPanel.gameObject.GetComponent<TutorialEnemy>();
            }
        }
        if (m_tutorialEnemy != null)
        {
            string localizedText = Language.Get(text, "Tutorial");
            if (localizedText.Contains("^"))
            {
                localizedText = localizedText.Replace("^", GameManager.Instance.GetPlayerName());
            }


            m_tutorialEnemy.ShowTutorialGuide(localizedText, staySmallWhenGrowing);
            if (sound != string.Empty)
            {
                AudioManager.sharedInstance.PlaySound(sound, true);
            }
        }
        if (progress) progress.FadeOut();
    }
	
	

    /// <summary>
    /// Uses the Event language table and shares m_tutorialGuide with ShowTutorialGuide, so
    /// whichever panel was fetched first is reused by both until the reference is cleared. Unlike
    /// the other Show methods, it does not fade the progress display.
    /// </summary>
    public void ShowEventGuide(string text, bool staySmallWhenGrowing = false, string sound = "")
    {
        if (m_tutorialGuide == null)
        {
            UIPanel uiPanel = GUIManager.Instance.ShowEventGuide();
            if (uiPanel != null && uiPanel.gameObject != null)
            {
                m_tutorialGuide = uiPanel.gameObject.GetComponent<TutorialGuide>();
            }
        }
        if (m_tutorialGuide != null)
        {
            string localizedText = Language.Get(text, "Event");
            if (localizedText.Contains("^"))
            {
                localizedText = localizedText.Replace("^", GameManager.Instance.GetPlayerName());
            }


            m_tutorialGuide.ShowTutorialGuide(localizedText, staySmallWhenGrowing);
            if (sound != string.Empty)
            {
                AudioManager.sharedInstance.PlaySound(sound, true);
            }
            else if (m_isRed)
            {
                AudioManager.sharedInstance.PlaySound("VO04_RedGreen", true);
                m_isRed = !m_isRed;
            }
            else
            {
                AudioManager.sharedInstance.PlaySound("VO03_GreenRed", true);
                m_isRed = !m_isRed;
            }
        }
    }
    
	/// <summary>
	/// Same flow with the scallywag panel; the tutorial teardown does not clear this reference.
	/// </summary>
	public void ShowTutorialScallywag(string text, bool staySmallWhenGrowing = false,string sound = "")
    {
        if (m_tutorialScallywag == null)
        {
            UIPanel uiPanel = GUIManager.Instance.ShowTutorialScallywag();
            if (uiPanel != null && uiPanel.gameObject != null)
            {
                m_tutorialScallywag = uiPanel.gameObject.GetComponent<TutorialScallywag>();
            }
        }
        if (m_tutorialScallywag != null)
        {
            string localizedText = Language.Get(text, "Tutorial");
            if (localizedText.Contains("^"))
            {
                localizedText = localizedText.Replace("^", GameManager.Instance.GetPlayerName());
            }

            m_tutorialScallywag.ShowTutorialGuide(localizedText, staySmallWhenGrowing);
            if (sound != string.Empty)
            {
                AudioManager.sharedInstance.PlaySound(sound, true);
            }
        }
        if (progress) progress.FadeOut();
    }

    /// <summary>
    /// A guide that was never shown counts as ready; an unknown guide value does not.
    /// </summary>
    public bool GuideReadyForAdvancement(eTutorialGuide guide)
    {
        switch (guide)
        {
            case eTutorialGuide.CREEPY_GUY:
                return m_tutorialGuide == null || m_tutorialGuide.ReadyForAdvancement;
            case eTutorialGuide.EVIL_PIRATE:
                return m_tutorialEnemy == null || m_tutorialEnemy.ReadyForAdvancement;
            case eTutorialGuide.CARPENTER_JENNY:
                return m_tutorialCarpenter == null || m_tutorialCarpenter.ReadyForAdvancement;
            default:
                return false;
        }
    }

    /// <summary>
    /// neverShowAgain clears CharacterStay before the dismiss runs; a guide that is not shown is
    /// ignored.
    /// </summary>
    public void DismissGuide(eTutorialGuide guide, bool neverShowAgain = false)
    {
        switch (guide)
        {
            case eTutorialGuide.CREEPY_GUY:
                if (m_tutorialGuide != null)
                {
                    if (neverShowAgain)
                        m_tutorialGuide.CharacterStay = false;
                    m_tutorialGuide.DismissClicked();
                }
                break;
            case eTutorialGuide.EVIL_PIRATE:
                if (m_tutorialEnemy != null)
                {
                    if (neverShowAgain)
                        m_tutorialEnemy.CharacterStay = false;
                    m_tutorialEnemy.DismissClicked();
                }
                break;
            case eTutorialGuide.CARPENTER_JENNY:
                if (m_tutorialCarpenter != null)
                {
                    if (neverShowAgain)
                        m_tutorialCarpenter.CharacterStay = false;
                    m_tutorialCarpenter.DismissClicked();
                }
                break;
        }
    }

    /// <summary>
    /// Decides between a fresh start and a returning player, resets the game managers and loads the
    /// first level. No completed tutorials means a fresh beginning, tracked with TrackInstall;
    /// otherwise TrackDau is called and a still-remaining TheGreatEscape is completed on the spot.
    /// A fresh or forced start loads the evil pirate camp; any other start loads the stronghold.
    /// </summary>
    public void StartGame()
    {
        Debug.Log("TutorialsManager :: Triggering StartGame");
        // Only warns; the start proceeds in any mode.
        if (this.ManagerMode != TutorialsManager.Mode.WAITING && this.ManagerMode != TutorialsManager.Mode.ALL_COMPLETED)
        {
            Debug.LogWarning("TutorialsManager :: WARNING! start game WHILE tutostarted ! This may cause problems of data. !");
        }
        if (this.m_completedTutorials == null || this.m_remainingTutorials == null)
        {
            Debug.LogWarning("TutorialManager of milestones is null! Starting game at your own risk!");
        }
        // A null completed list falls through to the else branch and is treated as a returning
        // player.
        if (this.m_completedTutorials != null && this.m_completedTutorials.Count <= 0)
        {
            Nanigans.TrackInstall(GameManager.Instance.GetPlayerId());
            FreshBeginning = true;
            Debug.Log("TutorialManager :: FreshBeginning! Init data! ");
        }
        else
        {
            Nanigans.TrackDau(GameManager.Instance.GetPlayerId());
            Debug.Log("TutorialManager :: DAU! DAILY Init data! ");
            // Completing TheGreatEscape here also sets the mode to WAITING and starts the next
            // evaluation.
            if (this.m_remainingTutorials != null && this.m_remainingTutorials.Contains(TutorialsManager.Tutorial.TheGreatEscape))
            {
                FreshBeginning = false;
                foreach (TutorialBase t in this.m_tutorialsList)
                {
                    if (t.GetTutorialType() == TutorialsManager.Tutorial.TheGreatEscape)
                    {
                        this.CompleteTutorial(t);
                        break;
                    }
                }
            }
            else
            {
                Debug.Log("TutorialManager :: Start from save ! ");
                FreshBeginning = false;
            }
        }
        GameData.ResetID();
        GameDataManager.Instance.ResetData();
        BuildingManager.Instance.ResetData();
        UnitManager.Instance.ResetData();
        GameManager.Instance.ResetData();
        GUIManager.Instance.HideCurrentPanel();
        GUIManager.Instance.HideCurrentInGamePanel();
        GUIManager.Instance.ShowPanelAfterLoading(PanelContainer.ContainerID.HUD);
        // ForcedStart turns any start into a fresh beginning, so AllowRaidToEnd keeps raids
        // running while main tutorials remain until TheGreatEscape completes.
        if (FreshBeginning || ForcedStart)
        {
            FreshBeginning = true;
            HUDElement.ResetUnlocked();
            GameManager.Instance.LoadLevel("Game", LevelType.EVIL_PIRATE_CAMP);
        }
        else
        {
            GameManager.Instance.LoadLevel("Game", LevelType.STRONGHOLD);
        }
    }

    public bool ForcedStart
    {
        get
        {
            return _forcedStart;
        }
        set
        {
            _forcedStart = value;
        }
    }

    #region from_cli

    /// <summary>
    /// Only counted while a tutorial runs. The list is cleared at each tutorial start and end, but
    /// the counter only ever increases here, so GetcounterOfDestroyedBuildings counts across
    /// tutorials.
    /// </summary>
    internal void DestroyBuildingCallback(eBuildingType buildingType)
    {
        if (this.CurrentMode != Mode.IN_TUTORIAL)
            return;

        if (m_buildingsDestroyed != null)
        {
            m_buildingsDestroyed.Add(buildingType);
        }

        _destoryBuildingCounter++;
    }

    /// <summary>
    /// True once this type was destroyed during the current tutorial.
    /// </summary>
    internal bool IsThisBuildingCracked(eBuildingType buildingType)
    {
        return m_buildingsDestroyed != null && m_buildingsDestroyed.Contains(buildingType);
    }

    internal int GetcounterOfDestroyedBuildings()
    {
        return _destoryBuildingCounter;
    }

    /// <summary>
    /// True when no main tutorial remains, no BlockerManager exists, or no blocker is unlocked.
    /// </summary>
    internal bool FinishTheBuildingsTutorial()
    {
        return !AnyMainTutorialsLeftToDo() || BlockerManager.Instance == null || !BlockerManager.Instance.AnyBlockersUnlocked();
    }

    /// <summary>
    /// While main tutorials or uncollected rewards remain, a building shows only if it was recorded
    /// at least at the requested level, and the lighthouse never shows. Example: a type recorded at
    /// level 2 gives true for level 1 or 2 and false for 3, and an unrecorded type gives false.
    /// Once neither condition holds, the dictionary is dropped and every later call returns true.
    /// </summary>
    internal bool ShouldShowThisBuildingAfterTutorial(eBuildingType buildingToCheck, int levelToCheck)
    {
        if(AnyMainTutorialsLeftToDo() || AnyUncollectedProgressRewards())
        {
            if (buildingToCheck == eBuildingType.LIGHTHOUSE)
                return false;

            // If the dictionary is already null while tutorials remain, this is skipped and the
            // call falls through to true.
            if (m_buildingsToShowAfterTutorial != null)
            {
                if (m_buildingsToShowAfterTutorial.ContainsKey(buildingToCheck) && m_buildingsToShowAfterTutorial[buildingToCheck] >= levelToCheck)
                {
                    return true;
                }
                else
                    return false;
            }
        }
        else
        {
            if (m_buildingsToShowAfterTutorial != null)
            {
                m_buildingsToShowAfterTutorial.Clear();
                // Set to null, so handleBuildingsDictionary and
                // removeBuildingFromBuildingsDictionary do nothing from then on.
                m_buildingsToShowAfterTutorial = null;
            }
        }

            return true;
    }

    public void SetProgress(int type, float val)
    {
        // Forwards to the progress display when there is one.
        if (progress) progress.Set(type, val);
    }

    /// <summary>
    /// Caching and setting the right building in list
    /// </summary>
    /// <param name="buildingType"></param>
    /// <param name="level"></param>
    internal void handleBuildingsDictionary(eBuildingType buildingType, int level)
    {
        // Stores the latest level given, replacing any earlier one even when lower: recording 3
        // and then 2 leaves 2.
        if (m_buildingsToShowAfterTutorial != null)
        {
            if (m_buildingsToShowAfterTutorial.ContainsKey(buildingType))
            {
                m_buildingsToShowAfterTutorial[buildingType] = level;
            }
            else
            {
                m_buildingsToShowAfterTutorial.Add(buildingType, level);
            }
        }
    }

    /// <summary>
    /// removing related building to show
    /// </summary>
    /// <param name="buildingType"></param>
    internal void removeBuildingFromBuildingsDictionary(eBuildingType buildingType)
    {
        if (m_buildingsToShowAfterTutorial != null)
        {
            if (m_buildingsToShowAfterTutorial.ContainsKey(buildingType))
            {
                m_buildingsToShowAfterTutorial.Remove(buildingType);
            }
        }
    }

    /// <summary>
    /// Instantiates the object near the given position with a small random offset
    /// </summary>
    /// <param name="objectRef"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    internal GameObject instantiateCulledPrefab(UnityEngine.Object objectRef, Vector3 position)
    {
        // Random.value lies between 0 and 1, so the offset is between -0.5 and 0.5 on x and z and
        // zero on y; the as cast yields null when the created object is not a GameObject.
        GameObject createdObj = Instantiate(objectRef, position + new Vector3(UnityEngine.Random.value - 0.5f, 0f, UnityEngine.Random.value - 0.5f), Quaternion.identity) as GameObject;
        return createdObj;
    }

    #endregion
}
