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
	/// Raised when the player's glory (notoriety) changes.
	/// </summary>
	internal static Action PlayerGloryUpdated;

	/// <summary>
	/// Raised when a player gets a gift from this player, and when the daily gifts are reset.
	/// </summary>
	internal static Action OnShowGift;

	internal static Action OnHideGift;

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
	private DateTime leagueTime = DateTime.MinValue;
	private bool leagueRewardsToShow;
	private int lastChatMessageId;
	private int lastChatNumber;
	private string lastTribeMessageId = string.Empty;
	private string viewedTribeId = string.Empty;
	private string targetPlayerName = string.Empty;
	private int bufferedCurrency;
	private NetworkManager.SyncLocks syncLock = NetworkManager.SyncLocks.NONE;
	private readonly List<string> pendingGangRequests = new List<string>();
	private readonly List<string> giftedPlayers = new List<string>();
	private readonly List<string> completedMissions = new List<string>();
	private readonly List<string> completedPveLevels = new List<string>();
	private readonly List<string> completedRuneEncounters = new List<string>();
	private readonly List<string> usedConsumables = new List<string>();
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

	/* rating prompt state (UniRate listener) */
	internal bool ShouldRate;
	internal bool Victory;
	internal bool ShowPopup;
	internal int SessionCounter;
	internal int PopUpCounter;
	internal int LevelCriterion;
	internal bool IsFirstLogin = true;

	/// <summary>
	/// Reads the part's own fields from the loaded player record.
	/// </summary>
	private void ReadPartFields(JSONObject playerObject)
	{
		int value = 0;
		if (playerObject.GetField(ref value, "notoriety", 0)) playerData.Notoriety = value;
		if (playerObject.GetField(ref value, "wall_level", 1)) wallLevel = value;
		if (playerObject.GetField(ref value, "planks", 0)) planks = value;
		if (playerObject.GetField(ref value, "event_currency", 0)) eventCurrency = value;
		if (playerObject.GetField(ref value, "event_currency_total", 0)) eventCurrencyTotal = value;
		if (playerObject.GetField(ref value, "mini_ships", 0)) miniShipCount = value;
		if (playerObject.GetField(ref value, "missions_total", 0)) missionCountTotal = value;
		if (playerObject.GetField(ref value, "trophies", 0)) trophies = value;
		if (playerObject.GetField(ref value, "rank", 0)) rank = value;
		if (playerObject.GetField(ref value, "max_rank", 0)) maxRank = value;
		if (playerObject.GetField(ref value, "area", -1)) inGameArea = value;
		if (playerObject.GetField(ref value, "area_level", 0)) inGameAreaLevel = value;
		if (playerObject.GetField(ref value, "brawl_points", 0)) brawlPoints = value;
		if (playerObject.GetField(ref value, "top_tier", 0)) lastSeasonStatsTopTier = value;
		if (playerObject.GetField(ref value, "sessions", 0)) gameSessionCounter = value;
		JSONObject leagueNode = playerObject.GetField("league_end");
		if (leagueNode && leagueNode.IsString)
		{
			leagueTime = ParseDate(leagueNode.str);
		}
		ReadList(playerObject, "missions_done", completedMissions);
		ReadList(playerObject, "pve_done", completedPveLevels);
		ReadList(playerObject, "runes_done", completedRuneEncounters);
		ReadList(playerObject, "consumables_used", usedConsumables);
		ReadList(playerObject, "gifted", giftedPlayers);
		gameSessionCounter++;
	}

	private static void ReadList(JSONObject playerObject, string field, List<string> list)
	{
		list.Clear();
		JSONObject node = playerObject.GetField(field);
		if (!node || node.list == null)
		{
			return;
		}
		for (int i = 0; i < node.list.Count; i++)
		{
			if (node.list[i] && node.list[i].IsString)
			{
				list.Add(node.list[i].str);
			}
		}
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
		playerInfo.AddField("top_tier", lastSeasonStatsTopTier);
		playerInfo.AddField("sessions", gameSessionCounter);
		playerInfo.AddField("league_end", leagueTime.ToString(new CultureInfo("en-US")));
		WriteList(playerInfo, "missions_done", completedMissions);
		WriteList(playerInfo, "pve_done", completedPveLevels);
		WriteList(playerInfo, "runes_done", completedRuneEncounters);
		WriteList(playerInfo, "consumables_used", usedConsumables);
		WriteList(playerInfo, "gifted", giftedPlayers);
	}

	private static void WriteList(JSONObject playerInfo, string field, List<string> list)
	{
		JSONObject node = new JSONObject(JSONObject.Type.ARRAY);
		for (int i = 0; i < list.Count; i++)
		{
			node.Add(list[i]);
		}
		playerInfo.AddField(field, node);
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
	internal string dnf()
	{
		return viewedTribeId;
	}

	internal void dnf(string tribeId)
	{
		viewedTribeId = tribeId ?? string.Empty;
	}

	/// <summary>
	/// True when the player leads or officers the tribe: such players may add members.
	/// </summary>
	internal bool kaq()
	{
		TribeBasicInfo tribe = GetMyTribe();
		return !string.IsNullOrEmpty(GetTribeId()) && tribe != null
			&& (tribe.role == BaseTribePanel.TribeRole.LEADER || tribe.role == BaseTribePanel.TribeRole.OFFICER);
	}

	internal void LeaveGang(string gangId)
	{
		if (GetTribeId() != gangId)
		{
			return;
		}
		playerData.setTribeId(string.Empty);
		playerData.setTribeName(string.Empty);
		playerData.setTribeLevel(0);
		playerData.setMyTribeInfo(null);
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

	internal List<string> GetPendingRequests()
	{
		return pendingGangRequests;
	}

	/// <summary>
	/// Drops the pending join requests for the tribe the player now belongs to and tells the
	/// panels that the list changed.
	/// </summary>
	internal void ProcessPendingRequests()
	{
		string tribeId = GetTribeId();
		if (!string.IsNullOrEmpty(tribeId))
		{
			pendingGangRequests.Clear();
		}
		else
		{
			List<string> invitations = GetGangInvitations();
			pendingGangRequests.RemoveAll(id => invitations.Contains(id));
		}
		if (PedingRequestsChanged != null)
		{
			PedingRequestsChanged();
		}
	}

	internal bool IsConsumerPlayer(string playerId)
	{
		return !IsItMe(playerId) && IsFriend(playerId);
	}

	internal bool IsUserIDFriendOwner(string playerId)
	{
		return IsItMe(playerId) || IsFriend(playerId);
	}

	internal List<string> GetFriendIds()
	{
		return players.Keys.ToList();
	}

	internal void AddFriend(string playerId, string message)
	{
		SendFriendRequest(playerId, message);
	}

	internal bool IsPlayerGifted(string playerId)
	{
		return giftedPlayers.Contains(playerId);
	}

	internal void ShowTribeMessage(string messageId)
	{
		lastTribeMessageId = messageId;
		SetMessagesLastSeenTime(NetworkManager.UTCNow);
	}

	internal void SetLastChatMessageId(int id)
	{
		lastChatMessageId = id;
	}

	internal void SetLastChatNumber(int id)
	{
		lastChatNumber = id;
	}

	internal void SetSyncLocked(NetworkManager.SyncLocks locks)
	{
		syncLock = locks;
	}

	#endregion

	#region notoriety and ranks

	internal int GetNotoriety()
	{
		return playerData.Notoriety;
	}

	internal void SetNotoriety(int value)
	{
		playerData.Notoriety = value;
		SavePlayerData(false);
		if (PlayerGloryUpdated != null)
		{
			PlayerGloryUpdated();
		}
	}

	internal int Rank
	{
		get { return rank; }
		set
		{
			rank = value;
			if (rank > maxRank)
			{
				maxRank = rank;
			}
		}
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

	internal void SetLeagueRewardsToShow(bool show)
	{
		leagueRewardsToShow = show;
	}

	#endregion

	#region gold, rum and skulls

	private int GetGoldCapacity()
	{
		if (BuildingManager.Instance == null)
		{
			return 0;
		}
		return BuildingManager.Instance.GetGoldAmountInStorages() + BuildingManager.Instance.GetGoldStorageSpace();
	}

	private int GetRumCapacity()
	{
		if (BuildingManager.Instance == null)
		{
			return 0;
		}
		return BuildingManager.Instance.GetRumAmountInStorages() + BuildingManager.Instance.GetRumStorageSpace();
	}

	internal int kbk()
	{
		return GetGoldCapacity();
	}

	internal int dmn()
	{
		return GetRumCapacity();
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
	/// Gold bought in the pearl shop: a scalable ship delivery fills the storages and keeps what
	/// does not fit, a fixed one fills the storages only.
	/// </summary>
	internal int AddGold(int amount, ChangePearlCurrency change)
	{
		return AddGold(amount, change == ChangePearlCurrency.ShipScalable);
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
			if (value > eventCurrency)
			{
				eventCurrencyTotal += value - eventCurrency;
			}
			eventCurrency = Mathf.Max(0, value);
			SavePlayerData(false);
			CacheUpdateFrame = UnityEngine.Time.frameCount;
		}
	}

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

	internal int RumBonus
	{
		get { return Mathf.RoundToInt(GetRumBuildingBonus() * 100f); }
		set { ActivateRumBuildingBonus(value); }
	}

	internal void SetNewShieldDuration(int hours)
	{
		ExtendShield(hours);
	}

	/// <summary>
	/// Own shield: a shielded player may not raid anyone, whoever the target is.
	/// </summary>
	internal bool IsShielded(string targetId)
	{
		return !IsItMe(targetId) && GetShieldEndDate() > NetworkManager.UTCNow;
	}

	#endregion
}
