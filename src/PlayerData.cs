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

	// Accessors that GameManager reads and writes the profile through; the ones beside an existing
	// property go through it, the rest keep their value here.

	private int _activeTalentLevel;
	private int _adsWatched;
	private int _attacksStarted;
	private string _avatarId = string.Empty;
	private int _balloonsPopped;
	private string _cardGameState = string.Empty;
	private int _cardGamesPlayed;
	private int _cardGamesWon;
	private int _chestsOpened;
	private int _clientVersion;
	private int _coins;
	private int _conqueredColonies;
	private int _consumablesReceived;
	private int _consumablesRequested;
	private int _consumablesUsed;
	private int _dailyRewardStreak;
	private int _damageDealt;
	private int _defensesLost;
	private int _defensesWon;
	private int _eventAttacksWon;
	private int _eventBuildingsUpgraded;
	private int _eventColoniesConquered;
	private int _eventDefensesWon;
	private int _eventGoldLooted;
	private int _eventRaidsWon;
	private int _eventRank = -1;
	private int _eventRewardClaimed;
	private int _eventRumLooted;
	private int _eventScore;
	private int _eventSkullsWon;
	private int _eventTier;
	private int _eventUnitsTrained;
	private int _experience;
	private UnitTypes _favoriteUnit;
	private string _flag = string.Empty;
	private int _friendStrongholdVisits;
	private List<string> _gangInvitations = new List<string>();
	private int _gangMessagesSent;
	private int _gangWarsPlayed;
	private int _gangWarsWon;
	private int _gemPurchases;
	private int _gems;
	private float _goldBuildingBonus;
	private DateTime _goldBuildingEndDate;
	private float _goldCollectDeviation;
	private float _goldOfferBonus;
	private DateTime _goldOfferEndDate;
	private float _goldPotionBonus;
	private DateTime _goldPotionEndDate;
	private int _invitationCodes;
	private string _language = string.Empty;
	private DateTime _lastDailyRewardDate;
	private eEventType _lastEvent;
	private DateTime _lastShieldAttackTime;
	private int _leaderExperience;
	private int _leaderLevel;
	private int _leaderRank;
	private int _leaderSkinId;
	private int _league;
	private int _level = 1;
	private DateTime _messagesLastSeenTime;
	private bool _musicOn = true;
	private bool _notificationsOn = true;
	private bool _offlineProgress;
	private int _passiveTalentLevel;
	private string _profileData = string.Empty;
	private int _raidsLost;
	private int _raidsWon;
	private int _ratingDeclines;
	private int _ratingLastLevel;
	private int _ratingPromptCount;
	private string _referralCode = string.Empty;
	private int _replaysWatched;
	private float _rumBuildingBonus;
	private DateTime _rumBuildingEndDate;
	private float _rumCollectDeviation;
	private float _rumOfferBonus;
	private DateTime _rumOfferEndDate;
	private float _rumPotionBonus;
	private DateTime _rumPotionEndDate;
	private int _seagullsPopped;
	private DateTime _shieldEndDate;
	private int _shieldsActivated;
	private float _skullCollectDeviation;
	private int _skulls;
	private bool _soundOn = true;
	private int _spins;
	private int _spinsEarned;
	private int _spinsUsed;
	private string _statusMessage = string.Empty;
	private int _strongholdLevel;
	private int _totalGemsEarned;
	private int _totalGemsSpent;
	private int _totalGoldEarned;
	private int _totalGoldLooted;
	private int _totalGoldSpent;
	private int _totalRumEarned;
	private int _totalRumLooted;
	private int _totalRumSpent;
	private int _totalSkullsEarned;
	private int _totalSkullsLooted;
	private int _totalSkullsSpent;
	private int _tournamentsPlayed;
	private int _tournamentsWon;
	private string _tribeId = string.Empty;
	private int _tribeLevel;
	private string _tribeName = string.Empty;
	private int _tutorialStage;
	private string _uniqueId = string.Empty;
	private int _unitsTrained;
	private int _userLevel;
	private bool _vibrationOn = true;
	private int _vipLevel;
	private int _vipPoints;
	private float _xpPotionBonus;
	private DateTime _xpPotionEndDate;
	private string _lastUsedPlayerName = string.Empty;

	internal void setActiveTalentLevel(int value) { _activeTalentLevel = value; }
	internal int getAdsWatched() { return _adsWatched; }
	internal void setAdsWatched(int value) { _adsWatched = value; }
	internal int getAttacksStarted() { return _attacksStarted; }
	internal void setAttacksStarted(int value) { _attacksStarted = value; }
	internal string getAvatarId() { return _avatarId; }
	internal void setAvatarId(string value) { _avatarId = value; }
	internal int getBalloonsPopped() { return _balloonsPopped; }
	internal void setBalloonsPopped(int value) { _balloonsPopped = value; }
	internal string getCardGameState() { return _cardGameState; }
	internal void setCardGameState(string value) { _cardGameState = value; }
	internal int getCardGamesPlayed() { return _cardGamesPlayed; }
	internal void setCardGamesPlayed(int value) { _cardGamesPlayed = value; }
	internal int getCardGamesWon() { return _cardGamesWon; }
	internal void setCardGamesWon(int value) { _cardGamesWon = value; }
	internal int getChestsOpened() { return _chestsOpened; }
	internal void setChestsOpened(int value) { _chestsOpened = value; }
	internal int getClientVersion() { return _clientVersion; }
	internal void setClientVersion(int value) { _clientVersion = value; }
	internal int getCoins() { return _coins; }
	internal void setCoins(int value) { _coins = value; }
	internal int getConqueredColonies() { return _conqueredColonies; }
	internal void setConqueredColonies(int value) { _conqueredColonies = value; }
	internal int getConsumablesReceived() { return _consumablesReceived; }
	internal void setConsumablesReceived(int value) { _consumablesReceived = value; }
	internal int getConsumablesRequested() { return _consumablesRequested; }
	internal void setConsumablesRequested(int value) { _consumablesRequested = value; }
	internal int getConsumablesUsed() { return _consumablesUsed; }
	internal void setConsumablesUsed(int value) { _consumablesUsed = value; }
	internal int getDailyRewardStreak() { return _dailyRewardStreak; }
	internal void setDailyRewardStreak(int value) { _dailyRewardStreak = value; }
	internal int getDamageDealt() { return _damageDealt; }
	internal void setDamageDealt(int value) { _damageDealt = value; }
	internal int getDefensesLost() { return _defensesLost; }
	internal void setDefensesLost(int value) { _defensesLost = value; }
	internal int getDefensesWon() { return _defensesWon; }
	internal void setDefensesWon(int value) { _defensesWon = value; }
	internal int getEventAttacksWon() { return _eventAttacksWon; }
	internal void setEventAttacksWon(int value) { _eventAttacksWon = value; }
	internal int getEventBuildingsUpgraded() { return _eventBuildingsUpgraded; }
	internal void setEventBuildingsUpgraded(int value) { _eventBuildingsUpgraded = value; }
	internal int getEventColoniesConquered() { return _eventColoniesConquered; }
	internal void setEventColoniesConquered(int value) { _eventColoniesConquered = value; }
	internal int getEventDefensesWon() { return _eventDefensesWon; }
	internal void setEventDefensesWon(int value) { _eventDefensesWon = value; }
	internal int getEventGoldLooted() { return _eventGoldLooted; }
	internal void setEventGoldLooted(int value) { _eventGoldLooted = value; }
	internal int getEventRaidsWon() { return _eventRaidsWon; }
	internal void setEventRaidsWon(int value) { _eventRaidsWon = value; }
	internal int getEventRank() { return _eventRank; }
	internal void setEventRank(int value) { _eventRank = value; }
	internal int getEventRewardClaimed() { return _eventRewardClaimed; }
	internal void setEventRewardClaimed(int value) { _eventRewardClaimed = value; }
	internal int getEventRumLooted() { return _eventRumLooted; }
	internal void setEventRumLooted(int value) { _eventRumLooted = value; }
	internal int getEventScore() { return _eventScore; }
	internal void setEventScore(int value) { _eventScore = value; }
	internal int getEventSkullsWon() { return _eventSkullsWon; }
	internal void setEventSkullsWon(int value) { _eventSkullsWon = value; }
	internal int getEventTier() { return _eventTier; }
	internal void setEventTier(int value) { _eventTier = value; }
	internal int getEventUnitsTrained() { return _eventUnitsTrained; }
	internal void setEventUnitsTrained(int value) { _eventUnitsTrained = value; }
	internal int getExperience() { return _experience; }
	internal void setExperience(int value) { _experience = value; }
	internal string getFacebookId() { return FacebookId; }
	internal void setFacebookId(string value) { FacebookId = value; }
	internal void setFavoriteUnit(UnitTypes value) { _favoriteUnit = value; }
	internal string getFlag() { return _flag; }
	internal void setFlag(string value) { _flag = value; }
	internal int getFriendStrongholdVisits() { return _friendStrongholdVisits; }
	internal void setFriendStrongholdVisits(int value) { _friendStrongholdVisits = value; }
	internal List<string> getGangInvitations() { return _gangInvitations; }
	internal int getGangMessagesSent() { return _gangMessagesSent; }
	internal void setGangMessagesSent(int value) { _gangMessagesSent = value; }
	internal int getGangWarsPlayed() { return _gangWarsPlayed; }
	internal void setGangWarsPlayed(int value) { _gangWarsPlayed = value; }
	internal int getGangWarsWon() { return _gangWarsWon; }
	internal void setGangWarsWon(int value) { _gangWarsWon = value; }
	internal int getGemPurchases() { return _gemPurchases; }
	internal void setGemPurchases(int value) { _gemPurchases = value; }
	internal int getGems() { return _gems; }
	internal void setGems(int value) { _gems = value; }
	internal int getGold() { return Gold; }
	internal void setGold(int value) { Gold = value; }
	internal float getGoldBuildingBonus() { return _goldBuildingBonus; }
	internal void setGoldBuildingBonus(float value) { _goldBuildingBonus = value; }
	internal DateTime getGoldBuildingEndDate() { return _goldBuildingEndDate; }
	internal void setGoldBuildingEndDate(DateTime value) { _goldBuildingEndDate = value; }
	internal float getGoldCollectDeviation() { return _goldCollectDeviation; }
	internal void setGoldCollectDeviation(float value) { _goldCollectDeviation = value; }
	internal float getGoldOfferBonus() { return _goldOfferBonus; }
	internal void setGoldOfferBonus(float value) { _goldOfferBonus = value; }
	internal DateTime getGoldOfferEndDate() { return _goldOfferEndDate; }
	internal void setGoldOfferEndDate(DateTime value) { _goldOfferEndDate = value; }
	internal float getGoldPotionBonus() { return _goldPotionBonus; }
	internal void setGoldPotionBonus(float value) { _goldPotionBonus = value; }
	internal DateTime getGoldPotionEndDate() { return _goldPotionEndDate; }
	internal void setGoldPotionEndDate(DateTime value) { _goldPotionEndDate = value; }
	internal int getInvitationCodes() { return _invitationCodes; }
	internal void setInvitationCodes(int value) { _invitationCodes = value; }
	internal string getLanguage() { return _language; }
	internal void setLanguage(string value) { _language = value; }
	internal DateTime getLastDailyRewardDate() { return _lastDailyRewardDate; }
	internal void setLastDailyRewardDate(DateTime value) { _lastDailyRewardDate = value; }
	internal eEventType getLastEvent() { return _lastEvent; }
	internal void setLastEvent(eEventType value) { _lastEvent = value; }
	internal void setLastShieldAttackTime(DateTime value) { _lastShieldAttackTime = value; }
	internal void setLeaderExperience(int value) { _leaderExperience = value; }
	internal void setLeaderLevel(int value) { _leaderLevel = value; }
	internal void setLeaderRank(int value) { _leaderRank = value; }
	internal void setLeaderSkinId(int value) { _leaderSkinId = value; }
	internal int getLeague() { return _league; }
	internal void setLeague(int value) { _league = value; }
	internal int getLevel() { return _level; }
	internal void setLevel(int value) { _level = value; }
	internal void setLoginStreak(int value) { LoginStreak = value; }
	internal DateTime getMessagesLastSeenTime() { return _messagesLastSeenTime; }
	internal void setMessagesLastSeenTime(DateTime value) { _messagesLastSeenTime = value; }
	internal bool getMusicOn() { return _musicOn; }
	internal void setMusicOn(bool value) { _musicOn = value; }
	internal TribeBasicInfo getMyTribeInfo() { return Tribe; }
	internal void setMyTribeInfo(TribeBasicInfo value) { Tribe = value; }
	internal string getName() { return PlayerName; }
	internal void setName(string value) { PlayerName = value; }
	internal bool getNotificationsOn() { return _notificationsOn; }
	internal void setNotificationsOn(bool value) { _notificationsOn = value; }
	internal bool getOfflineProgress() { return _offlineProgress; }
	internal void setOfflineProgress(bool value) { _offlineProgress = value; }
	internal void setPassiveTalentLevel(int value) { _passiveTalentLevel = value; }
	internal string getPlayerId() { return Id; }
	internal void setPlayerId(string value) { Id = value; }
	internal string getProfileData() { return _profileData; }
	internal void setProfileData(string value) { _profileData = value; }
	internal int getRaidsLost() { return _raidsLost; }
	internal void setRaidsLost(int value) { _raidsLost = value; }
	internal int getRaidsWon() { return _raidsWon; }
	internal void setRaidsWon(int value) { _raidsWon = value; }
	internal int getRatingDeclines() { return _ratingDeclines; }
	internal void setRatingDeclines(int value) { _ratingDeclines = value; }
	internal int getRatingLastLevel() { return _ratingLastLevel; }
	internal void setRatingLastLevel(int value) { _ratingLastLevel = value; }
	internal int getRatingPromptCount() { return _ratingPromptCount; }
	internal void setRatingPromptCount(int value) { _ratingPromptCount = value; }
	internal string getReferralCode() { return _referralCode; }
	internal void setReferralCode(string value) { _referralCode = value; }
	internal int getReplaysWatched() { return _replaysWatched; }
	internal void setReplaysWatched(int value) { _replaysWatched = value; }
	internal int getRum() { return Rum; }
	internal void setRum(int value) { Rum = value; }
	internal float getRumBuildingBonus() { return _rumBuildingBonus; }
	internal void setRumBuildingBonus(float value) { _rumBuildingBonus = value; }
	internal DateTime getRumBuildingEndDate() { return _rumBuildingEndDate; }
	internal void setRumBuildingEndDate(DateTime value) { _rumBuildingEndDate = value; }
	internal float getRumCollectDeviation() { return _rumCollectDeviation; }
	internal void setRumCollectDeviation(float value) { _rumCollectDeviation = value; }
	internal float getRumOfferBonus() { return _rumOfferBonus; }
	internal void setRumOfferBonus(float value) { _rumOfferBonus = value; }
	internal DateTime getRumOfferEndDate() { return _rumOfferEndDate; }
	internal void setRumOfferEndDate(DateTime value) { _rumOfferEndDate = value; }
	internal float getRumPotionBonus() { return _rumPotionBonus; }
	internal void setRumPotionBonus(float value) { _rumPotionBonus = value; }
	internal DateTime getRumPotionEndDate() { return _rumPotionEndDate; }
	internal void setRumPotionEndDate(DateTime value) { _rumPotionEndDate = value; }
	internal int getSeagullsPopped() { return _seagullsPopped; }
	internal void setSeagullsPopped(int value) { _seagullsPopped = value; }
	internal DateTime getShieldEndDate() { return _shieldEndDate; }
	internal void setShieldEndDate(DateTime value) { _shieldEndDate = value; }
	internal int getShieldsActivated() { return _shieldsActivated; }
	internal void setShieldsActivated(int value) { _shieldsActivated = value; }
	internal float getSkullCollectDeviation() { return _skullCollectDeviation; }
	internal void setSkullCollectDeviation(float value) { _skullCollectDeviation = value; }
	internal int getSkulls() { return _skulls; }
	internal void setSkulls(int value) { _skulls = value; }
	internal bool getSoundOn() { return _soundOn; }
	internal void setSoundOn(bool value) { _soundOn = value; }
	internal int getSpins() { return _spins; }
	internal void setSpins(int value) { _spins = value; }
	internal int getSpinsEarned() { return _spinsEarned; }
	internal void setSpinsEarned(int value) { _spinsEarned = value; }
	internal int getSpinsUsed() { return _spinsUsed; }
	internal void setSpinsUsed(int value) { _spinsUsed = value; }
	internal string getStatusMessage() { return _statusMessage; }
	internal void setStatusMessage(string value) { _statusMessage = value; }
	internal int getStrongholdLevel() { return _strongholdLevel; }
	internal void setStrongholdLevel(int value) { _strongholdLevel = value; }
	internal int getTotalGemsEarned() { return _totalGemsEarned; }
	internal void setTotalGemsEarned(int value) { _totalGemsEarned = value; }
	internal int getTotalGemsSpent() { return _totalGemsSpent; }
	internal void setTotalGemsSpent(int value) { _totalGemsSpent = value; }
	internal int getTotalGoldEarned() { return _totalGoldEarned; }
	internal void setTotalGoldEarned(int value) { _totalGoldEarned = value; }
	internal int getTotalGoldLooted() { return _totalGoldLooted; }
	internal void setTotalGoldLooted(int value) { _totalGoldLooted = value; }
	internal int getTotalGoldSpent() { return _totalGoldSpent; }
	internal void setTotalGoldSpent(int value) { _totalGoldSpent = value; }
	internal int getTotalRumEarned() { return _totalRumEarned; }
	internal void setTotalRumEarned(int value) { _totalRumEarned = value; }
	internal int getTotalRumLooted() { return _totalRumLooted; }
	internal void setTotalRumLooted(int value) { _totalRumLooted = value; }
	internal int getTotalRumSpent() { return _totalRumSpent; }
	internal void setTotalRumSpent(int value) { _totalRumSpent = value; }
	internal int getTotalSkullsEarned() { return _totalSkullsEarned; }
	internal void setTotalSkullsEarned(int value) { _totalSkullsEarned = value; }
	internal int getTotalSkullsLooted() { return _totalSkullsLooted; }
	internal void setTotalSkullsLooted(int value) { _totalSkullsLooted = value; }
	internal int getTotalSkullsSpent() { return _totalSkullsSpent; }
	internal void setTotalSkullsSpent(int value) { _totalSkullsSpent = value; }
	internal int getTournamentsPlayed() { return _tournamentsPlayed; }
	internal void setTournamentsPlayed(int value) { _tournamentsPlayed = value; }
	internal int getTournamentsWon() { return _tournamentsWon; }
	internal void setTournamentsWon(int value) { _tournamentsWon = value; }
	internal string getTribeId() { return _tribeId; }
	internal void setTribeId(string value) { _tribeId = value; }
	internal int getTribeLevel() { return _tribeLevel; }
	internal void setTribeLevel(int value) { _tribeLevel = value; }
	internal string getTribeName() { return _tribeName; }
	internal void setTribeName(string value) { _tribeName = value; }
	internal int getTutorialStage() { return _tutorialStage; }
	internal void setTutorialStage(int value) { _tutorialStage = value; }
	internal string getUniqueId() { return _uniqueId; }
	internal void setUniqueId(string value) { _uniqueId = value; }
	internal int getUnitsTrained() { return _unitsTrained; }
	internal void setUnitsTrained(int value) { _unitsTrained = value; }
	internal int getUserLevel() { return _userLevel; }
	internal void setUserLevel(int value) { _userLevel = value; }
	internal bool getVibrationOn() { return _vibrationOn; }
	internal void setVibrationOn(bool value) { _vibrationOn = value; }
	internal int getVipLevel() { return _vipLevel; }
	internal void setVipLevel(int value) { _vipLevel = value; }
	internal int getVipPoints() { return _vipPoints; }
	internal void setVipPoints(int value) { _vipPoints = value; }
	internal float getXpPotionBonus() { return _xpPotionBonus; }
	internal void setXpPotionBonus(float value) { _xpPotionBonus = value; }
	internal DateTime getXpPotionEndDate() { return _xpPotionEndDate; }
	internal void setXpPotionEndDate(DateTime value) { _xpPotionEndDate = value; }
	internal string GetLastUsedPlayerName() { return _lastUsedPlayerName; }
	internal void SetLastUsedPlayerName(string value) { _lastUsedPlayerName = value; }
}
