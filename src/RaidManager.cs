using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the state of a raid (an attack on a camp, a colony or another player's stronghold): the
/// kind of attack, the phase (preparing, attacking, over), the time left, the destruction and the
/// stars it gives, the loot there is and what has been taken, the units deployed, lost and killed.
/// The loot there is comes from the defender's storages (the stronghold's buildings that
/// BuildingManager loaded) or from the ocean loot the map gives; the raid's result is saved to the
/// server when it ends.
/// </summary>
public class RaidManager : MonoBehaviour
{
	/// <summary>
	/// A raid for gold and rum (on a camp, a colony or a stronghold) or a brawl match for brawl
	/// points; the other names stand for the first kind.
	/// </summary>
	public enum AttackType
	{
		REGULAR_PVP_BATTLE,
		NORMAL = REGULAR_PVP_BATTLE,
		ORDINARY = REGULAR_PVP_BATTLE,
		VILLAGE = REGULAR_PVP_BATTLE,
		BRAWL_MATCH
	}

	private enum Phase
	{
		Prepare,
		Attacking,
		Retreating,
		Over
	}

	public const string SAVE_RAID_REQUEST = "SaveRaid";

	private static RaidManager s_Instance;

	public static RaidManager Instance
	{
		get { return s_Instance; }
	}

	#region state

	public AttackType _attackType = AttackType.REGULAR_PVP_BATTLE;
	public ColonyData currentColonyData;
	public eColonyDifficulty m_Difficulty = eColonyDifficulty.EASY;

	/// <summary>
	/// Destruction of the defender's buildings in percent (0 to 100).
	/// </summary>
	public int percentagedamage;

	/// <summary>
	/// The stars the raid earned, for the result panel.
	/// </summary>
	public int fillerlevel;

	/// <summary>
	/// The waves survived (boss waves of the tutorial camp).
	/// </summary>
	public int endWaveCounter;

	/// <summary>
	/// Seconds a raid lasts.
	/// </summary>
	public float raidSeconds = 180f;

	private Phase m_Phase = Phase.Prepare;
	private float m_EndTime;
	private bool m_Abandoned;
	private bool m_UnitDeploymentLocked;
	private string m_ServerHash = string.Empty;

	private int m_TotalGold;
	private int m_TotalRum;
	private int m_LootedGold;
	private int m_LootedRum;
	private int m_PaidGold;
	private int m_PaidRum;
	private int m_PendingGold;
	private int m_PendingRum;
	private int m_BrawlPointsTotal;
	private int m_Notoriety;
	private int m_Skulls;

	private int m_BuildingsTotal;

	/// <summary>
	/// The defender's buildings destroyed (walls and traps not counted); the buildings count
	/// themselves as they fall.
	/// </summary>
	public int DestroyedBuildingCount;
	private bool m_MansionDestroyed;

	private readonly Dictionary<UnitTypes, int> m_Deployed = new Dictionary<UnitTypes, int>();
	private readonly Dictionary<UnitTypes, int> m_Lost = new Dictionary<UnitTypes, int>();
	private int m_EnemyUnits;
	private int m_EnemyUnitsKilled;

	private bool m_LastVictory;

	#endregion

	void Awake()
	{
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;
		ToolKit.DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		if (BuildingManager.Instance != null)
			BuildingManager.Instance.onBuildingsLoaded += OnBuildingsLoaded;
	}

	/// <summary>
	/// Loot won on another player's stronghold goes into the player's storages once his own are loaded.
	/// </summary>
	private void OnBuildingsLoaded(bool loaded)
	{
		if (loaded && BuildingManager.Instance.IsPlayersStronghold)
			PayLoot();
	}

	private void PayLoot()
	{
		if (GameManager.Instance == null)
			return;
		if (m_PendingGold > 0)
			GameManager.Instance.AddGold(m_PendingGold, true);
		if (m_PendingRum > 0)
			GameManager.Instance.AddRum(m_PendingRum, true);
		m_PendingGold = 0;
		m_PendingRum = 0;
	}

	void OnDestroy()
	{
		if (s_Instance == this)
			s_Instance = null;
	}

	void Update()
	{
		if (m_Phase == Phase.Attacking && Time.time >= m_EndTime && TutorialAllowsEnd())
			EndRaid();
	}

	#region phases

	/// <summary>
	/// The attack begins: the loot there is is taken from the defender's storages and the timer
	/// starts.
	/// </summary>
	public void BattleStart()
	{
		JSONObject config = LocalGame.DataConfigParams;
		if (config != null && config.HasField("raid_duration_seconds"))
			raidSeconds = Mathf.Max(10f, config.GetField("raid_duration_seconds").f);
		if (config != null && config.HasField("brawl_points"))
			m_BrawlPointsTotal = (int)config.GetField("brawl_points").n;

		m_Phase = Phase.Attacking;
		m_EndTime = Time.time + raidSeconds;
		m_Abandoned = false;
		m_LootedGold = 0;
		m_LootedRum = 0;
		m_PaidGold = 0;
		m_PaidRum = 0;
		DestroyedBuildingCount = 0;
		m_MansionDestroyed = false;
		percentagedamage = 0;
		fillerlevel = 0;
		m_Deployed.Clear();
		m_Lost.Clear();
		m_EnemyUnitsKilled = 0;
		m_EnemyUnits = BaseSoldierAI.EnemyInstances != null ? BaseSoldierAI.EnemyInstances.Count : 0;

		m_BuildingsTotal = 0;
		List<Building> buildings = Building.AllInstances;
		for (int i = 0; buildings != null && i < buildings.Count; i++)
		{
			if (CountsForDestruction(buildings[i]))
				m_BuildingsTotal++;
		}

		// A stronghold's loot is what its storages hold; a camp's or colony's is the one the map gave.
		if (BuildingManager.Instance != null && !IsCampOrColony())
		{
			m_TotalGold = BuildingManager.Instance.GetGoldAmountInStorages();
			m_TotalRum = BuildingManager.Instance.GetRumAmountInStorages();
		}

		// The loot lies in the defender's buildings, shared among them; a hit takes its part.
		int counted = 0;
		for (int i = 0; buildings != null && i < buildings.Count; i++)
		{
			if (!CountsForDestruction(buildings[i]))
				continue;
			buildings[i].RaidableGold = Share(m_TotalGold, counted);
			buildings[i].RaidableRum = Share(m_TotalRum, counted);
			counted++;
		}
	}

	private int Share(int total, int index)
	{
		return total / m_BuildingsTotal + (index < total % m_BuildingsTotal ? 1 : 0);
	}

	private static LevelType CurrentLevelType()
	{
		return GameManager.Instance != null && GameManager.Instance.CurrentLevel != null ? GameManager.Instance.CurrentLevel.LevelType : LevelType.NONE;
	}

	private static bool IsCampOrColony()
	{
		LevelType type = CurrentLevelType();
		return type == LevelType.COLONY || type == LevelType.EVIL_PIRATE_CAMP;
	}

	private static bool CountsForDestruction(Building building)
	{
		return building != null && building.buildingClass != eBuildingClass.WALL && !building.IsDefensiveTrap();
	}

	public bool IsPlayerPrepare()
	{
		return m_Phase == Phase.Prepare;
	}

	public bool IsPlayerAttacking()
	{
		return m_Phase == Phase.Attacking;
	}

	public bool IsRetreating()
	{
		return m_Phase == Phase.Retreating;
	}

	public bool IsRaidOver()
	{
		return m_Phase == Phase.Over;
	}

	public bool IsRaidOverByDestruction()
	{
		return percentagedamage >= 100;
	}

	/// <summary>
	/// The battle is at its end (the raid is over or all is destroyed) and the tutorial lets it end:
	/// the soldiers stop attacking.
	/// </summary>
	public bool CanEndBattle()
	{
		return (IsRaidOver() || IsRaidOverByDestruction()) && TutorialAllowsEnd();
	}

	/// <summary>
	/// The raid may end (the tutorial can hold it open).
	/// </summary>
	private bool TutorialAllowsEnd()
	{
		return TutorialsManager.Instance == null || TutorialsManager.Instance.AllowRaidToEnd();
	}

	/// <summary>
	/// The time the raid has left.
	/// </summary>
	public TimeSpan GetTimeLeft()
	{
		if (m_Phase != Phase.Attacking)
			return m_Phase == Phase.Prepare ? TimeSpan.FromSeconds(raidSeconds) : TimeSpan.Zero;
		return TimeSpan.FromSeconds(Mathf.Max(0f, m_EndTime - Time.time));
	}

	/// <summary>
	/// The player gave up the raid (his units retreat and the raid ends).
	/// </summary>
	public void SetAbandoned(bool abandoned)
	{
		m_Abandoned = abandoned;
		if (abandoned && m_Phase == Phase.Attacking)
		{
			m_Phase = Phase.Retreating;
			EndRaid();
		}
	}

	/// <summary>
	/// The raid ended without any star (lost).
	/// </summary>
	public bool IsLocalUserFailure()
	{
		return m_Phase == Phase.Over && GetStars() == 0;
	}

	private void EndRaid()
	{
		if (m_Phase == Phase.Over)
			return;
		m_Phase = Phase.Over;
		fillerlevel = GetStars();
		SaveRaid();
		if (ReplayManager.Instance != null)
			ReplayManager.Instance.FinishRecord(fillerlevel > 0);
		if (GetInRaidReplay() || GameManager.Instance == null)
			return;

		bool victory = fillerlevel > 0;
		// A spar on the player's own stronghold is practice: it shows its result and pays nothing.
		if (GameManager.Instance.CurrentLevel != null && GameManager.Instance.IsItMe(GameManager.Instance.CurrentLevel.PlayerId))
		{
			ShowResult(victory, 0, 0, 0);
			return;
		}
		int gold = m_LootedGold - m_PaidGold;
		int rum = m_LootedRum - m_PaidRum;
		m_PendingGold += gold;
		m_PendingRum += rum;
		if (BuildingManager.Instance == null || BuildingManager.Instance.IsPlayersStronghold)
			PayLoot();
		int skulls = victory ? GetSkullsWon() : 0;
		GameManager.Instance.SetSkullsEarned(skulls);
		int notoriety = GetNotorietyWon();
		GameManager.Instance.AddNotoriety(notoriety);
		if (LeaderManager.Instance != null && m_Deployed.ContainsKey(LeaderManager.Instance.Leader))
			LeaderManager.Instance.AddXP(percentagedamage);

		HandOnToColonyAndMissions(victory, gold, rum);
		ShowResult(victory, m_LootedGold, m_LootedRum, notoriety);
	}

	/// <summary>
	/// The colony's result (stars, loot, tries; conquered with a star) and the raid's mission stats.
	/// </summary>
	private void HandOnToColonyAndMissions(bool victory, int gold, int rum)
	{
		LevelType type = CurrentLevelType();
		MissionManager.StatsTypes stat = MissionManager.StatsTypes.NONE;
		if (type == LevelType.ENEMY_STRONGHOLD)
			stat = MissionManager.StatsTypes.ENEMIES_RAIDED;
		else if (type == LevelType.EVIL_PIRATE_CAMP)
			stat = MissionManager.StatsTypes.EVIL_PIRATES_RAIDED;
		else if (type == LevelType.COLONY)
			stat = m_Difficulty == eColonyDifficulty.HARD ? MissionManager.StatsTypes.HARD_COLONY_RAIDED
				: m_Difficulty == eColonyDifficulty.MEDIUM ? MissionManager.StatsTypes.MEDIUM_COLONY_RAIDED : MissionManager.StatsTypes.EASY_COLONY_RAIDED;

		if (IsCampOrColony() && !string.IsNullOrEmpty(m_ServerHash))
		{
			ColonyData colony = GameManager.Instance.GetColonyData(Application.loadedLevelName, m_ServerHash, (int)m_Difficulty, true);
			colony.Stars = Mathf.Max(colony.Stars, fillerlevel);
			colony.Percentage = Mathf.Max(colony.Percentage, percentagedamage);
			colony.GoldLooted += gold;
			colony.RumLooted += rum;
			colony.Tries++;
			if (victory)
				GameManager.Instance.ConquerColony(colony);
			else
				GameManager.Instance.RefreshColonyData(colony);
		}
		if (!victory)
			return;
		if (MissionManager.Instance != null)
			MissionManager.Instance.IncStat(stat, 1);
		if (DailyMissionManager.Instance != null)
		{
			if (type == LevelType.ENEMY_STRONGHOLD)
				DailyMissionManager.Instance.IncStat(DailyMissionManager.StatsTypes.ENEMIES_RAIDED, 1);
			else
				DailyMissionManager.Instance.IncStat(DailyMissionManager.StatsTypes.STARS_COLLECTED, fillerlevel);
		}
	}

	/// <summary>
	/// The result window: the naval one after a sea battle, else the conquered panel with the loot taken.
	/// </summary>
	private void ShowResult(bool victory, int gold, int rum, int notoriety)
	{
		if (GUIManager.Instance == null)
			return;
		if (CurrentLevelType() == LevelType.NAVAL)
		{
			GUIManager.Instance.ShowInGamePanel(victory ? PanelContainer.ContainerID.NAVAL_VICTORY : PanelContainer.ContainerID.NAVAL_DEFEAT, true);
			return;
		}
		UIPanel panel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.COLONY_CONQUERED, true);
		PanelConquered conquered = panel != null ? panel.GetComponent<PanelConquered>() : null;
		if (conquered == null)
			return;
		conquered.SetTitle(Language.Get(victory ? "VICTORY" : "DEFEAT"), victory ? Color.green : Color.red);
		conquered.SetCurrencyLabels(gold, rum);
		if (notoriety != 0)
			conquered.SetNotorietyAmount(notoriety);
		else
			conquered.SetNoNotoriety();
		if (IsCampOrColony())
			conquered.HideGoldflow();
		else
			conquered.SetGoldFlowAmount(Mathf.RoundToInt(100f * gold / GetLootGoldTotal()));
		conquered.winstate(victory);
	}

	/// <summary>
	/// After the result: the raid is done, the next one starts from preparing.
	/// </summary>
	public void NextRaidBasedOnVictory(bool victory)
	{
		m_LastVictory = victory;
		m_Phase = Phase.Prepare;
		m_Abandoned = false;
		m_UnitDeploymentLocked = false;
	}

	public bool LastRaidWon
	{
		get { return m_LastVictory; }
	}

	/// <summary>
	/// Whether the raid is one of the replays.
	/// </summary>
	public bool GetInRaidReplay()
	{
		return ReplayManager.Instance != null && ReplayManager.Instance.IsPlayingPlayback();
	}

	/// <summary>
	/// The last day of the running event.
	/// </summary>
	public bool IsActiveLastDay()
	{
		if (GameManager.Instance == null)
			return false;
		DateTime end = GameManager.Instance.GetEventEndTime();
		DateTime now = NetworkManager.GetServerTime();
		return end > now && (end - now).TotalDays <= 1.0;
	}

	/// <summary>
	/// The colony attacked: its data (from the colonies the server sent) and difficulty.
	/// </summary>
	public void SetServerHash(string colonyId)
	{
		m_ServerHash = colonyId ?? string.Empty;
		currentColonyData = null;
		if (GameManager.Instance != null && GameManager.Instance.GetColoniesData() != null)
		{
			currentColonyData = GameManager.Instance.GetColoniesData().Find(c => c.ColonyId == m_ServerHash || c.Id == m_ServerHash);
		}
		if (currentColonyData != null)
			m_Difficulty = currentColonyData.Difficulty;
	}

	/// <summary>
	/// Saves the raid's result to the server.
	/// </summary>
	public void SaveRaid()
	{
		if (NetworkManager.Instance == null || GameManager.Instance == null)
			return;

		JSONObject result = new JSONObject(JSONObject.Type.OBJECT);
		result.AddField("attack_type", _attackType.ToString());
		result.AddField("colony", m_ServerHash);
		result.AddField("defender", GameManager.Instance.CurrentLevel != null ? GameManager.Instance.CurrentLevel.PlayerId : string.Empty);
		result.AddField("destruction", percentagedamage);
		result.AddField("stars", GetStars());
		result.AddField("gold", m_LootedGold);
		result.AddField("rum", m_LootedRum);
		result.AddField("abandoned", m_Abandoned);
		result.AddField("over", m_Phase == Phase.Over);
		JSONObject lost = new JSONObject(JSONObject.Type.OBJECT);
		foreach (KeyValuePair<UnitTypes, int> pair in m_Lost)
			lost.AddField(pair.Key.ToString(), pair.Value);
		result.AddField("lost_units", lost);

		Hashtable parameters = new Hashtable();
		parameters.Add("playerID", GameManager.Instance.GetPlayerId());
		parameters.Add("result", result.Print(false));
		NetworkManager.Instance.Send_Request2(new ServerRequest(SAVE_RAID_REQUEST, parameters, null, false));
	}

	#endregion

	#region destruction and stars

	public void BuildingDestroyed(Building building)
	{
		if (!CountsForDestruction(building))
			return;

		if (building.buildingType == eBuildingType.MANSION)
			m_MansionDestroyed = true;
		if (building.buildingClass == eBuildingClass.DEFENCE && MissionManager.Instance != null)
			MissionManager.Instance.IncStat(MissionManager.StatsTypes.TOWERS_DESTROYED, 1);
		if (DailyMissionManager.Instance != null && !GetInRaidReplay())
		{
			DailyMissionManager.Instance.IncStat(DailyMissionManager.StatsTypes.BUILDINGS_DESTROYED, 1);
			if (LeaderManager.Instance != null && m_Deployed.ContainsKey(LeaderManager.Instance.Leader))
				DailyMissionManager.Instance.BuildingDestroyedWithLeader(LeaderManager.Instance.Leader, 1);
		}
		percentagedamage = m_BuildingsTotal > 0 ? Mathf.Min(100, Mathf.FloorToInt(100f * DestroyedBuildingCount / m_BuildingsTotal)) : 0;

		if (percentagedamage >= 100 && m_Phase == Phase.Attacking && TutorialAllowsEnd())
			EndRaid();
	}

	/// <summary>
	/// Destruction in percent.
	/// </summary>
	public float GetDestructionPercentage()
	{
		return percentagedamage;
	}

	/// <summary>
	/// Stars: one for half the buildings, one for the mansion, one for all.
	/// </summary>
	public int GetStars()
	{
		int stars = 0;
		if (percentagedamage >= 50)
			stars++;
		if (m_MansionDestroyed)
			stars++;
		if (percentagedamage >= 100)
			stars++;
		return stars;
	}

	#endregion

	#region loot

	/// <summary>
	/// The loot of the ocean (map) target attacked.
	/// </summary>
	public void populateOceanLoot(int gold, int rum)
	{
		m_TotalGold = gold;
		m_TotalRum = rum;
		m_LootedGold = 0;
		m_LootedRum = 0;
	}

	public void AddLootedGold(int amount)
	{
		m_LootedGold += Mathf.Max(0, amount);
	}

	public void AddLootedRum(int amount)
	{
		m_LootedRum += Mathf.Max(0, amount);
	}

	public void CollectGold(int amount)
	{
		AddLootedGold(amount);
		m_PaidGold += Mathf.Max(0, amount);
		if (GameManager.Instance != null)
			GameManager.Instance.AddGold(amount, false);
	}

	public void CollectRum(int amount)
	{
		AddLootedRum(amount);
		m_PaidRum += Mathf.Max(0, amount);
		if (GameManager.Instance != null)
			GameManager.Instance.AddRum(amount, false);
	}

	/// <summary>
	/// Gold still to loot.
	/// </summary>
	public int GetGoldLeftToLoot()
	{
		return Mathf.Max(0, m_TotalGold - m_LootedGold);
	}

	/// <summary>
	/// Rum still to loot.
	/// </summary>
	public int GetRumLeftToLoot()
	{
		return Mathf.Max(0, m_TotalRum - m_LootedRum);
	}

	/// <summary>
	/// All the gold there was to loot (at least 1, as the share's divisor).
	/// </summary>
	public int GetLootGoldTotal()
	{
		return Mathf.Max(1, m_TotalGold);
	}

	public int GetLootRumTotal()
	{
		return Mathf.Max(1, m_TotalRum);
	}

	/// <summary>
	/// Brawl points still to win: the part the stars not yet earned give.
	/// </summary>
	public int GetBrawlPointsLeft()
	{
		return Mathf.Max(0, m_BrawlPointsTotal - GetBrawlPointsWon());
	}

	public int GetBrawlPointsTotal()
	{
		return Mathf.Max(1, m_BrawlPointsTotal);
	}

	/// <summary>
	/// Brawl points won with the stars earned.
	/// </summary>
	public int GetBrawlPointsWon()
	{
		switch (GetStars())
		{
			case 1: return GetBrawlLoot1Stars();
			case 2: return GetBrawlLoot2Stars();
			case 3: return GetBrawlLoot3Stars();
			default: return 0;
		}
	}

	public int GetBrawlLoot1Stars()
	{
		return m_BrawlPointsTotal / 3;
	}

	public int GetBrawlLoot2Stars()
	{
		return m_BrawlPointsTotal * 2 / 3;
	}

	public int GetBrawlLoot3Stars()
	{
		return m_BrawlPointsTotal;
	}

	/// <summary>
	/// Notoriety the raid gives: one for each percent of destruction past the first star.
	/// </summary>
	public int GetNotorietyWon()
	{
		m_Notoriety = GetStars() > 0 ? percentagedamage / 10 + GetStars() : 0;
		return m_Notoriety;
	}

	/// <summary>
	/// Skulls won: one for each star.
	/// </summary>
	public int GetSkullsWon()
	{
		m_Skulls = GetStars();
		return m_Skulls;
	}

	#endregion

	#region units

	public void UnitCreated(UnitTypes type)
	{
		// On a camp or a colony the raid begins with the first unit deployed.
		if (m_Phase == Phase.Prepare && IsCampOrColony())
			BattleStart();
		int count;
		m_Deployed.TryGetValue(type, out count);
		m_Deployed[type] = count + 1;
	}

	/// <summary>
	/// A unit of the player fell.
	/// </summary>
	public void DecrementSoldierUnit(UnitTypes type)
	{
		int count;
		m_Lost.TryGetValue(type, out count);
		m_Lost[type] = count + 1;

		if (m_Phase == Phase.Attacking && BaseSoldierAI.PlayerInstances != null && BaseSoldierAI.PlayerInstances.Count <= 1 && m_UnitDeploymentLocked && TutorialAllowsEnd())
			EndRaid();
	}

	public Dictionary<UnitTypes, int> GetLostUnits()
	{
		return new Dictionary<UnitTypes, int>(m_Lost);
	}

	public void DecrementEnemyUnit(BaseSoldierAI unit)
	{
		m_EnemyUnits = Mathf.Max(0, m_EnemyUnits - 1);
	}

	public int NumEnemyUnitsKilled
	{
		get { return m_EnemyUnitsKilled; }
	}

	public void KillEnemyUnit(int killed)
	{
		m_EnemyUnitsKilled = Mathf.Max(m_EnemyUnitsKilled, killed);
	}

	public bool IsUnitDeploymentLocked
	{
		get { return m_UnitDeploymentLocked; }
	}

	public void SetLockUnitDeployment()
	{
		m_UnitDeploymentLocked = true;
	}

	public void SetUnlockUnitDeployment()
	{
		m_UnitDeploymentLocked = false;
	}

	public void ResetUnitDeployment()
	{
		m_UnitDeploymentLocked = false;
		m_Deployed.Clear();
	}

	#endregion

	#region tutorial camp

	/// <summary>
	/// The tutorial's second camp is about to load: a new raid is prepared.
	/// </summary>
	public void OnLoadTutorialLevel02()
	{
		m_Phase = Phase.Prepare;
		endWaveCounter = 0;
	}

	/// <summary>
	/// The tutorial's second camp has loaded: its raid begins.
	/// </summary>
	public void OnLoadedTutorialLevel02()
	{
		BattleStart();
	}

	/// <summary>
	/// The next boss wave of the tutorial camp starts.
	/// </summary>
	public void OnNextBossWaveStart()
	{
		endWaveCounter++;
		m_EndTime = Time.time + raidSeconds;
	}

	#endregion
}
