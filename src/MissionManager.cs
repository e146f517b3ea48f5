/*
 * Keeps one persistent MissionManager that builds mission definitions and raid camp offers from
 * server responses, restores the player's saved progress and stat counters, and sends that state
 * back to the server. Loading runs in a fixed order: Start subscribes to
 * NetworkManager.OnNetworkQueueRetrieved, that handler requests the mission and raid camp lists,
 * CreateMissions turns each mission entry into a typed BaseMission with per-level milestone data,
 * and only then is saved progress fetched and applied, which sets s_DoneLoading. Stat changes go
 * through SetStat and IncStat, which re-check the missions and call SaveData. SaveData does
 * nothing before loading finishes, and it keeps only the newest snapshot, which is sent after a
 * short delay or when the app is paused. ReapTheRewards handles reward collection, saves, notifies
 * listeners and refreshes the mansion and HUD indicators.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class MissionManager : MonoBehaviour
{
	/// <summary>
	/// The kept singleton. CheckDuplicates sets it in Awake, and the Instance getter creates a new
	/// GameObject whenever it is null and the application is not quitting.
	/// </summary>
	private static MissionManager instance;
	/// <summary>
	/// Stays false from Awake until LoadMissionDataFromJSON has applied saved progress, or has
	/// found none. SaveData and UpdateMissionIndicators both return early while it is false, so a
	/// save made before loading cannot send the freshly built mission states in place of the stored
	/// ones.
	/// </summary>
	private static bool s_DoneLoading = false;
	
	/// <summary>
	/// Set only in OnApplicationQuit. From then on the Instance getter returns null rather than
	/// creating a new manager during shutdown.
	/// </summary>
	private static bool applicationIsQuitting = false;
	/// <summary>
	/// ReapTheRewards raises this after a reward has been applied and saved. It is null while
	/// nothing is subscribed, so callers must check it before invoking.
	/// </summary>
	public static System.Action<BaseMission> onMissionRewardsCollected;
	
	/// <summary>
	/// Null until CreateMissions receives a valid "Missions" list, and replaced by a new list on
	/// every such response. CheckMissions, HasCompletedMissions and GetCompletedMissionCount treat
	/// null as having no missions.
	/// </summary>
	private List<BaseMission> missions;
    /// <summary>
    /// CreateRaidCampMissions assigns a new list on each response before it checks for "Records". A
    /// response without that field therefore leaves this list empty, not null.
    /// </summary>
    private List<RaidCampMission> _raidCampMissions;
    /// <summary>
    /// Holds the newest save request built by SaveData, or null when nothing is waiting.
    /// MissionStatsResetRoutine or OnApplicationPause sends it and then clears it.
    /// </summary>
    private DeDelayRoutineCoroutine m_MissionResetCoroutine;

    /// <summary>
    /// Set from the second argument of the GetUserMissions callback. It is stored as CodeStage's
    /// ObscuredString, which keeps the value masked in memory.
    /// </summary>
    private ObscuredString missionConfigId;

    private ObscuredString raidCampConfigId;

    /// <summary>
    /// LoadMissionDataFromJSON raises this by the number of levels already passed for each mission
    /// (current level minus one, never below zero). ReapTheRewards raises it by one for each reward
    /// it collects.
    /// </summary>
    public int missionsCompletedCount;

    /// <summary>
    /// Stat counters keyed by StatsTypes, saved and loaded under the "Stats" field. Reset replaces
    /// the whole dictionary.
    /// </summary>
    private Dictionary<StatsTypes, int> stats = new Dictionary<StatsTypes, int>(StatsTypesComparer.Instance);

    /// <summary>
    /// CreateMissions parses each mission's "type" string into one of these names through
    /// ToolKit.TryParseEnum. Every name has its own case in that method's switch.
    /// </summary>
    public enum MissionTypes
    {
	    /// <summary>
	    /// Upgrade mission
	    /// </summary>
	    UPGRADE=0, 
	    /// <summary>
	    /// Raid missions
	    /// </summary>
	    RAID=1, 
	    /// <summary>
	    /// Train missions
	    /// </summary>
	    TRAIN=2, 
	    /// <summary>
	    /// Collect missions
	    /// </summary>
	    COLLECT=3,
	    /// <summary>
	    /// notoriety missions
	    /// </summary>
	    NOTORIETY=4,
	    /// <summary>
	    /// leader level missions
	    /// </summary>
	    LEADER_LEVEL=5,
	    /// <summary>
	    /// upgrade units missions
	    /// </summary>
	    UPGRADE_UNITS=6,
	    /// <summary>
	    /// be social missions
	    /// </summary>
	    BE_SOCIAL=7,
	    /// <summary>
	    /// defend missions
	    /// </summary>
	    DEFEND=8,
	    /// <summary>
	    /// place defence missions
	    /// </summary>
	    PLACE_DEFENCE=9,
	    /// <summary>
	    /// tutorial missions
	    /// </summary>
	    TUTORIAL=10,
	    /// <summary>
	    ///  unlock areas missions
	    /// </summary>
	    UNLOCK_AREAS=11,
	    /// <summary>
	    ///  have Units missions
	    /// </summary>
	    HAVE_UNITS=12,
	    /// <summary>
	    /// defensive points missions
	    /// </summary>
	    DEFENSIVE_POINTS=13,
	    /// <summary>
	    ///  destroy building missions
	    /// </summary>
	    DESTROY_BUILDING=14,
	    /// <summary>
	    /// visit missions
	    /// </summary>
	    VISIT = 15,
	    /// <summary>
	    /// gift missions
	    /// </summary>
	    GIFT = 16,
	    /// <summary>
	    /// place decoration missions
	    /// </summary>
		PLACE_DECORATION= 17,
		/// <summary>
		/// angry Birds missions
		/// </summary>
		ANGRY_BIRDS=18
    }

    /// <summary>
    /// ReadJSONCollectMission parses a collect mission's "type" field into one of these values,
    /// ignoring case, so "gold" gives GOLD.
    /// </summary>
    public enum CollectType
    {
	    GOLD=0, 
	    RUM=1
    }

    /// <summary>
    /// Each raid milestone's "target" string is parsed into one of these values, ignoring case.
    /// </summary>
    public enum RaidTarget
    {
        EASY_COLONY=0,
        MEDIUM_COLONY=1,
        HARD_COLONY=2,
        EVIL_PIRATE=3,
        ENEMY_STRONGHOLD=4
    }

    /// <summary>
    /// Keys of the stats dictionary. They are saved under their upper-case names and read back with
    /// TryParseEnum. NONE is skipped when loading and ignored by IncStat.
    /// </summary>
    public enum StatsTypes 
	{
        NONE = 0,
        GOLD_COLLECTED = 1,
        RUM_COLLECTED = 2,
        UNITS_TRAINED = 3,

        EASY_COLONY_RAIDED = 4,
        MEDIUM_COLONY_RAIDED = 5,
        HARD_COLONY_RAIDED = 6,
        EVIL_PIRATES_RAIDED = 7,
        ENEMIES_RAIDED = 8,
            
        SCALLYWAGS_TRAINED = 9,
        SCOUNDRELS_TRAINED = 10,
        CLUBBERS_TRAINED = 11,
        SEADOGS_TRAINED = 12,
        CANNONS_TRAINED = 13,
        ZEPPELINS_TRAINED = 14,

        ATTACKS_DEFENDED = 15,
        TOWERS_DESTROYED = 16,

        TUTORIAL_COMPLETED = 17,
        GIFTS_GIVEN = 18,
        PLAYERS_VISITED = 19,
		BIRDS_POPPED = 20,
		RATS_POPPED = 21,
    }

    /// <summary>
    /// Compares two values by equality and hashes each one to its own integer value, so
    /// GOLD_COLLECTED hashes to 1.
    /// </summary>
    private sealed class StatsTypesComparer : IEqualityComparer<StatsTypes>
    {
        public static readonly StatsTypesComparer Instance = new StatsTypesComparer();

        public bool Equals(StatsTypes x, StatsTypes y)
        {
            return x == y;
        }

        public int GetHashCode(StatsTypes obj)
        {
            return (int)obj;
        }
    }

    /// <summary>
    /// Settings for one milestone level of a mission. amount is the target count that level needs.
    /// Each reader fills one of these from a milestone and passes it to
    /// QuabefenAppParameters.OverrideMissionDatas before storing it under the milestone id.
    /// </summary>
    public class BaseMissionData
    {
        public int rewardSkulls;
        public int rewardXp;
        public int rewardGold;
        public int amount;
		public int priority;
    }

    /// <summary>
    /// Adds the raid target. A raid milestone takes its amount from the optional "max" field, which
    /// gives 0 when absent.
    /// </summary>
    public class RaidMissionData : BaseMissionData
    {
        public RaidTarget target;
    }

    /// <summary>
    /// Adds the building level read from a milestone's "level" field. For upgrade missions, amount
    /// is never set and stays 0.
    /// </summary>
    public class UpgradeMissionData : BaseMissionData
    {
        public int upgradeLevel;
    }

    /// <summary>
    /// Plain holder for one entry of the "Records" array in the raid camp response. Fields missing
    /// from that entry are left as 0 or as an empty name.
    /// </summary>
    public class RaidCampMission
    {
        private string _id;
        private string _name;
        private int _duration;
        private int _gold;
        private float _skullChance;
        private int _skullMin;
        private int _skullMax;
        private int _levelRequirement;
        private int _price;
        
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        public int Gold
        {
            get { return _gold; }
            set { _gold = value; }
        }

        public float Skullchance
        {
            get { return _skullChance; }
            set { _skullChance = value; }
        }

        public int Skullmin
        {
            get { return _skullMin; }
            set { _skullMin = value; }
        }

        public int Skullmax
        {
            get { return _skullMax; }
            set { _skullMax = value; }
        }

        public int LevelRequirement
        {
            get { return _levelRequirement; }
            set { _levelRequirement = value; }
        }

        public int Price
        {
            get { return _price; }
            set { _price = value; }
        }
    }



    /// <summary>
    /// Creates the manager on first use. AddComponent runs Awake at once, and CheckDuplicates
    /// registers the new component there, so the assignment below stores the same object. After
    /// OnApplicationQuit, this returns the existing instance or null.
    /// </summary>
    public static MissionManager Instance
    {
        get
        {
            if (instance == null && !applicationIsQuitting)
            {
                instance = new GameObject("MissionManager").AddComponent<MissionManager>();
            }
           

                return instance;
        }
    }

    public bool DoneLoading
    {
        get { return s_DoneLoading; }
    }

    private void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }

    /// <summary>
    /// A second copy destroys its own GameObject, and Unity carries that out at the end of the
    /// frame. The first copy is kept across scene loads through ToolKit.DontDestroyOnLoad and
    /// becomes the instance.
    /// </summary>
    private void CheckDuplicates()
    {
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            ToolKit.DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }

    public List<BaseMission> Missions
    {
        get { return missions; }
    }

    public List<RaidCampMission> RaidCampMissions
    {
        get { return _raidCampMissions; }
    }

    private void Awake()
    {
        CheckDuplicates();

        // The duplicate is still alive during this Awake, so this early return keeps it from
        // logging and from clearing the shared loading flag.
        if (instance != this)
            return;
        
        Debug.Log("MissionManager - " + name + " has been created...");
        
        // The loading flag is static, so creating the kept instance resets it for the whole program.
        s_DoneLoading = false;

        
    }

    private void Start()
    {
        // The handler removes itself after its first call, so each kept instance requests the
        // lists only once through this event.
        NetworkManager.OnNetworkQueueRetrieved += OnDoneLoadingGameConfig;
    }

    /// <summary>
    /// Both requests are sent one after another without waiting for either. The two responses are
    /// handled separately, by CreateMissions and by CreateRaidCampMissions.
    /// </summary>
    private void OnDoneLoadingGameConfig()
    {
        LoadMissions();
        LoadRaidCampMissions();

	    NetworkManager.OnNetworkQueueRetrieved -= OnDoneLoadingGameConfig;
    }

    /// <summary>
    /// Asynchronous request. Its response arrives in CreateMissions(string, string), which builds
    /// the list and then fetches saved progress.
    /// </summary>
    public void LoadMissions()
    {
        NetworkManager.Instance.Send_Request(new DeHttpCall("GetUserMissions", CreateMissions));
    }

    /// <summary>
    /// Asynchronous request. Its response rebuilds the raid camp list in CreateRaidCampMissions.
    /// </summary>
    public void LoadRaidCampMissions()
    {
        NetworkManager.Instance.Send_Request(new DeHttpCall("GetRaidCamps", CreateRaidCampMissions));
    }

	/// <summary>
	/// Entry point for the GetUserMissions response. When game config is neither loaded nor timed
	/// out, this method and its two arguments go to QuabefenAppParameters.WaitToLoadData as a
	/// coroutine, and nothing is parsed yet. The config id is stored first in either case.
	/// </summary>
	private void CreateMissions(string a_responseText, string a_configId)
	{
        missionConfigId = a_configId;
        
        // if gameconfig isn't loaded yet wait
        if (!QuabefenAppParameters.IsGameConfigLoaded && !QuabefenAppParameters.IsTimedOut)
        {
            StartCoroutine(QuabefenAppParameters.WaitToLoadData(CreateMissions, a_responseText, a_configId));
            return;
        }
        
        
		CreateMissions(new JSONObject(a_responseText));
	}

	/// <summary>
	/// Builds a new mission list from the response and then requests saved progress. A null
	/// response, or one without a "Missions" list, returns before LoadMissionData, so s_DoneLoading
	/// stays false and saves stay off.
	/// </summary>
	private void CreateMissions(JSONObject json)
	{
        if (json == null)
        {
            Debug.LogWarning("Milestones not set. Normal if server is running or crashed.");
            return;
        }
        
        var missionList = json.GetField("Missions");
        
        if (missionList == null || missionList.list == null)
        {
            Debug.LogWarning("Missions not set. Normal if server is running or crashed.");
            return;
        }

        // A new list replaces any earlier one, so a repeated response does not add its missions
        // twice.
        missions = new List<BaseMission>();

        for (int j = 0; j < missionList.list.Count; j++)
        {
            var m = missionList.list[j];

            if (m == null)
            {
                continue;
            }
			string title;
			// Entries without a "name" or an "id" are skipped. A skipped entry never reaches the
			// switch and never appears in missions.
			if (!m.GetField(out title, "name", string.Empty))
			{
                continue;
            }

			string id;
			if (!m.GetField(out id, "id", string.Empty))
			{
				continue;
			}

            var reward = m.GetField("type");

            if (reward == null || !reward.IsString)
            {
                continue;
            }

            // COLLECT is only a starting value. TryParseEnum overwrites it on success, and on
            // failure the entry is logged and skipped.
            MissionTypes missionType = MissionTypes.COLLECT;
            
            if (!ToolKit.TryParseEnum(ref missionType, (string)reward.str))
            {
				Debug.LogError("Mission type not found: " + reward.str);
                continue;
            }

			// Each case creates the matching mission class and sets its Id and Name, then calls a
			// reader that fills the levels and appends the mission. Name must be set first,
			// because each reader passes it to OverrideMissionDatas.
			switch(missionType)
			{
				case MissionTypes.COLLECT:
				{

					var stat = new CollectMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONCollectMission(m, stat);
				} break;

				case MissionTypes.RAID:
				{

					var stat = new RaidMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONRaidMission(m, stat);
				} break;

				case MissionTypes.TRAIN:
				{

					var stat = new TrainMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONTrainMission(m, stat);

				} break;

				case MissionTypes.UPGRADE:
				{

					var stat = new UpgradeMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONUpgradeMission(m, stat);

				} break;

				case MissionTypes.NOTORIETY:
				{

					var stat = new NotorietyMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONNotorietyMission(m, stat);

				} break;
				case MissionTypes.LEADER_LEVEL:
				{

					var stat = new LeaderLevelMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONLeaderLevelMission(m, stat);

				} break;
				case MissionTypes.DEFEND:
				{

					var stat = new DefendMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONDefendMission(m, stat);

				} break;
				case MissionTypes.HAVE_UNITS:
				{

					var stat = new HaveUnitsMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONHaveUnitsMission(m, stat);

				} break;
				case MissionTypes.DEFENSIVE_POINTS:
				{

					var stat = new DefensivePointsMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONDefensivePointsMission(m, stat);

				} break;
				case MissionTypes.DESTROY_BUILDING:
				{

					var stat = new DestroyBuildingMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONDestroyCogMission(m, stat);

				} break;
				case MissionTypes.PLACE_DEFENCE:
				{

					var stat = new PlaceDefenceMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONPlaceDefenceMission(m, stat);

				} break;
				case MissionTypes.UNLOCK_AREAS:
				{

					var stat = new UnlockAreasMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONUnlockAreasMission(m, stat);

				} break;
				case MissionTypes.UPGRADE_UNITS:
				{

					var stat = new UpgradeUnitsMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONUpgradeUnitsMission(m, stat);

				} break;
				case MissionTypes.BE_SOCIAL:
				{

					var stat = new BeSocialMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONBeSocialMission(m, stat);

				} break;
				case MissionTypes.TUTORIAL:
				{

					var stat = new TutorialMission();
					stat.Id = id;
					stat.Name = title;

					ReadJSONTutorialMission(m, stat);

				} break;
				case MissionTypes.VISIT:
					{
						var stat = new VisitMission();
						stat.Id = id;
						stat.Name = title;

						ReadJSONVisitMission(m, stat);
					} break;
				case MissionTypes.GIFT:
					{
						var stat = new GiftMission();
						stat.Id = id;
						stat.Name = title;

						ReadJSONGiftMission(m, stat);
					} break;
				case MissionTypes.PLACE_DECORATION:
					{
						var stat = new PlaceDecorationMission();
						stat.Id = id;
						stat.Name = title;

						ReadJSONPlaceDecorationMission(m, stat);
					} break;
				// This section has no block of its own, so a local named stat here would clash
				// with the stat locals in the nested blocks above. C# rejects that, which is why
				// the name stat2 is used.
				case MissionTypes.ANGRY_BIRDS:
					var stat2 = new PopTheBirdsMission();
					stat2.Id = id;
					stat2.Name = title;
					ReadJSONPopTheBirdsMission(m, stat2);
					break;
			
				default:
					Debug.LogWarning("Unsupported mission type " + missionType);
					break;
			}

            
        }

        // Runs only after every entry has been read, so the saved progress can be matched against
        // the full list by Id.
        LoadMissionData();
    }

	/// <summary>
	/// Reads a visit mission with no check that "milestones" exists. NumLevels counts every
	/// milestone, including any skipped below for lacking an id. For example,
	/// {"id":2,"players":5,"skulls":10,"exp":50} is stored as level 2 with amount 5, gold 0 and
	/// priority 0.
	/// </summary>
	private void ReadJSONVisitMission(JSONObject json, VisitMission stat)
	{
        stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;

            // Casting the JSON number to int truncates it, so an id of 2.7 becomes level 2.
            int level = (int)statMilestone["id"].n;
							//level -> amount	
			var data = new BaseMissionData
			{					
				amount = (int)statMilestone["players"].n,
				rewardSkulls = (int)statMilestone["skulls"].n,
				rewardXp = (int)statMilestone["exp"].n,
				priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
				rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };
            
            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);


		}

		missions.Add(stat);
		
	}

	/// <summary>
	/// Same layout as visit missions, but the target count comes from the "gifts" field. "skulls"
	/// and "exp" must be present, while "gold" and "priority" default to 0.
	/// </summary>
	private void ReadJSONGiftMission(JSONObject json, GiftMission stat)
	{
        stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;

            int level = (int)statMilestone["id"].n;
						
			var data = new BaseMissionData
			{					
				amount = (int)statMilestone["gifts"].n,
				rewardSkulls = (int)statMilestone["skulls"].n,
				rewardXp = (int)statMilestone["exp"].n,
				priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
				rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };
            
            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);


        }

		missions.Add(stat);

    }

	/// <summary>
	/// Every early return here happens before missions.Add, so a collect mission without "type" or
	/// "milestones", or with an unparsable type, is left out of the list entirely.
	/// </summary>
	private void ReadJSONCollectMission(JSONObject json, CollectMission stat)
	{
		if (json["type"] == null || json["milestones"] == null)
		{
			return;
		}
		
		
		try
		{
			// Enum.Parse ignores case here and also accepts numeric text, so "rum" and "1" both
			// give RUM. Unknown text throws ArgumentException, which is caught below.
			stat.collectType = (CollectType)System.Enum.Parse(typeof(CollectType), json["type"].str, true);
		}
		catch(System.ArgumentException e)
		{
			Debug.LogError("Mission type not found: " + e);
			return;
		}

        stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;

			//level -> amount
            int level = (int)statMilestone["id"].n;

            var data = new BaseMissionData
            {
                amount = (int)statMilestone["amount"].n,
                rewardSkulls = (int)statMilestone["skulls"].n,
                rewardXp = (int)statMilestone["exp"].n,
                priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

	        QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
    }

	/// <summary>
	/// Reads raid milestones, each of which carries its own target. A bad target in any milestone
	/// makes the method return at once, so the mission is not added even though its earlier levels
	/// were already stored.
	/// </summary>
	private void ReadJSONRaidMission(JSONObject json, RaidMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
		stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;

            int level = (int)statMilestone["id"].n;

            var data = new RaidMissionData();
            
            try
            {
                data.target = (RaidTarget) System.Enum.Parse(typeof(RaidTarget), statMilestone["target"].str, true);
            }
            catch (System.ArgumentException e)
            {
                Debug.LogError("Mission type not found: " + e);
                return;
            }
            data.rewardSkulls = (int)statMilestone["skulls"].n;
            data.rewardXp = (int)statMilestone["exp"].n;
            // "max" is optional, and a milestone without it has an amount of 0.
            data.amount = statMilestone.HasField("max") ? (int)statMilestone["max"].n : 0;
            data.priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0;
            data.rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0;

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
    }

	/// <summary>
	/// Reads the unit type and then the milestones. When "unit" is missing, the empty string makes
	/// Enum.Parse throw, and the mission is left out of the list.
	/// </summary>
	private void ReadJSONTrainMission(JSONObject json, TrainMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
		
		try
		{
			stat.unit = (UnitTypes) System.Enum.Parse(typeof(UnitTypes), json.HasField("unit") ? json["unit"].str : string.Empty, true);
		}
		catch(System.ArgumentException e)
		{
		    Debug.LogError("Mission type not found: " + e);
		    return;
		}

		stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;

            int level = (int)statMilestone["id"].n;

			var data = new BaseMissionData
			{
				amount = (int)statMilestone["amount"].n,
				rewardSkulls = (int)statMilestone["skulls"].n,
				rewardXp = (int)statMilestone["exp"].n,
				priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
	}

    /// <summary>
    /// Upgrade milestones store the required building level in upgradeLevel, not in amount. A
    /// missing or unknown "building" drops the mission, as with the unit in train missions.
    /// </summary>
    private void ReadJSONUpgradeMission(JSONObject json, UpgradeMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
		
		try
		{
			stat.building = (eBuildingType) System.Enum.Parse(typeof(eBuildingType), json.HasField("building") ? json["building"].str : string.Empty, true);
		}
		catch(System.ArgumentException e)
		{
			Debug.LogError("Mission type not found: " + e);
			return;
		}

		stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;

            int level = (int)statMilestone["id"].n;

            var data = new UpgradeMissionData
            {
                upgradeLevel = (int)statMilestone["level"].n,
                rewardSkulls = (int)statMilestone["skulls"].n,
                rewardXp = (int)statMilestone["exp"].n,
                priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
    }

	/// <summary>
	/// Notoriety milestones use the common layout: "amount" as the target, "skulls" and "exp"
	/// required, "gold" and "priority" defaulting to 0.
	/// </summary>
	private void ReadJSONNotorietyMission(JSONObject json, NotorietyMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
	    stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;
            int level = (int)statMilestone["id"].n;
	        
	        var data = new BaseMissionData
	        {
		        amount = (int)statMilestone["amount"].n,
		        rewardSkulls = (int)statMilestone["skulls"].n,
		        rewardXp = (int)statMilestone["exp"].n,
		        priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
	}

	/// <summary>
	/// Leader level milestones use the same common layout as notoriety milestones.
	/// </summary>
	private void ReadJSONLeaderLevelMission(JSONObject json, LeaderLevelMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
	    stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;
            int level = (int)statMilestone["id"].n;

	        var data = new BaseMissionData
	        {
		        amount = (int)statMilestone["amount"].n,
		        rewardSkulls = (int)statMilestone["skulls"].n,
		        rewardXp = (int)statMilestone["exp"].n,
		        priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
	}

	/// <summary>
	/// Defend milestones use the same common layout as notoriety milestones.
	/// </summary>
	private void ReadJSONDefendMission(JSONObject json, DefendMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
	    stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;
            int level = (int)statMilestone["id"].n;

	        var data = new BaseMissionData
	        {
		        amount = (int)statMilestone["amount"].n,
		        rewardSkulls = (int)statMilestone["skulls"].n,
		        rewardXp = (int)statMilestone["exp"].n,
		        priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
	}

	/// <summary>
	/// Have units milestones use the same common layout as notoriety milestones.
	/// </summary>
	private void ReadJSONHaveUnitsMission(JSONObject json, HaveUnitsMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
	    stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;
            int level = (int)statMilestone["id"].n;

	        var data = new BaseMissionData
	        {
		        amount = (int)statMilestone["amount"].n,
		        rewardSkulls = (int)statMilestone["skulls"].n,
		        rewardXp = (int)statMilestone["exp"].n,
		        priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
	}

	/// <summary>
	/// Defensive points milestones use the same common layout as notoriety milestones.
	/// </summary>
	private void ReadJSONDefensivePointsMission(JSONObject json, DefensivePointsMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
	    stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;
            int level = (int)statMilestone["id"].n;

	        var data = new BaseMissionData
	        {
		        amount = (int)statMilestone["amount"].n,
		        rewardSkulls = (int)statMilestone["skulls"].n,
		        rewardXp = (int)statMilestone["exp"].n,
		        priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
	}

	/// <summary>
	/// Handles DESTROY_BUILDING missions, using the common milestone layout.
	/// </summary>
	private void ReadJSONDestroyCogMission(JSONObject json, DestroyBuildingMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
	    stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;
            int level = (int)statMilestone["id"].n;

	        var data = new BaseMissionData
	        {
		        amount = (int)statMilestone["amount"].n,
		        rewardSkulls = (int)statMilestone["skulls"].n,
		        rewardXp = (int)statMilestone["exp"].n,
		        priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
	}

	/// <summary>
	/// The building criterion is read before the milestones. "any" maps to eBuildingType.NONE. Any
	/// other value must parse as a building type. A missing criterion becomes the empty string,
	/// fails to parse, and drops the mission.
	/// </summary>
	private void ReadJSONPlaceDefenceMission(JSONObject json, PlaceDefenceMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
		
		string criteria = json.HasField("criteria") ? json["criteria"].str : string.Empty;
		
		if (criteria == "any")
		{
			stat.building = eBuildingType.NONE;
		}
		else
		{
			try
			{
				stat.building = (eBuildingType) System.Enum.Parse(typeof(eBuildingType), criteria, true);
			}
			catch(System.ArgumentException e)
			{
				Debug.LogError("Mission type not found: " + e);
				return;
			}
		}

		stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;
            int level = (int)statMilestone["id"].n;

            var data = new BaseMissionData
            {
                amount = (int)statMilestone["amount"].n,
                rewardSkulls = (int)statMilestone["skulls"].n,
                rewardXp = (int)statMilestone["exp"].n,
                priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
    }

	/// <summary>
	/// Place decoration milestones use the common layout. This mission type carries no building or
	/// unit filter.
	/// </summary>
	private void ReadJSONPlaceDecorationMission(JSONObject json, PlaceDecorationMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
		
	    stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;
            int level = (int)statMilestone["id"].n;

            var data = new BaseMissionData
            {
                amount = (int)statMilestone["amount"].n,
                rewardSkulls = (int)statMilestone["skulls"].n,
                rewardXp = (int)statMilestone["exp"].n,
                priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
	}

	/// <summary>
	/// The target count for unlock areas comes from the milestone's "level" field, not from
	/// "amount".
	/// </summary>
	private void ReadJSONUnlockAreasMission(JSONObject json, UnlockAreasMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
	    stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;
            int level = (int)statMilestone["id"].n;

            var data = new BaseMissionData
            {
                amount = (int)statMilestone["level"].n,
                rewardSkulls = (int)statMilestone["skulls"].n,
                rewardXp = (int)statMilestone["exp"].n,
                priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
	}

	/// <summary>
	/// Upgrade units milestones use the common layout with "amount" as the target.
	/// </summary>
	private void ReadJSONUpgradeUnitsMission(JSONObject json, UpgradeUnitsMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
	    stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;
            int level = (int)statMilestone["id"].n;

            var data = new BaseMissionData
            {
                amount = (int)statMilestone["amount"].n,
                rewardSkulls = (int)statMilestone["skulls"].n,
                rewardXp = (int)statMilestone["exp"].n,
                priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
	}

	/// <summary>
	/// Every be social milestone has a fixed amount of 1. Any "amount" field in the data is
	/// ignored.
	/// </summary>
	private void ReadJSONBeSocialMission(JSONObject json, BeSocialMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
	    stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;
            int level = (int)statMilestone["id"].n;

	        var data = new BaseMissionData
	        {
		        amount = 1,
		        rewardSkulls = (int)statMilestone["skulls"].n,
		        rewardXp = (int)statMilestone["exp"].n,
		        priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
    }

	/// <summary>
	/// Handles ANGRY_BIRDS missions with the common milestone layout.
	/// </summary>
	private void ReadJSONPopTheBirdsMission(JSONObject json, PopTheBirdsMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
	    stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;
            int level = (int)statMilestone["id"].n;
	        
	        var data = new BaseMissionData
	        {
		        amount = (int)statMilestone["amount"].n,
		        rewardSkulls = (int)statMilestone["skulls"].n,
		        rewardXp = (int)statMilestone["exp"].n,
		        priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
    }

	/// <summary>
	/// Every tutorial milestone has a fixed amount of 1, as with be social missions.
	/// </summary>
	private void ReadJSONTutorialMission(JSONObject json, TutorialMission stat)
	{
		if (json["milestones"] == null)
		{
			return;
		}
	    stat.NumLevels = json["milestones"].list.Count;

        foreach (var statMilestone in json["milestones"].list)
        {
            if (statMilestone["id"] == null)
                continue;
            int level = (int)statMilestone["id"].n;

	        var data = new BaseMissionData
	        {
		        amount = 1,
		        rewardSkulls = (int)statMilestone["skulls"].n,
		        rewardXp = (int)statMilestone["exp"].n,
		        priority = statMilestone.HasField("priority") ? (int)statMilestone["priority"].n : 0,
                rewardGold = statMilestone["gold"] != null ? (int)statMilestone["gold"].n : 0,
            };

            QuabefenAppParameters.OverrideMissionDatas(data, level, stat.Name);
            stat.missionData.Add(level, data);
        }

        missions.Add(stat);
    }

    /// <summary>
    /// Unlike CreateMissions, this does not wait for game config. Records without an "id" are
    /// skipped, and other missing fields fall back to 0, 0f or an empty name.
    /// </summary>
    private void CreateRaidCampMissions(string a_responseText, string a_configId)
    {
        raidCampConfigId = a_configId;
        _raidCampMissions = new List<RaidCampMission>();

        JSONObject json = new JSONObject(a_responseText);

        if (json["Records"] == null)
        {
            return;
        }
        
        foreach (var campJson in json["Records"].list)
        {
            if (campJson["id"] == null)
            {
                continue;
            }

            var campMission = new RaidCampMission();

            campMission.Id = campJson["id"].str;
            campMission.Name = campJson["name"] != null ? campJson["name"].str : string.Empty;
            campMission.Duration = campJson["duration"] != null ? (int)campJson["duration"].n : 0;
            campMission.Gold = campJson["gold"] != null ? (int)campJson["gold"].n : 0;
            campMission.Skullchance = campJson["skullChance"] != null ? (float)campJson["skullChance"].n : 0f;
            campMission.Skullmin = campJson["skullMin"] != null ? (int)campJson["skullMin"].n : 0;
            campMission.Skullmax = campJson["skullMax"] != null ? (int)campJson["skullMax"].n : 0;
            campMission.LevelRequirement = campJson["levelRequired"] != null ? (int)campJson["levelRequired"].n : 0;
            campMission.Price = campJson["cost"] != null? (int)campJson["cost"].n : 0;
            
            _raidCampMissions.Add(campMission);
        }
    }

    /// <summary>
    /// Asks each loaded mission to re-evaluate itself. SetStat and IncStat call this after every
    /// stat change.
    /// </summary>
    public void CheckMissions()
	{
	    if (missions == null)
	    {
	        return;
	    }

        foreach (var mission in missions)
	    {
		    mission.CheckMission();
	    }
    }

	/// <summary>
	/// Builds a snapshot of every mission's id, level and three flags, plus every stat as a type
	/// and value pair, under "Missions" and "Stats". LoadMissionDataFromJSON reads this same layout
	/// back.
	/// </summary>
	public void SaveData()
	{
		if(!s_DoneLoading)
			return;

		JSONObject missionList = new JSONObject(JSONObject.Type.OBJECT);

		JSONObject jsonMissions = new JSONObject(JSONObject.Type.ARRAY);
		missionList.AddField("Missions", jsonMissions);		

		if(missions != null)
		{
			foreach(BaseMission mission in missions)
			{
				JSONObject m = new JSONObject(JSONObject.Type.OBJECT);
				m.AddField("id", mission.Id);
				m.AddField("level", mission.CurrentLevel);
				m.AddField("completed", mission.Completed);
				m.AddField("fullyCompleted", mission.FullyCompleted);
				m.AddField("collected", mission.MissionCollected);

				jsonMissions.Add(m);
			}
		}

		JSONObject jsonStats = new JSONObject(JSONObject.Type.ARRAY);
		missionList.AddField("Stats", jsonStats);
		
		foreach(var stat in stats)
		{
            JSONObject s = new JSONObject(JSONObject.Type.OBJECT);
            // Stats are saved by their names, not their numbers, so loading can map them back with
            // TryParseEnum.
            s.AddField("type", stat.Key.ToString().ToUpper());
            s.AddField("value", stat.Value);
            jsonStats.Add(s);
		}

		// A delayed send is started only when none is pending. Otherwise the running coroutine
		// sends whatever request is newest when it wakes, so several saves within the delay
		// produce one request.
		if(m_MissionResetCoroutine == null)
			StartCoroutine(MissionStatsResetRoutine());


		// Assigning after StartCoroutine still works: the coroutine runs only up to its first
		// yield before this line, and it reads this field after the wait. The request carries the
		// player id and the snapshot as compact JSON.
		m_MissionResetCoroutine = new DeDelayRoutineCoroutine(GameManager.Instance.GetPlayerId(),
			new Hashtable()
			{
				{"id", GameManager.Instance.GetPlayerId()},
				{"data", missionList.Print(false)}
			});

	}

    //need to reset coroutine to one time use as we were blocking new missions updating
	private IEnumerator MissionStatsResetRoutine()
	{
		// The default wait is 3 seconds, replaced by the game config's "artificialDelayInSecs"
		// when that field exists.
		float delayTime = 3.0f;
		if(LocalGame.GameConfig != null && LocalGame.GameConfig.HasField("artificialDelayInSecs"))
			delayTime = LocalGame.GameConfig.GetField("artificialDelayInSecs").n;
		
		yield return new WaitForSeconds(delayTime);	
		// The request may already be gone if OnApplicationPause sent it during the wait. Clearing
		// the field afterwards lets the next SaveData start a fresh delay.
		if(m_MissionResetCoroutine != null)
			NetworkManager.Instance.Send_Request(m_MissionResetCoroutine);

		m_MissionResetCoroutine = null;
	}

	/// <summary>
	/// Only the move into pause matters here. Resuming does nothing.
	/// </summary>
	private void OnApplicationPause(bool isPaused)
	{
		if(!isPaused)
			return;

		//send any pending save when the app is paused
		if(m_MissionResetCoroutine != null)
		{
			NetworkManager.Instance.Send_Request(m_MissionResetCoroutine);
			m_MissionResetCoroutine = null;
		}
	}

	/// <summary>
	/// Fetches the player's stored record from "data/" plus the player id. The response goes to
	/// OnMissionDataLoaded.
	/// </summary>
	private void LoadMissionData()
	{
		NetworkManager.Instance.Send_Request(new DeHttpGetCall("data/"+GameManager.Instance.GetPlayerId(), OnMissionDataLoaded));		
	}

	private void OnMissionDataLoaded(string responseText)
	{
		LoadMissionDataFromJSON(new JSONObject(responseText));
	}

	/// <summary>
	/// Applies saved progress to missions built earlier. A null record still marks loading as done,
	/// so saves begin with the config defaults.
	/// </summary>
	private void LoadMissionDataFromJSON(JSONObject json)
	{
		if(json == null)
		{
			Debug.LogWarning("No user mission data!");
			s_DoneLoading = true;
			return;
		}

		JSONObject missionList = json.GetField("Missions");
		if(missionList != null && missionList.list != null)
		{
			for(int i = 0; i < missionList.list.Count; i++)
			{
				JSONObject mission = missionList.list[i];
				if(mission == null)
					continue;

				// Also skips entries that JSONObject's bool conversion reports as false.
				if(!mission)
					continue;

				string userId = string.Empty;
				int currentLevel = 0;
				bool completed = false;
				bool collected = false;
				bool fullyCompleted = false;



				// Fields missing from an entry keep the defaults above, so an entry without
				// "level" sets level 0 and all flags false.
				mission.GetField(ref userId, "id");
				mission.GetField(ref currentLevel, "level");
				mission.GetField(ref completed, "completed");
				mission.GetField(ref collected, "collected");
				mission.GetField(ref fullyCompleted, "fullyCompleted");

				

				// missions is non-null here, since this runs only after CreateMissions built it.
				// Every mission with a matching Id receives the saved values.
				for (int j = 0; j < missions.Count; j++)
				{
					BaseMission _mission = missions[j];
				
					if(_mission.Id == userId)
					{
						// Clamp keeps the added count at zero or more. Level 3 adds 2, and levels
						// 1 and 0 add nothing.
						missionsCompletedCount += Mathf.Clamp(currentLevel-1, 0, currentLevel-1);
						_mission.CurrentLevel = currentLevel;
						_mission.Completed = completed;
						_mission.FullyCompleted = fullyCompleted;
						_mission.MissionCollected = collected;
					}
				}
			}
		}

		// load your STATS
		var jsonStats = json.GetField("Stats");
		if (jsonStats != null && jsonStats.list != null)
		{
            for (int i = 0; i < jsonStats.list.Count; i++)
            {
                var jstat = jsonStats.list[i];
                
                if (!jstat)
                    continue;

                // If "type" is absent, stat stays NONE, and the check below skips the entry.
                var stat = StatsTypes.NONE;
                string statType = string.Empty;

                if (jstat.GetField(ref statType, "type"))
                {
                    if (ToolKit.TryParseEnum(ref stat, statType) == false)
                    {
                        Debug.LogWarning("Unsupported stat type " + statType);
                        continue;
                    }
                }
                
                if (stat == StatsTypes.NONE)
                    continue;
                
                int statAmount = 0;
                // An entry without "value" leaves the stat as it was.
                if (jstat.GetField(ref statAmount, "value"))
                {
                    // A stat already present, or repeated in the saved data, takes the saved value.
                    stats[stat] = statAmount;
                }
            }
		}

		s_DoneLoading = true;
	}

    /// <summary>
    /// Overwrites the counter, or adds it if absent, then re-checks the missions and saves. Unlike
    /// IncStat, this method does not reject NONE.
    /// </summary>
    public void SetStat(StatsTypes stat, int value)
    {
        if (stats == null)
            return;

        if (!stats.ContainsKey(stat))
        {
            stats.Add(stat, value);
        }
        else
            stats[stat] = value;

        CheckMissions();
        SaveData();
    }

    /// <summary>
    /// A missing counter starts at the increment. For example, IncStat(GOLD_COLLECTED, 50) on an
    /// empty dictionary stores 50, and a further 25 makes it 75.
    /// </summary>
    public void IncStat(StatsTypes stat, int incAmount)
    {
        if (stats == null)
            return;

        if (stat == StatsTypes.NONE)
            return;
        
        if (!stats.ContainsKey(stat))
        {
            stats.Add(stat, incAmount);
        }
        else
            stats[stat] += incAmount;

        CheckMissions();
        SaveData();
    }

    /// <summary>
    /// Returns 0 both for a stat that was never set and when the dictionary is null.
    /// </summary>
    public int GetStat(StatsTypes stat)
    {
        if (stats == null)
            return 0;
        
        if (!stats.ContainsKey(stat))
            return 0;

        return stats[stat];
    }

    /// <summary>
    /// Saves and refreshes the completion indicators.
    /// </summary>
    public void MissionCompleted(string mission)
    {
        SaveData();
        UpdateMissionIndicators();
    }

    /// <summary>
    /// Collects the reward of each mission that matches the id and is marked Completed. For each
    /// one it raises the count, logs an event, plays a sound, applies the reward, saves and
    /// notifies listeners. Returns the last such mission, or null when none qualifies.
    /// </summary>
    public BaseMission ReapTheRewards(string id)
    {
        BaseMission missionFound = null;

	    foreach (BaseMission mission in missions)
        {
            if (mission.Id == id)
            {
                if (mission.Completed)
                {
                    missionFound = mission;
                    missionsCompletedCount++;

                    EventManager.Instance.AddAPIEvent(
                        PirateEventCreator.MissionComplete(mission)
                    );
	                                        
	                var missionJson = mission.ToJson();
	                missionJson.AddField("source", "MissionsManager");
                    AudioManager.sharedInstance.PlaySound("mission_reward_collected", true);
                    mission.ReapTheReward();

	                // Once the reward is taken, a mission that is not fully completed runs its own
	                // check again.
	                if (!mission.FullyCompleted)
	                {
						mission.CheckMission();
	                }
	                
                    SaveData();

                    if (onMissionRewardsCollected != null)
                    {
                        onMissionRewardsCollected(mission);
                    }
				}
            }
        }

        // Runs even when nothing was collected, so the indicators always reflect the current
        // flags.
        UpdateMissionIndicators();

        return missionFound;
    }

    /// <summary>
    /// Answers from the first mission with this id, and returns false when no mission has it.
    /// </summary>
    public bool IsMissionFullyCompleted(string id)
    {
        foreach (BaseMission mission in missions)
        {
            if (mission.Id == id)
            {
                return mission.FullyCompleted;
            }
        }

        return false;
    }

    /// <summary>
    /// A mission counts only while it is Completed but not FullyCompleted. A mission with both
    /// flags set is skipped.
    /// </summary>
    public bool HasCompletedMissions()
    {
        if (missions == null)
            return false;

        for (int i = 0; i < missions.Count; i++)
        {
            BaseMission mission = missions[i];

            if (mission == null)
                continue;

            if (mission.FullyCompleted)
                continue;

            if (mission.Completed)
                return true; 
        }

        return false;
    }

    /// <summary>
    /// Counts missions by the same rule as HasCompletedMissions. For example, flags (Completed, not
    /// full), (Completed, full) and (not Completed) give 1.
    /// </summary>
    public int GetCompletedMissionCount()
    {
        int count = 0;
        if (missions == null)
            return count;

        for (int i = 0; i < missions.Count; i++)
        {
            BaseMission mission = missions[i];

            if (mission == null)
                continue;

            if (mission.FullyCompleted)
                continue;

            if (mission.Completed)
                count++;
        }
        return count;
    }

    /// <summary>
    /// The mansion badge shows only for regular missions, while the HUD shows regular and daily
    /// counts together. Both are skipped before loading finishes or when no mansion exists.
    /// FindObjectOfType searches the loaded scene objects on each call.
    /// </summary>
    private void UpdateMissionIndicators()
    {
        if (!s_DoneLoading) return;
        BuildingMansion mansion = (BuildingMansion) Building.GetBuilding(eBuildingType.MANSION);

        if (mansion == null) return;
        var normalMissionCount = GetCompletedMissionCount();
        var dailyMissionCount = DailyMissionManager.Instance.GetCompletedDailyMissionCount();
        mansion.setMissionIndicatorVisible(normalMissionCount > 0);

        HUDPanel hud = FindObjectOfType<HUDPanel>();
        if (hud)
        {
            hud.ShowMissionIndicator(normalMissionCount + dailyMissionCount);
        }
    }



    private void ProcessMissionCompleted(string shortCode)
    {
    }

	/// <summary>
	/// Clears the stat counters only. Missions and missionsCompletedCount are unchanged, and
	/// nothing is saved here.
	/// </summary>
	internal void Reset()
	{
		stats = new Dictionary<StatsTypes, int>(StatsTypesComparer.Instance);
	}

	/// <summary>
	/// Counts trained units: all of them, and per unit type where a stat exists for it.
	/// </summary>
	internal void UnitBuilt (UnitTypes unit, int num = 1)
	{
		// Each IncStat call re-checks missions and calls SaveData, so a unit with its own stat
		// does both twice. The delayed save still sends only one request.
		IncStat(StatsTypes.UNITS_TRAINED, num);
		AddCollectedZeppelin(unit, num);
	}

	/// <summary>
	/// Maps a unit type to its per-type trained stat, with CRAZY_CANNONEER counted under
	/// SEADOGS_TRAINED. Other unit types add nothing here.
	/// </summary>
	internal void AddCollectedZeppelin (UnitTypes unit, int num)
	{
		switch (unit)
		{
			case UnitTypes.SCALLYWAG:     	IncStat(StatsTypes.SCALLYWAGS_TRAINED, num);	break;
			case UnitTypes.SCOUNDRELL:   	IncStat(StatsTypes.SCOUNDRELS_TRAINED, num);	break;
			case UnitTypes.CLUBBER:     	IncStat(StatsTypes.CLUBBERS_TRAINED, num);		break;
			case UnitTypes.CRAZY_CANNONEER: IncStat(StatsTypes.SEADOGS_TRAINED, num);		break;
			case UnitTypes.CANNON_UNIT:     IncStat(StatsTypes.CANNONS_TRAINED, num);		break;
			case UnitTypes.ZEPPELIN:     	IncStat(StatsTypes.ZEPPELINS_TRAINED, num);		break;
		}		
	}				
}
