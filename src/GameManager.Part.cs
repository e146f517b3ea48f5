using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using UnityEngine;

/// <summary>
/// The second part of GameManager: the members that the panels, buildings and tutorials call on
/// it, kept on the same PlayerData and state as the first part.
/// </summary>
public partial class GameManager
{
	internal enum ChangePearlCurrency
	{
		ShipScalable,
		Fixed
	}

	/// <summary>
	/// Raised when the pending gang join requests of the player change.
	/// </summary>
	internal static Action PedingRequestsChanged;

	/// <summary>
	/// Raised when the player's glory (notoriety) has been loaded.
	/// </summary>
	internal static Action PlayerGloryUpdated;

	internal static bool showWatchAdButton = true;

	/// <summary>
	/// The scene of a player's home stronghold.
	/// </summary>
	internal const string BASE_NAME = "Stronghold_Var_01";

	#region state kept beside PlayerData

	private int wallLevel = 1;
	private int planks;
	private int eventCurrency;
	private int eventCurrencyTotal;
	private int miniShipCount;
	private int missionCountTotal;
	private int rank;
	private int maxRank;
	private int inGameArea = -1;
	private int inGameAreaLevel;
	private int brawlPoints;
	private int brawlSessionsPlayed;
	private DateTime leagueTime = DateTime.MinValue;
	private bool leagueRewardsToShow;
	private string lastChatMessageId = string.Empty;
	private string lastChatNumber = string.Empty;
	private string lastTribeMessageId = string.Empty;
	private string viewedTribeId = string.Empty;
	private string targetPlayerName = string.Empty;
	private int bufferedCurrency;
	private NetworkManager.SyncLocks syncLock = NetworkManager.SyncLocks.NONE;
	private readonly List<string> pendingGangRequests = new List<string>();
	private int gameSessionCounter;

	internal int trophies;
	internal int brawlPlayerClasses;
	internal int brawlOpponentClasses;
	internal int brawlCurrentRanking;
	internal int brawlTrophiesCollected;
	internal int lastSeasonStatsTopTier;
	internal bool _leagueOptin;
	internal bool _bLoggedIfRaidCompleteEver;
	internal bool arenaMode;
	internal bool isStrongHoldRaid;
	internal int isArtifactHuntRaid;
	internal bool isPiggySpecialGiftActive;
	internal bool IsPlayingVisit;
	internal bool BrawlCheck;
	internal bool UpdateSpecialShopIndicator;
	internal int GangDonationThisSession;
	internal int DailyAdWatches;
	internal int Leprechauns;
	internal int TreasuresFound;
	internal int TotalBoughtSpecialItems;
	internal int ShamrockSpent;
	internal int ShamrockPurchaseCount;
	internal List<string> hostileShipsDefeatedTonight = new List<string>();

	/* rating prompt state (UniRate listener): the counters live in PlayerData, the flags of this
	   session here */
	internal bool Victory;
	internal bool LevelUp;
	internal bool ShowPopup;

	/// <summary>
	/// False once the player has declined to rate.
	/// </summary>
	internal bool ShouldRate
	{
		get { return GetRatingDeclines() == 0; }
		set { SetRatingDeclines(value ? 0 : GetRatingDeclines() + 1); }
	}

	internal int SessionCounter
	{
		get { return gameSessionCounter; }
		set { gameSessionCounter = value; }
	}

	internal int PopUpCounter
	{
		get { return GetRatingPromptCount(); }
		set { SetRatingPromptCount(value); }
	}

	internal int LevelCriterion
	{
		get { return GetRatingLastLevel(); }
		set { SetRatingLastLevel(value); }
	}

	internal bool IsFirstLogin
	{
		get { return GetInitRating(); }
		set { SetInitRating(value); }
	}

	/// <summary>
	/// Reads the part's own fields from the loaded player record.
	/// </summary>
	private void ReadPartFields(JSONObject playerObject)
	{
		playerData.Notoriety = ReadInt(playerObject, "notoriety", 0);
		wallLevel = ReadInt(playerObject, "wall_level", 1);
		planks = ReadInt(playerObject, "planks", 0);
		eventCurrency = ReadInt(playerObject, "event_currency", 0);
		eventCurrencyTotal = ReadInt(playerObject, "event_currency_total", 0);
		miniShipCount = ReadInt(playerObject, "mini_ships", 0);
		missionCountTotal = ReadInt(playerObject, "missions_total", 0);
		trophies = ReadInt(playerObject, "trophies", 0);
		rank = ReadInt(playerObject, "rank", 0);
		maxRank = ReadInt(playerObject, "max_rank", 0);
		inGameArea = ReadInt(playerObject, "area", -1);
		inGameAreaLevel = ReadInt(playerObject, "area_level", 0);
		brawlPoints = ReadInt(playerObject, "brawl_points", 0);
		brawlSessionsPlayed = ReadInt(playerObject, "brawl_sessions", 0);
		lastSeasonStatsTopTier = ReadInt(playerObject, "top_tier", 0);
		gameSessionCounter = ReadInt(playerObject, "sessions", 0);
		JSONObject leagueNode = playerObject.GetField("league_end");
		if (leagueNode && leagueNode.IsString)
		{
			leagueTime = ParseDate(leagueNode.str);
		}
		JSONObject requestNode = playerObject.GetField("consumable_request");
		if (requestNode && requestNode.IsString)
		{
			lastConsumableRequest = ParseDate(requestNode.str);
		}
		if (playerObject.HasField("league_rewards"))
		{
			playerObject.GetField(ref leagueRewardsToShow, "league_rewards");
		}
		gameSessionCounter++;
		if (PlayerGloryUpdated != null)
		{
			PlayerGloryUpdated();
		}
	}

	private static int ReadInt(JSONObject playerObject, string field, int fallback)
	{
		int value = fallback;
		if (playerObject.HasField(field))
		{
			playerObject.GetField(ref value, field);
		}
		return value;
	}

	/// <summary>
	/// Writes the part's own fields into the player record that SavePlayerData sends.
	/// </summary>
	private void WritePartFields(JSONObject playerInfo)
	{
		playerInfo.AddField("notoriety", playerData.Notoriety);
		playerInfo.AddField("wall_level", wallLevel);
		playerInfo.AddField("planks", planks);
		playerInfo.AddField("event_currency", eventCurrency);
		playerInfo.AddField("event_currency_total", eventCurrencyTotal);
		playerInfo.AddField("mini_ships", miniShipCount);
		playerInfo.AddField("missions_total", missionCountTotal);
		playerInfo.AddField("trophies", trophies);
		playerInfo.AddField("rank", rank);
		playerInfo.AddField("max_rank", maxRank);
		playerInfo.AddField("area", inGameArea);
		playerInfo.AddField("area_level", inGameAreaLevel);
		playerInfo.AddField("brawl_points", brawlPoints);
		playerInfo.AddField("brawl_sessions", brawlSessionsPlayed);
		playerInfo.AddField("top_tier", lastSeasonStatsTopTier);
		playerInfo.AddField("sessions", gameSessionCounter);
		playerInfo.AddField("league_end", leagueTime.ToString(new CultureInfo("en-US")));
		playerInfo.AddField("consumable_request", lastConsumableRequest.ToString(new CultureInfo("en-US")));
		playerInfo.AddField("league_rewards", leagueRewardsToShow);
	}

	#endregion

	#region player and tribe

	internal string gPlayerName
	{
		get { return playerData.getName(); }
		set
		{
			playerData.setName(value);
			SavePlayerData(false);
		}
	}

	/// <summary>
	/// The tribe id that the tribe panel has opened last (set when the player opens or joins it).
	/// </summary>
	internal string GetViewedTribeId()
	{
		return viewedTribeId;
	}

	internal void SetViewedTribeId(string tribeId)
	{
		viewedTribeId = tribeId ?? string.Empty;
	}

	/// <summary>
	/// True when the player leads or officers the tribe: such players may add members.
	/// </summary>
	internal bool IsTribeLeaderOrOfficer()
	{
		TribeBasicInfo tribe = GetMyTribe();
		return !string.IsNullOrEmpty(GetTribeId())
			&& (tribe.role == BaseTribePanel.TribeRole.LEADER || tribe.role == BaseTribePanel.TribeRole.OFFICER);
	}

	/// <summary>
	/// Leaves the player's gang: the leave command goes to the gang, and the player's tribe is
	/// cleared here at once.
	/// </summary>
	internal void LeaveGang(string gangId)
	{
		if (string.IsNullOrEmpty(gangId) || GetTribeId() != gangId)
		{
			return;
		}
		JSONObject leaveRequest = new JSONObject(JSONObject.Type.OBJECT);
		leaveRequest.AddField("cmd", "tribe_leave");
		leaveRequest.AddField("id", GetPlayerId());
		Hashtable parameters = new Hashtable();
		parameters.Add("id", GetPlayerId());
		parameters.Add("data", leaveRequest.Print(false));
		NetworkManager.Instance.Send_Request(new GangActionRequest(gangId, parameters, null, false));
		playerData.setTribeId(string.Empty);
		playerData.setTribeName(string.Empty);
		playerData.setTribeLevel(0);
		playerData.setMyTribeInfo(new TribeBasicInfo());
		pendingGangRequests.Clear();
		SavePlayerData(false);
		if (onMyTribeLoaded != null)
		{
			onMyTribeLoaded();
		}
	}

	/// <summary>
	/// Reloads the tribe of the player after a gang relationship has changed on the server.
	/// </summary>
	internal void RefreshGangId(string gangId)
	{
		if (!string.IsNullOrEmpty(GetTribeId()) && GetTribeId() != gangId)
		{
			return;
		}
		RequestMyGang();
	}

	internal void RefreshTribeState()
	{
		GetMyTribeInfo();
		ProcessPendingRequests();
	}

	/// <summary>
	/// The world the player plays on (the chat addresses end with it): the index of the server
	/// connection in use.
	/// </summary>
	internal string GetWorldId()
	{
		return NetworkManager.m_SelectedConnection.ToString(CultureInfo.InvariantCulture);
	}

	internal List<string> GetPendingRequests()
	{
		return pendingGangRequests;
	}

	/// <summary>
	/// Asks the server again for the join requests to the player's tribe; the answer refreshes
	/// GetPendingRequests and, when they changed, raises PedingRequestsChanged.
	/// </summary>
	internal void ProcessPendingRequests()
	{
		if (string.IsNullOrEmpty(GetTribeId()))
		{
			ReadPendingRequests(new JSONObject(JSONObject.Type.ARRAY));
			return;
		}
		NetworkManager.Instance.Send_Request(new GangRequest(GetTribeId(), false, OnGangJoinRequestsLoaded));
	}

	/// <summary>
	/// Keeps the ids of the join requests to the player's tribe (entries are ids or objects with
	/// an id).
	/// </summary>
	private void ReadPendingRequests(JSONObject requests)
	{
		List<string> before = new List<string>(pendingGangRequests);
		pendingGangRequests.Clear();
		for (int i = 0; i < requests.list.Count; i++)
		{
			JSONObject request = requests.list[i];
			if (request.IsString)
			{
				pendingGangRequests.Add(request.str);
			}
			else if (request.HasField("id") && request["id"].IsString)
			{
				pendingGangRequests.Add(request["id"].str);
			}
		}
		// Raised only when the list changed: its rows remove themselves on it.
		if (!before.SequenceEqual(pendingGangRequests) && PedingRequestsChanged != null)
		{
			PedingRequestsChanged();
		}
	}

	internal bool IsUserIDFriendOwner(string playerId)
	{
		return IsItMe(playerId) || IsFriend(playerId);
	}

	internal List<PlayerInfo> GetFriendIds()
	{
		return players.Values.ToList();
	}

	internal void AddFriend(string playerId, string message)
	{
		SendFriendRequest(playerId, message);
	}

	/// <summary>
	/// The gang of the friend whose stronghold is being loaded: kept on the friend's entry.
	/// </summary>
	private void OnFriendStrongholdInfoLoaded(string data, string playerId)
	{
		if (this == null || string.IsNullOrEmpty(data) || !players.ContainsKey(playerId))
		{
			return;
		}
		JSONObject gangObject = new JSONObject(data);
		JSONObject tribeNode = gangObject.GetField(StringTable.Get(-1075467592));
		if (!tribeNode || !tribeNode.IsString)
		{
			return;
		}
		PlayerInfo friend = players[playerId];
		friend.tribe = tribeNode.str;
		players[playerId] = friend;
	}

	/// <summary>
	/// With byMail, the address given becomes the player's e-mail, which friend requests by
	/// e-mail carry.
	/// </summary>
	internal void AddFriend(bool byMail, string address)
	{
		if (!byMail || string.IsNullOrEmpty(address) || address == playerData.Email)
		{
			return;
		}
		playerData.Email = address;
		SavePlayerData(false);
	}

	internal void ShowTribeMessage(string messageId)
	{
		lastTribeMessageId = messageId;
		SetMessagesLastSeenTime(NetworkManager.GetServerTime());
	}

	internal void SetLastChatMessageId(string id)
	{
		lastChatMessageId = id;
	}

	internal void SetLastChatNumber(string id)
	{
		lastChatNumber = id;
	}

	internal void SetSyncLocked(NetworkManager.SyncLocks locks)
	{
		syncLock = locks;
	}

	/// <summary>
	/// Whether a profile set-up step (the select-account dialog) holds the offline game's sync back.
	/// </summary>
	internal bool IsSyncLocked()
	{
		return syncLock != NetworkManager.SyncLocks.NONE;
	}

	#endregion

	#region notoriety and ranks

	internal int GetNotoriety()
	{
		return playerData.Notoriety;
	}

	/// <summary>
	/// Notoriety won in a raid: added to the player's and saved with his record.
	/// </summary>
	internal void AddNotoriety(int amount)
	{
		if (amount == 0)
		{
			return;
		}
		playerData.Notoriety = playerData.Notoriety + amount;
		SavePlayerData(true);
	}

	internal int Rank
	{
		get { return rank; }
	}

	internal int GetMaxRank()
	{
		return maxRank;
	}

	internal int GetInGameArea()
	{
		return inGameArea;
	}

	internal int GetInGameAreaLevel()
	{
		return inGameAreaLevel;
	}

	internal int GetMyBrawlpoints()
	{
		return brawlPoints;
	}

	internal DateTime GetLeagueTime()
	{
		return leagueTime;
	}

	/// <summary>
	/// Skulls won in the league: credited to the player.
	/// </summary>
	internal void SetSkullsEarned(int skulls)
	{
		if (skulls > 0)
		{
			SetSkulls(GetSkulls() + skulls);
		}
	}

	/// <summary>
	/// Skull points won in the league: added to the player's brawl points.
	/// </summary>
	internal void SetSkullPointsEarned(int points)
	{
		brawlPoints += points;
		SavePlayerData(false);
	}

	internal void SetBrawlSessionPlayed(int sessions)
	{
		brawlSessionsPlayed = sessions;
		SavePlayerData(false);
	}

	/// <summary>
	/// "tutorial" while the main tutorials still run in the player's stronghold, else the name of
	/// the level that is loaded.
	/// </summary>
	internal string GetCurrentStrongholdLevel()
	{
		if (!IsTutorialFinished())
		{
			return "tutorial";
		}
		return Application.loadedLevelName;
	}

	internal void SetLeagueRewardsToShow(bool show)
	{
		leagueRewardsToShow = show;
	}

	#endregion

	#region gold, rum and skulls

	internal int GetMaxGoldCapacity()
	{
		if (BuildingManager.Instance == null)
		{
			return 0;
		}
		return BuildingManager.Instance.GetGoldStorageSpace();
	}

	internal int GetMaxRumCapacity()
	{
		if (BuildingManager.Instance == null)
		{
			return 0;
		}
		return BuildingManager.Instance.GetRumStorageSpace();
	}

	internal int AddGold(int amount)
	{
		return AddGold(amount, false);
	}

	internal int AddRum(int amount)
	{
		return AddRum(amount, false);
	}

	/// <summary>
	/// The pearl currency changed by a pearl-shop building's store price, paid once the building is
	/// placed (Building.BuildingPlacedPVECheck); returns the pearls left.
	/// </summary>
	internal int AddGold(int amount, ChangePearlCurrency change)
	{
		ChangeGems(amount, GemChangeReason.SPENT);
		return GetGems();
	}

	/// <summary>
	/// Adds the difference when positive, spends it when negative.
	/// </summary>
	internal void ChangeGold(int difference, bool keepOverflow)
	{
		if (difference > 0)
		{
			AddGold(difference, keepOverflow);
		}
		else if (difference < 0)
		{
			SpendGold(-difference);
		}
	}

	internal void ChangeRum(int difference, bool keepOverflow)
	{
		if (difference > 0)
		{
			AddRum(difference, keepOverflow);
		}
		else if (difference < 0)
		{
			SpendRum(-difference);
		}
	}

	internal void SetGold(int value)
	{
		ChangeGold(value - GetTotalGold(), true);
	}

	/// <summary>
	/// Gives back a refund (a cancelled unit): into the storages, or kept beside them when
	/// toTargetInventory is false and the storages are full.
	/// </summary>
	internal int RestoreResource(int amount, bool toTargetInventory)
	{
		return AddRum(amount, !toTargetInventory);
	}

	/// <summary>
	/// Pays a search for another opponent and keeps the sum paid this session.
	/// </summary>
	internal void BufferCurrency(int amount)
	{
		SpendRum(amount);
		bufferedCurrency += amount;
	}

	internal void UpdateGoldIndicators()
	{
		CacheUpdateFrame = UnityEngine.Time.frameCount;
		if (onGoldChanged != null)
		{
			onGoldChanged();
		}
	}

	internal void UpdateRumIndicators()
	{
		CacheUpdateFrame = UnityEngine.Time.frameCount;
		if (onRumChanged != null)
		{
			onRumChanged();
		}
	}

	internal int Skulls
	{
		get { return GetSkulls(); }
		set { SetSkulls(value); }
	}

	internal int Experience
	{
		get { return GetExperience(); }
		set { SetExperience(value); }
	}

	internal int Coins
	{
		get { return GetCoins(); }
		set { SetCoins(value); }
	}

	internal int TotalSkullSpent
	{
		get { return GetTotalSkullsSpent(); }
		set { SetTotalSkullsSpent(value); }
	}

	internal int GetPlayerWood()
	{
		return planks;
	}

	internal void SetPlayerWood(int difference, bool save)
	{
		planks = Mathf.Max(0, planks + difference);
		if (save)
		{
			SavePlayerData(false);
		}
	}

	/// <summary>
	/// The currency of the running event (shamrocks, eggs...), earned and spent in the event shop.
	/// </summary>
	internal int Shamrock
	{
		get { return eventCurrency; }
		set
		{
			eventCurrency = Mathf.Max(0, value);
			SavePlayerData(false);
			CacheUpdateFrame = UnityEngine.Time.frameCount;
		}
	}

	/// <summary>
	/// All the event currency collected during the event.
	/// </summary>
	internal int Easter_TotalResource
	{
		get { return eventCurrencyTotal; }
		set { eventCurrencyTotal = value; }
	}

	internal int GetMiniShipCount()
	{
		return miniShipCount;
	}

	internal void SetMiniShipCount(int count)
	{
		miniShipCount = count;
		SavePlayerData(false);
	}

	internal int GetMissionCountTotal()
	{
		return missionCountTotal;
	}

	internal void SetMissionCountTotal(int count)
	{
		missionCountTotal = count;
		SavePlayerData(false);
	}

	internal void SetGems(int value)
	{
		int difference = value - GetGems();
		if (difference >= 0)
		{
			ChangeGems(difference, GemChangeReason.EARNED);
		}
		else
		{
			ChangeGems(-difference, GemChangeReason.SPENT);
		}
	}

	internal int GetWallLevel()
	{
		return wallLevel;
	}

	internal void SetWallLevel(int level)
	{
		wallLevel = level;
		SavePlayerData(false);
	}

	#endregion

	#region buffs

	internal int GoldBonus
	{
		get { return Mathf.RoundToInt(GetGoldBuildingBonus() * 100f); }
		set { ActivateGoldBuildingBonus(value); }
	}

	/// <summary>
	/// The rum production multiplier (1 with no bonus); set with the bonus in percent.
	/// </summary>
	internal float RumBonus
	{
		get { return GetRumOfferMultiplier(); }
		set { ActivateRumBuildingBonus(Mathf.RoundToInt(value)); }
	}

	/// <summary>
	/// Own shield: a shielded player may not raid anyone, whoever the target is.
	/// </summary>
	internal bool IsShielded(string targetId)
	{
		return !IsItMe(targetId) && GetShieldEndDate() > NetworkManager.GetServerTime();
	}

	#endregion

	#region events and offers

	internal eEventType CurrentEvent
	{
		get { return currentEvent; }
	}

	/// <summary>
	/// True while the event named by the app parameters runs: events enabled on the server, an
	/// event set, started and not yet ended.
	/// </summary>
	internal bool IsEvent
	{
		get
		{
			DateTime now = NetworkManager.GetServerTime();
			return eventsEnabled && eventEnabled && currentEvent != eEventType.NONE
				&& now >= currentEventStartTime && now < eventEndTime;
		}
	}

	internal bool IsSpecialOfferActive()
	{
		DateTime now = NetworkManager.GetServerTime();
		return now >= featureOffersStart && now < featureOffersEnd;
	}

	/// <summary>
	/// The offer that the special shop shows: the gold offer while it runs, else the rum offer.
	/// </summary>
	internal InGameCurrency CurrentSpecialOfferInfoType
	{
		get { return IsGoldOfferAvailable() || !IsRumOfferAvailable() ? InGameCurrency.GOLD : InGameCurrency.RUM; }
	}

	internal List<StoreData> GetStoreData(StoreCategory category)
	{
		List<StoreData> datas;
		if (storeDatas != null && storeDatas.TryGetValue(category, out datas))
		{
			return datas;
		}
		return new List<StoreData>();
	}

	#endregion

	#region game parameters

	internal float StandardDollarPrice;
	internal float StandardPrice;
	internal int ChestLootMin;
	internal int ResourceCostBrowseToplist;
	private int maxActiveHostileShips;

	internal int GetMaxActiveHostileShips
	{
		get { return maxActiveHostileShips; }
	}

	private static readonly string[] partParameterKeys = new string[]
	{
		"StandardDollarPrice", "StandardPrice", "ChestLootMin", "ResourceCostBrowseToplist", "MaxActiveHostileShips"
	};

	/// <summary>
	/// Asks the server for the parameters that only this part reads.
	/// </summary>
	private void LoadPartParameters()
	{
		for (int i = 0; i < partParameterKeys.Length; i++)
		{
			NetworkManager.Instance.Send_Request(new AppParameterRequest(partParameterKeys[i], OnPartParameterLoaded, true));
		}
	}

	private void OnPartParameterLoaded(string jsonstring)
	{
		if (this == null)
		{
			return;
		}
		JSONObject jsonObj = new JSONObject(jsonstring);
		string keyField = StringTable.Get(-1075475127);
		string valueField = StringTable.Get(-1075474625);
		if (!jsonObj.HasField(keyField) || !jsonObj.HasField(valueField) || jsonObj[valueField].IsNull)
		{
			return;
		}
		string key = jsonObj[keyField].str;
		if (key == partParameterKeys[0])
		{
			jsonObj.GetField(ref StandardDollarPrice, valueField);
		}
		else if (key == partParameterKeys[1])
		{
			jsonObj.GetField(ref StandardPrice, valueField);
		}
		else if (key == partParameterKeys[2])
		{
			jsonObj.GetField(ref ChestLootMin, valueField);
		}
		else if (key == partParameterKeys[3])
		{
			jsonObj.GetField(ref ResourceCostBrowseToplist, valueField);
		}
		else if (key == partParameterKeys[4])
		{
			jsonObj.GetField(ref maxActiveHostileShips, valueField);
		}
	}

	/// <summary>
	/// The items document (building and unit types) that BuildingManager and UnitManager read;
	/// empty until it has been received.
	/// </summary>
	internal string xmlDocument = string.Empty;

	/// <summary>
	/// Asks for the items document under the same id as the copy shipped with the game, which
	/// GetConfigDataRequest reads when offline.
	/// </summary>
	private void LoadItemsDocument()
	{
		NetworkManager.Instance.Send_Request(new GetConfigDataRequest(StringTable.Get(-1075449933), OnItemsDocumentLoaded));
	}

	private void OnItemsDocumentLoaded(string document)
	{
		if (this == null || string.IsNullOrEmpty(document))
		{
			return;
		}
		xmlDocument = document;
	}

	#endregion

	#region levels and battles

	/// <summary>
	/// Loads the level of a stronghold, camp or colony for the player given; the name is the one
	/// shown for its owner.
	/// </summary>
	internal void StartLoadingLevel(string levelName, LevelType levelType, string playerId, string playerName)
	{
		StartLoadingLevel(levelName, levelType, playerId, playerName, string.Empty);
	}

	internal void StartLoadingLevel(string levelName, LevelType levelType, string playerId, string playerName, string logEvent)
	{
		targetPlayerName = playerName ?? string.Empty;
		LoadLevel(levelName, levelType, playerId ?? string.Empty, logEvent ?? string.Empty);
	}

	internal void StartLoadingLevel(int levelId, LevelType levelType, string playerId, string playerName, string logEvent)
	{
		targetPlayerName = playerName ?? string.Empty;
		LoadLevel(levelId, levelType, playerId ?? string.Empty, logEvent ?? string.Empty, string.Empty);
	}

	/// <summary>
	/// Forgets the level that was loaded, before the stronghold is loaded again from the start.
	/// </summary>
	internal void DeactivateLevel()
	{
		CancelInvoke();
		levelData = null;
		levelIndex = -1;
		nextAssetBundleLevel = string.Empty;
		nextAssetBundle = string.Empty;
		targetPlayerName = string.Empty;
		CurrentGameState = eGameState.NONE;
	}

	/// <summary>
	/// Clears the state of the session (speed, visit, raid and brawl flags) when the game restarts
	/// after the tutorial is reset.
	/// </summary>
	internal void ResetData()
	{
		SetGameSpeed(1);
		savedGameSpeed = 1;
		IsPlayingVisit = false;
		arenaMode = false;
		isStrongHoldRaid = false;
		isArtifactHuntRaid = 0;
		BrawlCheck = false;
		brawlPlayerClasses = 0;
		brawlOpponentClasses = 0;
		brawlCurrentRanking = 0;
		brawlTrophiesCollected = 0;
		hostileShipsDefeatedTonight.Clear();
		bufferedCurrency = 0;
	}

	internal void StartBattle()
	{
		IsPlayingVisit = false;
		SetAttacksStarted(GetAttacksStarted() + 1);
		CurrentGameState = eGameState.STRONGHOLD_ENEMY;
	}

	internal void ResetGangWarsBackBtn()
	{
		BrawlCheck = false;
	}

	/// <summary>
	/// The map villages that the beaten village unlocks become open.
	/// </summary>
	internal void RemoveCompletedEncounter(List<string> colonyIds)
	{
		for (int i = 0; i < colonyIds.Count; i++)
		{
			UnlockColony(colonyIds[i]);
		}
	}

	internal bool IsTutorialFinished()
	{
		return TutorialsManager.Instance != null && !TutorialsManager.Instance.AnyMainTutorialsLeftToDo();
	}

	internal bool HasTutorialReachedPVP()
	{
		return TutorialsManager.Instance != null
			&& TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.FirstEvilPirateCampRaid);
	}

	internal bool IsTutorialLevel()
	{
		return levelData != null && levelData.LevelType == LevelType.EVIL_PIRATE_CAMP && !IsTutorialFinished();
	}

	/// <summary>
	/// A mission named like a tutorial step (FIRST_EVIL_PIRATE_CAMP for FirstEvilPirateCampRaid)
	/// is complete when that tutorial is.
	/// </summary>
	internal bool IsMissionCompleted(string missionName)
	{
		if (TutorialsManager.Instance == null || string.IsNullOrEmpty(missionName))
		{
			return false;
		}
		string key = missionName.Replace("_", string.Empty).ToUpperInvariant();
		foreach (TutorialsManager.Tutorial tutorial in Enum.GetValues(typeof(TutorialsManager.Tutorial)))
		{
			if (tutorial.ToString().ToUpperInvariant().StartsWith(key))
			{
				return TutorialsManager.Instance.IsTutorialCompelete(tutorial);
			}
		}
		return false;
	}

	/// <summary>
	/// The tutorial asks with its own marker; the player has used a consumable once the counter
	/// of used consumables is above zero.
	/// </summary>
	internal bool isConsumableUsed(string consumableId)
	{
		return GetConsumablesUsed() > 0;
	}

	internal bool CanYouSeeALeaderInSquad()
	{
		return LeaderManager.Instance != null && SquadBuilder.CertainUnitCountInPlans(LeaderManager.Instance.Leader) > 0;
	}

	internal bool IsTeamFull()
	{
		return UnitManager.Instance != null && SquadBuilder.UnitCountInPlans() >= UnitManager.Instance.GetCurrentPopulation();
	}

	internal bool IsFirstCardPick()
	{
		return GetCardGamesPlayed() == 0;
	}

	internal void AddDailyCardGameDraws(int draws)
	{
		SetCardGamesPlayed(GetCardGamesPlayed() + draws);
	}

	internal string getCurrentLocationName()
	{
		return levelData != null ? Application.loadedLevelName : string.Empty;
	}

	/// <summary>
	/// The owner of the friend's stronghold being visited, empty elsewhere.
	/// </summary>
	internal string getFriendId()
	{
		if (levelData == null || levelData.LevelType != LevelType.FRIEND_STRONGHOLD)
		{
			return string.Empty;
		}
		return levelData.PlayerId;
	}

	#endregion

	#region session and account

	/// <summary>
	/// The id under which the player's consumable buffs are attached on the server and asked for
	/// again (BuffManager asks with the player id).
	/// </summary>
	internal string CurrentGameId
	{
		get { return GetPlayerId(); }
	}

	internal string GetUserToken()
	{
		return NetworkManager.Instance.GetAccessToken();
	}

	internal string GetWebsafeAuthKey()
	{
		return WWW.EscapeURL(GetUserToken());
	}

	/// <summary>
	/// Forgets the player record kept on the device, before the account is reset.
	/// </summary>
	internal void DeletePersistance()
	{
		pendingSaveRequest = null;
		string localPath = System.IO.Path.Combine(Application.persistentDataPath, "user_data");
		if (System.IO.File.Exists(localPath))
		{
			System.IO.File.Delete(localPath);
		}
	}

	private static string FacebookRewardKey
	{
		get { return "facebook_reward_claimed"; }
	}

	internal static bool hasClaimedFacebookReward()
	{
		return PlayerPrefs.GetInt(FacebookRewardKey, 0) == 1;
	}

	/// <summary>
	/// Marks the reward for connecting to Facebook as claimed.
	/// </summary>
	internal void SetFacebookRewardClaimed()
	{
		PlayerPrefs.SetInt(FacebookRewardKey, 1);
		PlayerPrefs.Save();
		SavePlayerData(false);
	}

	private DateTime lastConsumableRequest = DateTime.MinValue;

	/// <summary>
	/// Records when the player last asked the gang for a consumable.
	/// </summary>
	internal void SetLastConsumableRequest(DateTime requestTime)
	{
		lastConsumableRequest = requestTime;
		SavePlayerData(false);
	}

	/// <summary>
	/// When the player last asked the gang for a consumable; the next request waits from it.
	/// </summary>
	internal DateTime GetLastConsumableRequest()
	{
		return lastConsumableRequest;
	}

	#endregion

	#region friends

	internal class LeaderStatistic
	{
		internal string playerId;
		internal UnitTypes leader;
		internal int notoriety;
	}

	internal class SentFriendRequest
	{
		internal string playerId;
		internal string message;
	}

	internal class FriendDetails
	{
		internal string fb_id_;
		internal string email;
	}

	/// <summary>
	/// The leader and glory of each friend.
	/// </summary>
	internal List<LeaderStatistic> GetLeaderStatistics()
	{
		List<LeaderStatistic> statistics = new List<LeaderStatistic>();
		foreach (PlayerInfo player in players.Values)
		{
			LeaderStatistic statistic = new LeaderStatistic();
			statistic.playerId = player.id;
			statistic.leader = player.leader;
			statistic.notoriety = player.notoriety;
			statistics.Add(statistic);
		}
		return statistics;
	}

	internal List<SentFriendRequest> friendRequestsSent
	{
		get
		{
			List<SentFriendRequest> sent = new List<SentFriendRequest>();
			for (int i = 0; i < sentFriendRequests.Count; i++)
			{
				SentFriendRequest request = new SentFriendRequest();
				request.playerId = sentFriendRequests[i].receiverId;
				request.message = sentFriendRequests[i].message;
				sent.Add(request);
			}
			return sent;
		}
	}

	/// <summary>
	/// The Facebook ids of the player and the friends, with the e-mail address where it is known
	/// (the player's own).
	/// </summary>
	internal List<FriendDetails> m_FriendsListDetails
	{
		get
		{
			List<FriendDetails> details = new List<FriendDetails>();
			FriendDetails own = new FriendDetails();
			own.fb_id_ = GetFacebookID();
			own.email = playerData.Email ?? string.Empty;
			details.Add(own);
			foreach (PlayerInfo player in players.Values)
			{
				FriendDetails friend = new FriendDetails();
				friend.fb_id_ = player.facebookId;
				friend.email = string.Empty;
				details.Add(friend);
			}
			return details;
		}
	}

	internal bool PlayerIsAlreadyFriend(string facebookId)
	{
		return !string.IsNullOrEmpty(facebookId) && players.Values.Any(p => p.facebookId == facebookId);
	}

	#endregion
}
