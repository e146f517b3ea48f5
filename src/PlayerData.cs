using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Profile for one player. Fields with defaults hold values for a fresh account. Analytics and
/// rating state are also packed into pipe-separated strings through AnalyticsData and RateMyApp, so
/// their field order is part of the cached format.
/// </summary>
public class PlayerData
{
	// Just bump this number when adding to this class to force recache from the server since it has to be fully filled
	// in when it's gotten from the server.
	// We wouldn't want to have a version in the cache be accessed after an update with a new feature and them not
	// having the values we expect them to have in raw values that are setup with defaults (not in properties that return defaults).
	public static int PLAYER_DATA_VERSION = 16;

	/// <summary>
	/// Each value is a field's position in the string that RateMyApp builds. The setter reads up to
	/// LevelCriterion, so a new entry must go after it and the loop bound must move with it.
	/// </summary>
	public enum RatingNames
	{
		ShouldRate = 0,
		Victory = 1,
		LevelUp = 2,
		ShowPopup = 3,
		PopUpCounter = 4,
		SessionCounter = 5,
        LevelCriterion = 6
	}

	/// <summary>
	/// Auto-property outside the analytics region, yet it is packed last in AnalyticsData at index
	/// ConsumablesDonated.
	/// </summary>
	public int ConsumablesDonated { get; set; }

	private string _id = string.Empty;
    internal string Id
    {
      get
      {
        return _id;
      }
      set
      {
        _id = value;
      }
    }
	private string _idLogout = string.Empty;
    internal string IdLogout
    {
      get
      {
        return _idLogout;
      }
      set
      {
        _idLogout = value;
      }
    }
	private string _playerName = string.Empty;
    internal string PlayerName
    {
      get
      {
        return _playerName;
      }
      set
      {
        _playerName = value;
      }
    }
	private TribeBasicInfo _tribe = null;
    internal TribeBasicInfo Tribe
    {
      get
      {
        return _tribe;
      }
      set
      {
        _tribe = value;
      }
    }
	private string _facebookId = string.Empty;
    internal string FacebookId
    {
      get
      {
        return _facebookId;
      }
      set
      {
        _facebookId = value;
      }
    }
	private string _email = string.Empty;
    internal string Email
    {
      get
      {
        return _email;
      }
      set
      {
        // The stored value is whatever ConvertEmailToBase64 returns, so the getter does not give
        // back the string that was assigned.
        _email = NetworkManager.Base64Encode(value);
      }
    }
	private string _emailEncrypted = string.Empty;
    internal string EmailEncrypted
    {
      get
      {
        return _emailEncrypted;
      }
      set
      {
        _emailEncrypted = value;
      }
    }
	/// <summary>
	/// ObscuredInt keeps the value masked in memory against memory editors. The property converts
	/// to and from a plain int on every access.
	/// </summary>
	private ObscuredInt _currentTutorialStep = 1000;
    internal int CurrentTutorialStep
    {
      get
      {
        return _currentTutorialStep;
      }
      set
      {
         _currentTutorialStep = value;
      }
    }
	//is only set to the earned gold when moving from the battle screen
	private int _earnedGoldPerMatch = 0;
    internal int EarnedGoldPerMatch
    {
      get
      {
        return _earnedGoldPerMatch;
      }
      set
      {
        _earnedGoldPerMatch = value;
      }
    }
	//is only set to the earned rum when moving from the battle screen
	private int _earnedRumPerMatch = 0;
    internal int EarnedRumPerMatch
    {
      get
      {
        return _earnedRumPerMatch;
      }
      set
      {
        _earnedRumPerMatch = value;
      }
    }

	//balance stats
	private int _turnsInLevel = 0;
    internal int TurnsInLevel
    {
      get
      {
        return _turnsInLevel;
      }
      set
      {
        _turnsInLevel = value;
      }
    }
    private int _maxPVELevelEver = 0;
    internal int MaxPVELevelEver
    {
      get
      {
        return _maxPVELevelEver;
      }
      set
      {
        _maxPVELevelEver = value;
      }
    }
	private int _maxPVELevel = 0;
    internal int MaxPVELevel
    {
      get
      {
        return _maxPVELevel;
      }
      set
      {
        _maxPVELevel = value;
      }
    }
	/// <summary>
	/// Obscured like the other currency and progress values; callers only ever see an int.
	/// </summary>
	private ObscuredInt _score = (ObscuredInt)0;
    internal int Score
    {
      get
      {
        return _score;
      }
      set
      {
        _score = value;
      }
    }
	private ObscuredInt _notoriety = (ObscuredInt)0;
    internal int Notoriety
    {
      get
      {
        return _notoriety;
      }
      set
      {
        _notoriety = value;
      }
    }
    private int _currentTribeEventPoints = 0;
    internal int CurrentTribeEventPoints
    {
      get
      {
        return _currentTribeEventPoints;
      }
      set
      {
        _currentTribeEventPoints = value;
      }
    }
    private int _multiplayerRank = 0;
    internal int MultiplayerRank
    {
      get
      {
        return _multiplayerRank;
      }
      set
      {
        _multiplayerRank = value;
      }
    }
    private int _multiplayerLP = 0;
    internal int MultiplayerLP
    {
      get
      {
        return _multiplayerLP;
      }
      set
      {
        _multiplayerLP = value;
      }
    }
    private int _forgeCapLevel = 1;
    internal int ForgeCapLevel
    {
      get
      {
        return _forgeCapLevel;
      }
      set
      {
        _forgeCapLevel = value;
      }
    }
    private int _captainLevelUnlocked = 1;
    internal int CaptainLevelUnlocked
    {
      get
      {
        return _captainLevelUnlocked;
      }
      set
      {
        _captainLevelUnlocked = value;
      }
    }
    private UnitTypes _captain;
    internal UnitTypes Captain
    {
      get
      {
        return _captain;
      }
      set
      {
        _captain = value;
      }
    }
    private int _victories = 0;
    internal int Victories
    {
      get
      {
        return _victories;
      }
      set
      {
        _victories = value;
      }
    }
    private int _defeats = 0;
    internal int Defeats
    {
      get
      {
        return _defeats;
      }
      set
      {
        _defeats = value;
      }
    }
    private int _crewBonusScale = 0;
    internal int CrewBonusScale
    {
      get
      {
        return _crewBonusScale;
      }
      set
      {
        _crewBonusScale = value;
      }
    }
    private int _supportTimesUsed = 0;
    internal int SupportTimesUsed
    {
      get
      {
        return _supportTimesUsed;
      }
      set
      {
        _supportTimesUsed = value;
      }
    }
    
    /// <summary>
    /// Starts at the current time when the object is built, not at a minimum date, so a fresh
    /// profile counts as just played.
    /// </summary>
    private DateTime _timeLastPlayedStrategicCampaign = NetworkManager.GetServerTime();
    internal DateTime TimeLastPlayedStrategicCampaign
    {
      get
      {
        return _timeLastPlayedStrategicCampaign;
      }
      set
      {
        _timeLastPlayedStrategicCampaign = value;
      }
    }
    private int _minutesPlayedToday = 0;
    internal int MinutesPlayedToday
    {
      get
      {
        return _minutesPlayedToday;
      }
      set
      {
        _minutesPlayedToday = value;
      }
    }
    private int _loginStreak = 0;
    internal int LoginStreak
    {
      get
      {
        return _loginStreak;
      }
      set
      {
        _loginStreak = value;
      }
    }

	#region Currency Information
    #region RUM
	/// <summary>
	/// A new profile starts with 1000 rum and 100 gold until server or cache values overwrite
	/// these.
	/// </summary>
	private ObscuredInt _rum = (ObscuredInt)1000;
    internal int Rum
    {
      get
      {
        return _rum;
      }
      set
      {
        _rum = value;
      }
    }
	/// <summary>
	/// DateTime.MinValue marks a sharing timer that has never been set. The same holds for every
	/// currency date below.
	/// </summary>
	private DateTime _rumDate = DateTime.MinValue;
    internal DateTime RumDate
    {
      get
      {
        return _rumDate;
      }
      set
      {
        _rumDate = value;
      }
    }
	private float _rumShare = 1.0f;		//used for sharing with friends
    internal float RumShare
    {
      get
      {
        return _rumShare;
      }
      set
      {
        _rumShare = value;
      }
    }
    #endregion

    #region GOLD
	private ObscuredInt _gold = (ObscuredInt)100;
    internal int Gold
    {
      get
      {
        return _gold;
      }
      set
      {
        _gold = value;
      }
    }
	private DateTime _goldDate = DateTime.MinValue;
    internal DateTime GoldDate
    {
      get
      {
        return _goldDate;
      }
      set
      {
        _goldDate = value;
      }
    }
	private float _goldShare = 1.0f;	//used for sharing with friends
    internal float GoldShare
    {
      get
      {
        return _goldShare;
      }
      set
      {
        _goldShare = value;
      }
    }
    #endregion

    #region PVP_RUM
	private DateTime _pvpRumDate = DateTime.MinValue;
    internal DateTime PvpRumDate
    {
      get
      {
        return _pvpRumDate;
      }
      set
      {
        _pvpRumDate = value;
      }
    }
	private float _pvpRumShare = 1.0f;		//used for sharing with friends
    internal float PvpRumShare
    {
      get
      {
        return _pvpRumShare;
      }
      set
      {
        _pvpRumShare = value;
      }
    }
    #endregion

    #region PVP_GOLD
	private DateTime _pvpGoldDate = DateTime.MinValue;
    internal DateTime PvpGoldDate
    {
      get
      {
        return _pvpGoldDate;
      }
      set
      {
        _pvpGoldDate = value;
      }
    }
	private float _pvpGoldShare = 1.0f;	//used for sharing with friends
    internal float PvpGoldShare
    {
      get
      {
        return _pvpGoldShare;
      }
      set
      {
        _pvpGoldShare = value;
      }
    }
    #endregion

    #region EVENT_RUM
    private DateTime _eventRumDate = DateTime.MinValue;
    internal DateTime EventRumDate
    {
      get
      {
        return _eventRumDate;
      }
      set
      {
        _eventRumDate = value;
      }
    }
    private float _eventRumShare = 1.0f;        //used for sharing with friends
    internal float EventRumShare
    {
      get
      {
        return _eventRumShare;
      }
      set
      {
        _eventRumShare = value;
      }
    }
    #endregion

    #region EVENT_GOLD
    private DateTime _eventGoldDate = DateTime.MinValue;
    internal DateTime EventGoldDate
    {
      get
      {
        return _eventGoldDate;
      }
      set
      {
        _eventGoldDate = value;
      }
    }
    private float _eventGoldShare = 1.0f;   //used for sharing with friends
    internal float EventGoldShare
    {
      get
      {
        return _eventGoldShare;
      }
      set
      {
        _eventGoldShare = value;
      }
    }
    #endregion

    #region HONOR
	/// <summary>
	/// The backing field name differs from the property; both refer to the Honor currency.
	/// </summary>
	private ObscuredInt _skull = (ObscuredInt)0;
    internal int Honor
    {
      get
      {
        return _skull;
      }
      set
      {
        _skull = value;
      }
    }
    private DateTime _honorDate = DateTime.MinValue;
    internal DateTime HonorDate
    {
      get
      {
        return _honorDate;
      }
      set
      {
        _honorDate = value;
      }
    }
    private float _honorShare = 1.0f;   //used for sharing with friends
    internal float HonorShare
    {
      get
      {
        return _honorShare;
      }
      set
      {
        _honorShare = value;
      }
    }
    private int _honorForWeekly = 0;
    internal int HonorForWeekly
    {
      get
      {
        return _honorForWeekly;
      }
      set
      {
        _honorForWeekly = value;
      }
    }
    private int _honorForMonthly = 0;
    internal int HonorForMonthly
    {
      get
      {
        return _honorForMonthly;
      }
      set
      {
        _honorForMonthly = value;
      }
    }
    #endregion
	#endregion

	//plundering cooldowns
	private DateTime _plunderBattleCooldown = NetworkManager.GetServerTime();
    internal DateTime PlunderBattleCooldown
    {
      get
      {
        return _plunderBattleCooldown;
      }
      set
      {
        _plunderBattleCooldown = value;
      }
    }

	//not a permanent save, will need to be reinit on each new login
	private int _loginIndex = 0;
    internal int LoginIndex
    {
      get
      {
        return _loginIndex;
      }
      set
      {
        _loginIndex = value;
      }
    }

	private eEventType _currentEventType;
    internal eEventType CurrentEventType
    {
      get
      {
        return _currentEventType;
      }
      set
      {
        _currentEventType = value;
      }
    }

	//purchase history
	private int _bombsBought = 0;
    internal int BombsBought
    {
      get
      {
        return _bombsBought;
      }
      set
      {
        _bombsBought = value;
      }
    }
	private int _rumBought = 0;
    internal int RumBought
    {
      get
      {
        return _rumBought;
      }
      set
      {
        _rumBought = value;
      }
    }
	private int _skullsBought = 0;
    internal int SkullsBought
    {
      get
      {
        return _skullsBought;
      }
      set
      {
        _skullsBought = value;
      }
    }
	private int _ramsBought = 0;
    internal int RamsBought
    {
      get
      {
        return _ramsBought;
      }
      set
      {
        _ramsBought = value;
      }
    }
	private int _energyRefillsBought = 0;
    internal int EnergyRefillsBought
    {
      get
      {
        return _energyRefillsBought;
      }
      set
      {
        _energyRefillsBought = value;
      }
    }
	private int _buyBacksBought = 0;
    internal int BuyBacksBought
    {
      get
      {
        return _buyBacksBought;
      }
      set
      {
        _buyBacksBought = value;
      }
    }
	private int _goldBought = 0;
    internal int GoldBought
    {
      get
      {
        return _goldBought;
      }
      set
      {
        _goldBought = value;
      }
    }
	private int _shieldsBought = 0;
    internal int ShieldsBought
    {
      get
      {
        return _shieldsBought;
      }
      set
      {
        _shieldsBought = value;
      }
    }
	private int _skullRepairsBought = 0;
    internal int SkullRepairsBought
    {
      get
      {
        return _skullRepairsBought;
      }
      set
      {
        _skullRepairsBought = value;
      }
    }

	/// <summary>
	/// Each value is a field's position in the string that AnalyticsData builds and reads. The
	/// getter appends fields in this same order by hand, so any new entry goes just before MAX,
	/// gets a matching Append at the end of the getter and a matching case in the setter.
	/// Reordering breaks every cached string.
	/// </summary>
	public enum AnalyticNames
	{
        GoldEarnedPvP = 0,
        RumEarnedPvP = 1,
        SkullsEarnedPvP = 2,
      
        GoldEarnedPvE = 3,
        RumEarnedPvE = 4,
        SkullsEarnedPvE = 5,
      
        GoldSpent = 6,
        RumSpent = 7,
        SkullsSpent = 8,
      
        FTEFlags = 9,
      
        /// <summary>
        /// Position 10 is filled from and into _currentQuestStep in AnalyticsData, not
        /// _currentTutorialStep.
        /// </summary>
        CurrentTutorialStep = 10, 
      
        TreasuresBuried = 11, 
        TreasuresTapped = 12, 
        FriendsVisited = 13,
      
        PVPBattles = 14,
        PVPDefends = 15,
        CompletedDailies = 16, 
        LevelPlayTime = 17,
        LastCampaingCompleted = 18,
        DailyMissionPlayTime = 19,
        DailyMissionSessionCount = 20,
        
        IapMade = 21,
        
        BrawlBattleCount = 22,
        
        MultiplayerWins = 23,
        MultiplayerDefeats = 24,

        ConsumablesBrewed = 25,
		ConsumablesUpgraded = 26,
		
		GoldPurchased = 27,
        RumPurchased = 28,
        ShieldPurchased = 29,
        SupportPresses = 30,
		EventAnimalTreasure = 31,
        EventAnimalCatch = 32,
        VideosWatched = 33,
        EventCurrencyCollected = 34,
        EventCurrencyBought = 35,
        EventCurrencySpent = 36,
        PacksBought = 37,
        ConsumablesDonated = 38,

        /// <summary>
        /// Count of packed fields. The setter loops from 0 to MAX - 1, so MAX must stay one past
        /// the last real entry.
        /// </summary>
        MAX = 39,
	}

	/// <summary>
	/// Last string given to or built by RateMyApp. The rating fields below are the real state.
	/// </summary>
	private string rateMyApp = string.Empty;
	private bool shouldRate = true;
	private bool rateAfterVictory = false;
	private bool rateAfterLevelUp = false;
	private bool rateShowPopup = false;
	private int rateAppCounter = 0;
	private int sessionCounter = 0;
    /// <summary>
    /// Default used when no cached rating string is restored, or when it lacks the last field.
    /// </summary>
    private int rateLevelCriterion = 4;
	//This variable identifies if a user has never attempted to rate the app before.
	public bool initRating;

	//initial number of pirates
	private int _initPirates = 0;
    internal int InitPirates
    {
      get
      {
        return _initPirates;
      }
      set
      {
        _initPirates = value;
      }
    }

	//analytic data used to understand toons only!
	private string analyticsDataString = string.Empty;
	private string aData = string.Empty;
    internal string AData
    {
      get
      {
        return aData;
      }
      set
      {
        aData = value;
      }
    }

	// Analytics/Metrics Data which we use to fine tune the game. Examples include treasures buried and treasures tapped.

    #region ANALYTICS

    #region ECONOMICS
    // Total gold, rum, and skull earned/spent per player in PvP
    private int _campaignGoldEarned = 0;
    internal int CampaignGoldEarned
    {
      get
      {
        return _campaignGoldEarned;
      }
      set
      {
        _campaignGoldEarned = value;
      }
    }
    private int _campaignRumEarned = 0;
    internal int CampaignRumEarned
    {
      get
      {
        return _campaignRumEarned;
      }
      set
      {
        _campaignRumEarned = value;
      }
    }
    private int _campaignSkullsEarned = 0;
    internal int CampaignSkullsEarned
    {
      get
      {
        return _campaignSkullsEarned;
      }
      set
      {
        _campaignSkullsEarned = value;
      }
    }
    private int _goldEarnedPvE = 0;
    internal int GoldEarnedPvE
    {
      get
      {
        return _goldEarnedPvE;
      }
      set
      {
        _goldEarnedPvE = value;
      }
    }
    private int _rumEarnedPvE = 0;
    internal int RumEarnedPvE
    {
      get
      {
        return _rumEarnedPvE;
      }
      set
      {
        _rumEarnedPvE = value;
      }
    }
    private int _skullsEarnedPvE = 0;
    internal int SkullsEarnedPvE
    {
      get
      {
        return _skullsEarnedPvE;
      }
      set
      {
        _skullsEarnedPvE = value;
      }
    }
    private int _goldSpent = 0;
    internal int GoldSpent
    {
      get
      {
        return _goldSpent;
      }
      set
      {
        _goldSpent = value;
      }
    }
    private int _rumSpent = 0;
    internal int RumSpent
    {
      get
      {
        return _rumSpent;
      }
      set
      {
        _rumSpent = value;
      }
    }
    private int _skullsSpent = 0;
    internal int SkullsSpent
    {
      get
      {
        return _skullsSpent;
      }
      set
      {
        _skullsSpent = value;
      }
    }
    #endregion

    #region UX
    //This is used to track whether the player has gone through new player experience flags.
    private int _fTEFlags = 0;
    internal int FTEFlags
    {
      get
      {
        return _fTEFlags;
      }
      set
      {
        _fTEFlags = value;
      }
    }
    private int _currentQuestStep = 0;
    internal int CurrentQuestStep
    {
      get
      {
        return _currentQuestStep;
      }
      set
      {
        _currentQuestStep = value;
      }
    }

    //This variable tracks whenever a player buries a treasure map.
    private int _treasuresBuried = 0;
    internal int TreasuresBuried
    {
      get
      {
        return _treasuresBuried;
      }
      set
      {
        _treasuresBuried = value;
      }
    }

    //This variable tracks the number of treasure maps a player has found.
    private int _treasuresTapped = 0;
    internal int TreasuresTapped
    {
      get
      {
        return _treasuresTapped;
      }
      set
      {
        _treasuresTapped = value;
      }
    }
    private int _facebookFriendsVisited = 0;
    internal int FacebookFriendsVisited
    {
      get
      {
        return _facebookFriendsVisited;
      }
      set
      {
        _facebookFriendsVisited = value;
      }
    }

    //This variable tracks the total number of plunders in PVP (AI and Human)
    private int _pvpBattles = 0;
    internal int PVPBattles
    {
      get
      {
        return _pvpBattles;
      }
      set
      {
        _pvpBattles = value;
      }
    }

    //This variable tracks the total number of defenses in PVP (AI and Human)
    private int _pvpDefends = 0;
    internal int PVPDefends
    {
      get
      {
        return _pvpDefends;
      }
      set
      {
        _pvpDefends = value;
      }
    }

    //This variable tracks the total number of dailies completed
    private int _totalCompleteDailies = 0;
    internal int TotalCompleteDailies
    {
      get
      {
        return _totalCompleteDailies;
      }
      set
      {
        _totalCompleteDailies = value;
      }
    }

    //This variable tracks the total time players spent playing the levels
    private float _levelPlayTime = 0;
    internal float LevelPlayTime
    {
      get
      {
        return _levelPlayTime;
      }
      set
      {
        _levelPlayTime = value;
      }
    }

    /// <summary>
    /// Not part of AnalyticsData, so it does not survive the packed cache.
    /// </summary>
    private float _totalPlayTime = 0;
    internal float TotalPlayTime
    {
      get
      {
        return _totalPlayTime;
      }
      set
      {
        _totalPlayTime = value;
      }
    }

    //This variable tracks the last campaign completed
    private int _lastCampaignCompleted = 0;
    internal int LastCampaignCompleted
    {
      get
      {
        return _lastCampaignCompleted;
      }
      set
      {
        _lastCampaignCompleted = value;
      }
    }

    //This variable tracks the total time players spent in the dailies (server only)
    private float _dailyMissionPlayTime = 0;
    internal float DailyMissionPlayTime
    {
      get
      {
        return _dailyMissionPlayTime;
      }
      set
      {
        _dailyMissionPlayTime = value;
      }
    }

    //This variable tracks the total session count for the daily mission (server only)
    private int _dailyMissionSessionCount = 0;
    internal int DailyMissionSessionCount
    {
      get
      {
        return _dailyMissionSessionCount;
      }
      set
      {
        _dailyMissionSessionCount = value;
      }
    }

    //This variable tracks the total number of iap made by the player
    private int _iapMade = 0;
    internal int IapMade
    {
      get
      {
        return _iapMade;
      }
      set
      {
        _iapMade = value;
      }
    }

    private int _brawlBattleCount = 0;
    internal int BrawlBattleCount
    {
      get
      {
        return _brawlBattleCount;
      }
      set
      {
        _brawlBattleCount = value;
      }
    }

    private int _multiplayerWins = 0;
    internal int MultiplayerWins
    {
      get
      {
        return _multiplayerWins;
      }
      set
      {
        _multiplayerWins = value;
      }
    }

    private int _multiplayerDefeats = 0;
    internal int MultiplayerDefeats
    {
      get
      {
        return _multiplayerDefeats;
      }
      set
      {
        _multiplayerDefeats = value;
      }
    }

    //This variable tracks the total number of whirlpool brews
    private int _whirlPoolBrews = 0;
    internal int WhirlPoolBrews
    {
      get
      {
        return _whirlPoolBrews;
      }
      set
      {
        _whirlPoolBrews = value;
      }
    }

    //This variable tracks the total number of consumable upgrades made
    private int _consumableUpgrades = 0;
    internal int ConsumablesUpgraded
    {
      get
      {
        return _consumableUpgrades;
      }
      set
      {
        _consumableUpgrades = value;
      }
    }

    //This variable tracks the total number of times the player bought rum from the shop
    private int _rumPurchesed = 0;
    internal int RumPurchased
    {
      get
      {
        return _rumPurchesed;
      }
      set
      {
        _rumPurchesed = value;
      }
    }

    //This variable tracks the total number of times the player bought gold from the shop
    private int _goldPurchesed = 0;
    internal int GoldPurchased
    {
      get
      {
        return _goldPurchesed;
      }
      set
      {
        _goldPurchesed = value;
      }
    }

    //This variable tracks the total number of times the player bought shield from the shop
    private int _shieldPurchesed = 0;
    internal int ShieldPurchased
    {
      get
      {
        return _shieldPurchesed;
      }
      set
      {
        _shieldPurchesed = value;
      }
    }

    //This variable tracks the total number of times the player pressed the support button
    private int _skullyButtonPressCount = 0;
    internal int SupportPresses
    {
      get
      {
        return _skullyButtonPressCount;
      }
      set
      {
        _skullyButtonPressCount = value;
      }
    }

    #endregion

    private int _eventAnimalsFound = 0;
    internal int EventAnimalsFound
    {
      get
      {
        return _eventAnimalsFound;
      }
      set
      {
        _eventAnimalsFound = value;
      }
    }

    private int _eventAnimalsCaught = 0;
    internal int EventAnimalsCaught
    {
      get
      {
        return _eventAnimalsCaught;
      }
      set
      {
        _eventAnimalsCaught = value;
      }
    }

    /// <summary>
    /// The next five properties wrap public fields declared below, so those fields can also be
    /// written directly and bypass them.
    /// </summary>
    internal int VideosWatched
    {
      get
      {
        return videosWatched;
      }
      set
      {
        videosWatched = value;
      }
    }

    internal int EventCurrencyCollected
    {
      get
      {
        return eventCurrencyCollected;
      }
      set
      {
        eventCurrencyCollected = value;
      }
    }

    internal int EventCurrencyBought
    {
      get
      {
        return eventCurrencyBought;
      }
      set
      {
        eventCurrencyBought = value;
      }
    }

    internal int EventCurrencySpent
    {
      get
      {
        return eventCurrencySpent;
      }
      set
      {
        eventCurrencySpent = value;
      }
    }

    internal int PacksBought
    {
      get
      {
        return packsBought;
      }
      set
      {
        packsBought = value;
      }
    }
    /// <summary>
    /// These sit at positions VideosWatched through PacksBought in AnalyticsData.
    /// </summary>
    public int videosWatched = 0;
    public int eventCurrencyCollected = 0;
    public int eventCurrencyBought = 0;
    public int eventCurrencySpent = 0;
    public int packsBought = 0;

    #endregion
    #region ANALYTICS CACHING
    private string _musicGuid;


    private int _minPvPLeveStatus = 0;
    private DateTime _minPvPDate = NetworkManager.GetServerTime();
    private int _eventIndex = -1;
    private int _eventOrder = -1;

    private string _activeCampaign;
    private List<string> _loginEvents = new List<string>();

    internal int MinPvPLevelStatus
    {
      get
      {
        return _minPvPLeveStatus;
      }
      set
      {
        _minPvPLeveStatus = value;
      }
    }
    internal DateTime MinPvPDate
    {
      get
      {
        return _minPvPDate;
      }
      set
      {
        _minPvPDate = value;
      }
    }
    internal int EventIndex
    {
      get
      {
        return _eventIndex;
      }
      set
      {
        _eventIndex = value;
      }
    }
    internal int EventOrder
    {
      get
      {
        return _eventOrder;
      }
      set
      {
        _eventOrder = value;
      }
    }
    internal List<string> LoginEvents
    {
      get
      {
        return _loginEvents;
      }
    }
    
    internal string ActiveCampaign
    {
      get
      {
        return _activeCampaign;
      }
      set
      {
        _activeCampaign = value;
      }
    }
    private string _marketDescription;
    internal string MarketDescription
    {
      get
      {
        return _marketDescription;
      }
      set
      {
        _marketDescription = value;
      }
    }
    private DateTime _lastActiveCampaignDate = DateTime.MinValue;
    internal DateTime LastActiveCampaignDate
    {
      get
      {
        return _lastActiveCampaignDate;
      }
      set
      {
        _lastActiveCampaignDate = value;
      }
    }
    internal string MusicGuid
    {
      get
      {
        return _musicGuid;
      }
      set
      {
        _musicGuid = value;
      }
    }

    /// <summary>
    /// Getter builds 39 values joined by '|', in AnalyticNames order, and caches the result in
    /// analyticsDataString. The two play-time floats are floored to ints. Example: all counters
    /// zero gives "0|0|...|0", which has 38 separators.
    /// </summary>
    internal string AnalyticsData
    {
      get
      {
        StringBuilder builder = new StringBuilder();
        builder.Append(_campaignGoldEarned);
        builder.Append('|');
        builder.Append(_campaignRumEarned);
        builder.Append('|');
        builder.Append(_campaignSkullsEarned);
        builder.Append('|');
        builder.Append(_goldEarnedPvE);
        builder.Append('|');
        builder.Append(_rumEarnedPvE);
        builder.Append('|');
        builder.Append(_skullsEarnedPvE);
        builder.Append('|');
        builder.Append(_goldSpent);
        builder.Append('|');
        builder.Append(_rumSpent);
        builder.Append('|');
        builder.Append(_skullsSpent);
        builder.Append('|');
        builder.Append(_fTEFlags);
        builder.Append('|');
        builder.Append(_currentQuestStep);
        builder.Append('|');
        builder.Append(_treasuresBuried);
        builder.Append('|');
        builder.Append(_treasuresTapped);
        builder.Append('|');
        builder.Append(_facebookFriendsVisited);
        builder.Append('|');
        builder.Append(_pvpBattles);
        builder.Append('|');
        builder.Append(_pvpDefends);
        builder.Append('|');
        builder.Append(_totalCompleteDailies);
        builder.Append('|');
        builder.Append(Mathf.FloorToInt(_levelPlayTime));
        builder.Append('|');
        builder.Append(_lastCampaignCompleted);
        builder.Append('|');
        builder.Append(Mathf.FloorToInt(_dailyMissionPlayTime));
        builder.Append('|');
        builder.Append(_dailyMissionSessionCount);
        builder.Append('|');
        builder.Append(_iapMade);
        builder.Append('|');
        builder.Append(_brawlBattleCount);
        builder.Append('|');
        builder.Append(_multiplayerWins);
        builder.Append('|');
        builder.Append(_multiplayerDefeats);
        builder.Append('|');
        builder.Append(_whirlPoolBrews);
        builder.Append('|');
        builder.Append(_consumableUpgrades);
        builder.Append('|');
        builder.Append(_goldPurchesed);
        builder.Append('|');
        builder.Append(_rumPurchesed);
        builder.Append('|');
        builder.Append(_shieldPurchesed);
        builder.Append('|');
        builder.Append(_skullyButtonPressCount);
        builder.Append('|');
        builder.Append(_eventAnimalsFound);
        builder.Append('|');
        builder.Append(_eventAnimalsCaught);
        builder.Append('|');
        builder.Append(videosWatched);
        builder.Append('|');
        builder.Append(eventCurrencyCollected);
        builder.Append('|');
        builder.Append(eventCurrencyBought);
        builder.Append('|');
        builder.Append(eventCurrencySpent);
        builder.Append('|');
        builder.Append(packsBought);
        builder.Append('|');
        builder.Append(ConsumablesDonated);
        analyticsDataString = builder.ToString();
        return analyticsDataString;
      }
      set
      {
        // Null or empty input only replaces the cached string; every counter keeps its current
        // value.
        analyticsDataString = value;
        if (string.IsNullOrEmpty(analyticsDataString))
          return;
        string[] values = analyticsDataString.Split('|');
        if (values == null || values.Length <= 0)
          return;
        // Reads at most MAX positions. Extra trailing values are ignored. A missing position, or
        // one that fails int.TryParse, leaves that counter unchanged, so an older shorter string
        // still loads its leading fields.
        for (int i = 0; i < (int)AnalyticNames.MAX; i++)
        {
          int parsed;
          if (values.Length > i && int.TryParse(values[i], out parsed))
          {
            // Each case must match the Append order in the getter, or values land in the wrong
            // counters after a reload.
            switch ((AnalyticNames)i)
            {
              case AnalyticNames.GoldEarnedPvP:
                _campaignGoldEarned = parsed;
                break;
              case AnalyticNames.RumEarnedPvP:
                _campaignRumEarned = parsed;
                break;
              case AnalyticNames.SkullsEarnedPvP:
                _campaignSkullsEarned = parsed;
                break;
              case AnalyticNames.GoldEarnedPvE:
                _goldEarnedPvE = parsed;
                break;
              case AnalyticNames.RumEarnedPvE:
                _rumEarnedPvE = parsed;
                break;
              case AnalyticNames.SkullsEarnedPvE:
                _skullsEarnedPvE = parsed;
                break;
              case AnalyticNames.GoldSpent:
                _goldSpent = parsed;
                break;
              case AnalyticNames.RumSpent:
                _rumSpent = parsed;
                break;
              case AnalyticNames.SkullsSpent:
                _skullsSpent = parsed;
                break;
              case AnalyticNames.FTEFlags:
                _fTEFlags = parsed;
                break;
              case AnalyticNames.CurrentTutorialStep:
                _currentQuestStep = parsed;
                break;
              case AnalyticNames.TreasuresBuried:
                _treasuresBuried = parsed;
                break;
              case AnalyticNames.TreasuresTapped:
                _treasuresTapped = parsed;
                break;
              case AnalyticNames.FriendsVisited:
                _facebookFriendsVisited = parsed;
                break;
              case AnalyticNames.PVPBattles:
                _pvpBattles = parsed;
                break;
              case AnalyticNames.PVPDefends:
                _pvpDefends = parsed;
                break;
              case AnalyticNames.CompletedDailies:
                _totalCompleteDailies = parsed;
                break;
              case AnalyticNames.LevelPlayTime:
                // A whole number goes back into the float, matching the floor applied when it was
                // packed.
                _levelPlayTime = parsed;
                break;
              case AnalyticNames.LastCampaingCompleted:
                _lastCampaignCompleted = parsed;
                break;
              case AnalyticNames.DailyMissionPlayTime:
                _dailyMissionPlayTime = parsed;
                break;
              case AnalyticNames.DailyMissionSessionCount:
                _dailyMissionSessionCount = parsed;
                break;
              case AnalyticNames.IapMade:
                _iapMade = parsed;
                break;
              case AnalyticNames.BrawlBattleCount:
                _brawlBattleCount = parsed;
                break;
              case AnalyticNames.MultiplayerWins:
                _multiplayerWins = parsed;
                break;
              case AnalyticNames.MultiplayerDefeats:
                _multiplayerDefeats = parsed;
                break;
              case AnalyticNames.ConsumablesBrewed:
                _whirlPoolBrews = parsed;
                break;
              case AnalyticNames.ConsumablesUpgraded:
                _consumableUpgrades = parsed;
                break;
              case AnalyticNames.GoldPurchased:
                _goldPurchesed = parsed;
                break;
              case AnalyticNames.RumPurchased:
                _rumPurchesed = parsed;
                break;
              case AnalyticNames.ShieldPurchased:
                _shieldPurchesed = parsed;
                break;
              case AnalyticNames.SupportPresses:
                _skullyButtonPressCount = parsed;
                break;
              case AnalyticNames.EventAnimalTreasure:
                _eventAnimalsFound = parsed;
                break;
              case AnalyticNames.EventAnimalCatch:
                _eventAnimalsCaught = parsed;
                break;
              case AnalyticNames.VideosWatched:
                videosWatched = parsed;
                break;
              case AnalyticNames.EventCurrencyCollected:
                eventCurrencyCollected = parsed;
                break;
              case AnalyticNames.EventCurrencyBought:
                eventCurrencyBought = parsed;
                break;
              case AnalyticNames.EventCurrencySpent:
                eventCurrencySpent = parsed;
                break;
              case AnalyticNames.PacksBought:
                packsBought = parsed;
                break;
              case AnalyticNames.ConsumablesDonated:
                ConsumablesDonated = parsed;
                break;
            }
          }
        }
      }
    }
    

    #region RATING PREREQUESITES

    internal bool ShouldRate
    {
      get
      {
        return shouldRate;
      }
      set
      {
        shouldRate = value;
      }
    }

    internal bool RateAfterVictory
    {
      get
      {
        return rateAfterVictory;
      }
      set
      {
        rateAfterVictory = value;
      }
    }

    internal int RateLevelCriterion
    {
      get
      {
        return rateLevelCriterion;
      }
      set
      {
        rateLevelCriterion = value;
      }
    }


    internal bool RateAfterLevelUp
    {
      get
      {
        return rateAfterLevelUp;
      }
      set
      {
        rateAfterLevelUp = value;
      }
    }

    internal bool RateShowPopup
    {
      get
      {
        return rateShowPopup;
      }
      set
      {
        rateShowPopup = value;
      }
    }

    internal int RateAppCounter
    {
      get
      {
        return rateAppCounter;
      }
      set
      {
        rateAppCounter = value;
      }
    }

    internal int SessionCounter
    {
      get
      {
        return sessionCounter;
      }
      set
      {
        sessionCounter = value;
      }
    }

    /// <summary>
    /// Getter packs seven values in RatingNames order, with booleans written as 1 or 0. With the
    /// defaults it gives "1|0|0|0|0|0|4".
    /// </summary>
    internal string RateMyApp
    {
      get
      {
        StringBuilder builder = new StringBuilder();
        builder.Append(shouldRate ? 1 : 0);
        builder.Append('|');
        builder.Append(rateAfterVictory ? 1 : 0);
        builder.Append('|');
        builder.Append(rateAfterLevelUp ? 1 : 0);
        builder.Append('|');
        builder.Append(rateShowPopup ? 1 : 0);
        builder.Append('|');
        builder.Append(rateAppCounter);
        builder.Append('|');
        builder.Append(sessionCounter);
        builder.Append('|');
        builder.Append(rateLevelCriterion);
        rateMyApp = builder.ToString();
        return rateMyApp;
      }
      set
      {
        rateMyApp = value;
        // Seven single-digit fields plus six separators make 13 characters, the shortest complete
        // string. Anything shorter, including null or empty, flags initRating and keeps all
        // current rating values.
        if (string.IsNullOrEmpty(rateMyApp) || rateMyApp.Length < 13)
        {
          initRating = true;
          return;
        }
        string[] values = rateMyApp.Split('|');
        if (values == null || values.Length <= 0)
          return;
        // Loop bound is the last RatingNames entry, inclusive. An unparseable or missing position
        // keeps that field's current value.
        for (int i = 0; i <= (int)RatingNames.LevelCriterion; i++)
        {
          int parsed;
          if (values.Length > i && int.TryParse(values[i], out parsed))
          {
            switch ((RatingNames)i)
            {
              case RatingNames.ShouldRate:
                // Any nonzero number counts as true, not just 1.
                shouldRate = parsed != 0;
                break;
              case RatingNames.Victory:
                rateAfterVictory = parsed != 0;
                break;
              case RatingNames.LevelUp:
                rateAfterLevelUp = parsed != 0;
                break;
              case RatingNames.ShowPopup:
                rateShowPopup = parsed != 0;
                break;
              case RatingNames.PopUpCounter:
                rateAppCounter = parsed;
                break;
              case RatingNames.SessionCounter:
                sessionCounter = parsed;
                break;
              case RatingNames.LevelCriterion:
                rateLevelCriterion = parsed;
                break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Starts true for every new instance. It is not in either packed string, so it is only kept if
    /// something else stores it.
    /// </summary>
    private bool _isFirstLogin = true;
    internal bool IsFirstLogin
    {
      get
      {
        return _isFirstLogin;
      }
      set
      {
        _isFirstLogin = value;
      }
    }

    #region STORE
    private string _coinCollector;
    internal string CoinCollector
    {
      get
      {
        return _coinCollector;
      }
      set
      {
        _coinCollector = value;
      }
    }
    private string _bannerKey;
    internal string BannerKey
    {
      get
      {
        return _bannerKey;
      }
      set
      {
        _bannerKey = value;
      }
    }
    private string _lastSessionId;
    internal string LastSessionId
    {
      get
      {
        return _lastSessionId;
      }
      set
      {
        _lastSessionId = value;
      }
    }
    #endregion

    #region BOUNTY
    private int _bounty = 0;
    internal int Bounty
    {
      get
      {
        return _bounty;
      }
      set
      {
        _bounty = value;
      }
    }
    private int _bountyPremium = 0;
    internal int BountyPremium
    {
      get
      {
        return _bountyPremium;
      }
      set
      {
        _bountyPremium = value;
      }
    }
    #endregion

    private int _energy = 0;
    internal int Energy
    {
      get
      {
        return _energy;
      }
      set
      {
        _energy = value;
      }
    }

    #endregion
    #endregion
}
