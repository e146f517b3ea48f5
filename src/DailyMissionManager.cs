using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Token: 0x020003F5 RID: 1013
public class DailyMissionManager : MonoBehaviour
{
	// Token: 0x17000AA3 RID: 2723
	// (get) Token: 0x06002298 RID: 8856 RVA: 0x000F73F5 File Offset: 0x000F55F5
	public static DailyMissionManager Instance
	{
		get
		{
			return DailyMissionManager.sInstance;
		}
	}

	// Token: 0x06002299 RID: 8857 RVA: 0x000F73FC File Offset: 0x000F55FC
	private void GenerateSingleton()
	{
		// A second manager (for example from a scene reload) destroys its own GameObject, so only
		// the first instance survives and keeps receiving events.
		if (DailyMissionManager.sInstance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		ToolKit.DontDestroyOnLoad(base.gameObject);
		DailyMissionManager.sInstance = this;
	}

	// Token: 0x0600229A RID: 8858 RVA: 0x000F7425 File Offset: 0x000F5625
	public void SetUpdateDelay(int iDelay)
	{
		// The value is read as whole seconds; SaveData compares against this span. The default
		// span is 3 seconds.
		this.mGlobalUpdateSaveTick = new TimeSpan(0, 0, iDelay);
	}

	// Token: 0x17000AA4 RID: 2724
	// (get) Token: 0x0600229B RID: 8859 RVA: 0x000F7435 File Offset: 0x000F5635
	public int SWAP_SKULL_COST
	{
		get
		{
			return this.mSwapCost;
		}
	}

	// Token: 0x17000AA5 RID: 2725
	// (get) Token: 0x0600229C RID: 8860 RVA: 0x000F743D File Offset: 0x000F563D
	public int MAX_AMOUNT_OF_DAILY_MISSIONS
	{
		get
		{
			return this.mDailyMissionMaxCount;
		}
	}

	// Token: 0x17000AA6 RID: 2726
	// (get) Token: 0x0600229D RID: 8861 RVA: 0x000F7445 File Offset: 0x000F5645
	public int CompletedAchievements
	{
		get
		{
			return this.mCompletedAchievements;
		}
	}

	// Token: 0x17000AA7 RID: 2727
	// (get) Token: 0x0600229E RID: 8862 RVA: 0x000F744D File Offset: 0x000F564D
	public int CompletedDailyMissions
	{
		get
		{
			return this.mCompletedDailyMissions;
		}
	}

	// Token: 0x17000AA8 RID: 2728
	// (get) Token: 0x0600229F RID: 8863 RVA: 0x000F7455 File Offset: 0x000F5655
	public bool DoneLoading
	{
		get
		{
			return this.mDoneLoading;
		}
	}

	// Token: 0x17000AA9 RID: 2729
	// (get) Token: 0x060022A0 RID: 8864 RVA: 0x000F745D File Offset: 0x000F565D
	// (set) Token: 0x060022A1 RID: 8865 RVA: 0x000F7465 File Offset: 0x000F5665
	public bool LoadingNewMission
	{
		get
		{
			return this.mRequestingMission;
		}
		// Clearing the request flag also clears NewMissionLoaded, so a finished load is reported
		// only while a request is still open.
		set
		{
			if (!value)
			{
				this.mMissionDone = false;
			}
			this.mRequestingMission = value;
		}
	}

	// Token: 0x17000AAA RID: 2730
	// (get) Token: 0x060022A2 RID: 8866 RVA: 0x000F7477 File Offset: 0x000F5677
	public bool NewMissionLoaded
	{
		get
		{
			return this.mMissionDone;
		}
	}

	// Token: 0x17000AAB RID: 2731
	// (get) Token: 0x060022A3 RID: 8867 RVA: 0x000F747F File Offset: 0x000F567F
	public List<BaseDailyMission> CurrentDailyMissions
	{
		get
		{
			return this.mMissionDatas;
		}
	}

	// Token: 0x17000AAC RID: 2732
	// (get) Token: 0x060022A4 RID: 8868 RVA: 0x000F7487 File Offset: 0x000F5687
	// (set) Token: 0x060022A5 RID: 8869 RVA: 0x000F748F File Offset: 0x000F568F
	public DateTime NextTimeCardExpected
	{
		get
		{
			return this.mLastCheckTimer;
		}
		set
		{
			this.mLastCheckTimer = value;
		}
	}

	// Token: 0x060022A6 RID: 8870 RVA: 0x000F7498 File Offset: 0x000F5698
	private void OnApplicationQuit()
	{
		DailyMissionManager.sIsQuiting = true;
	}

	// Token: 0x060022A7 RID: 8871 RVA: 0x000F74A0 File Offset: 0x000F56A0
	private void Awake()
	{
		Debug.LogWarning("Checking Daily Missions if ready");
		this.GenerateSingleton();
		// Mission loading waits for the player to load, because the requests below need the user
		// ID.
		GameManager.onPlayerLoaded += this.InitializeMissions;
		// This is the starting point for the save throttle in SaveData.
		this.mGlobalUpdateSaveTimer = NetworkManager.GetServerTime();
	}

	// Token: 0x060022A8 RID: 8872 RVA: 0x000F74D1 File Offset: 0x000F56D1
	private void InitializeMissions()
	{
		base.StartCoroutine(this.DownloadDailyMissionList());
	}

	// Token: 0x060022A9 RID: 8873 RVA: 0x000F74E0 File Offset: 0x000F56E0
	private IEnumerator DownloadDailyMissionList()
	{
		// The config requests go out at once, while the mission lists wait until buildings have
		// loaded.
		this.mDoneLoading = false;
		NetworkManager.Instance.Send_Request2(new GetVariableRequest("daily_mission_swap_cost", new Action<string>(this.OnLoadConfig), true));
		NetworkManager.Instance.Send_Request2(new GetVariableRequest("daily_mission_max_count", new Action<string>(this.OnLoadConfig), true));
		// The building manager may not exist yet when the player loads, so the coroutine waits a
		// frame at a time until it appears.
		while (BuildingManager.Instance == null)
		{
			yield return null;
		}
		BuildingManager.Instance.onBuildingsLoaded += this.CreateNecessaryData;
	}

	// Token: 0x060022AA RID: 8874 RVA: 0x000F74FC File Offset: 0x000F56FC
	private void CreateNecessaryData(bool loaded)
	{
		// Without a lighthouse, a fixed local pool is written under "daily_missions_local",
		// replacing any saved copy. Each entry gives type, required value, reward, weight and
		// rarity.
		if (!BuildingManager.Instance.HasLighthouse())
		{
			if (LocalDB.HasKey("daily_missions_local"))
			{
				LocalDB.DeleteKey("daily_missions_local");
			}
			JSONObject jsonobject = new JSONObject();
			// The keys are negative numbers, so they cannot match the ids the server hands out.
			jsonobject.AddField("-1", this.PrepareLocalMissionString("RAID_PVE", 6, 2, 65, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.COMMON));
			jsonobject.AddField("-2", this.PrepareLocalMissionString("RAID_PVE", 9, 5, 35, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.UNCOMMON));
			jsonobject.AddField("-3", this.PrepareLocalMissionString("RAID_PLAYERS", 2, 2, 65, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.COMMON));
			jsonobject.AddField("-4", this.PrepareLocalMissionString("RAID_PLAYERS", 4, 5, 35, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.UNCOMMON));
			jsonobject.AddField("-5", this.PrepareLocalMissionString("REPAIR_LIGHTHOUSE", 1, 10, 25, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.EPIC));
			jsonobject.AddField("-6", this.PrepareLocalMissionString("UPGRADE_MANSION", 1, 5, 25, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.RARE));
			jsonobject.AddField("-7", this.PrepareLocalMissionString("GIVE_GIFTS", 6, 2, 65, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.COMMON));
			jsonobject.AddField("-8", this.PrepareLocalMissionString("GIVE_GIFTS", 12, 5, 35, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.UNCOMMON));
			jsonobject.AddField("-9", this.PrepareLocalMissionString("DESTROY_BUILDINGS", 30, 2, 65, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.COMMON));
			jsonobject.AddField("-10", this.PrepareLocalMissionString("DESTROY_BUILDINGS", 60, 5, 35, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.UNCOMMON));
			LocalDB.SaveString("daily_missions_local", jsonobject.Print(false));
		}
		NetworkManager.Instance.Send_Request(new GetCurrentDailyMissionsRequest(GameManager.Instance.GetPlayerId(), new Action<string>(this.OnLoadMissionsList), false));
		NetworkManager.Instance.Send_Request(new GetDailyMissionListRequest(GameManager.Instance.GetPlayerId(), new Action<string>(this.OnDailyMissionsLoaded), false));
		// The handler unsubscribes itself, so a later buildings-loaded event will not send the
		// requests again.
		BuildingManager.Instance.onBuildingsLoaded -= this.CreateNecessaryData;
	}

	// Token: 0x060022AB RID: 8875 RVA: 0x000F76E0 File Offset: 0x000F58E0
	private void OnLoadConfig(string data)
	{
		JSONObject jsonobject = new JSONObject(data, -2, false, false);
		// A response missing either field, or with a null value, leaves the defaults (swap cost 5,
		// max count 4) unchanged.
		if (jsonobject.HasField("var_name") && jsonobject.HasField("var_value") && !jsonobject["var_value"].IsNull)
		{
			if (jsonobject["var_name"].str == "daily_mission_swap_cost")
			{
				// The number is truncated toward zero, so a value of 5.9 gives a cost of 5.
				this.mSwapCost = (int)jsonobject["var_value"].n;
			}
			if (jsonobject["var_name"].str == "daily_mission_max_count")
			{
				this.mDailyMissionMaxCount = (int)jsonobject["var_value"].n;
			}
		}
	}

	// Token: 0x060022AC RID: 8876 RVA: 0x000F77A8 File Offset: 0x000F59A8
	private JSONObject PrepareLocalMissionString(string type, int reqVal, int reward, int weight, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity rarity)
	{
		JSONObject jsonobject = new JSONObject();
		// The id is left empty; the server's UpdateDailyMission reply fills it in (see
		// OnLoadAddedMission).
		jsonobject.AddField("id", string.Empty);
		jsonobject.AddField("subtype", type);
		jsonobject.AddField("value", reqVal);
		jsonobject.AddField("reward", reward);
		jsonobject.AddField("weight", weight);
		jsonobject.AddField("rarity", rarity.ToString());
		return jsonobject;
	}

	// Token: 0x060022AD RID: 8877 RVA: 0x000F7807 File Offset: 0x000F5A07
	public void TutorialEnded()
	{
		// The coroutine is created here but never started, so this call does not run its body.
		this.DownloadDailyMissionList();
		if (this.mMissionDatas != null)
		{
			if (this.mMissionDatas.Count > 0)
			{
				this.ClearLoadedMissions();
			}
			BaseDailyMission baseDailyMission = null;
			// These entries have no "visible" field, so GetMissionFromJSON builds them hidden.
			// Setting DailyMissionModified makes SaveData send them to the server.
			this.GetMissionFromJSON(this.PrepareLocalMissionString("REPAIR_LIGHTHOUSE", 1, 10, 25, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.EPIC), ref baseDailyMission);
			baseDailyMission.DailyMissionModified = true;
			this.mMissionDatas.Add(baseDailyMission);
			this.GetMissionFromJSON(this.PrepareLocalMissionString("UPGRADE_MANSION", 1, 5, 25, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.RARE), ref baseDailyMission);
			baseDailyMission.DailyMissionModified = true;
			this.mMissionDatas.Add(baseDailyMission);
			this.GetMissionFromJSON(this.PrepareLocalMissionString("RAID_PVE", 9, 5, 35, BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.UNCOMMON), ref baseDailyMission);
			baseDailyMission.DailyMissionModified = true;
			this.mMissionDatas.Add(baseDailyMission);
			this.SaveData();
		}
		this.CheckDailyMissions();
	}

	// Token: 0x060022AE RID: 8878 RVA: 0x000F7840 File Offset: 0x000F5A40
	public void IncStat(DailyMissionManager.StatsTypes type, int val)
	{
		// Progress is ignored while main tutorials remain, so tutorial actions do not count toward
		// missions.
		if (TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
		{
			return;
		}
		for (int i = 0; i < this.mMissionDatas.Count; i++)
		{
			BaseDailyMission baseDailyMission = this.mMissionDatas[i];
			switch (type)
			{
			// TUTORIAL_COMPLETED and any type without a case still reach the check and save below
			// without changing progress.
			case DailyMissionManager.StatsTypes.TUTORIAL_COMPLETED:
				break;
			case DailyMissionManager.StatsTypes.GOLD_COLLECTED:
				baseDailyMission.AddGoldCollected(val);
				break;
			case DailyMissionManager.StatsTypes.RUM_COLLECTED:
				baseDailyMission.AddRumCollected(val);
				break;
			case DailyMissionManager.StatsTypes.ENEMIES_RAIDED:
				baseDailyMission.PlayerRaided(val);
				break;
			case DailyMissionManager.StatsTypes.STARS_COLLECTED:
				baseDailyMission.PveStarsGained(val);
				break;
			case DailyMissionManager.StatsTypes.UNITS_UPGRADED:
				baseDailyMission.AddUnitUpgraded(val);
				break;
			case DailyMissionManager.StatsTypes.UNITS_TRAINED:
				baseDailyMission.AddUnitTrained(UnitTypes.NONE, val);
				break;
			case DailyMissionManager.StatsTypes.BUILDINGS_DESTROYED:
				// This adds one destroyed building per call, whatever val is.
				baseDailyMission.AddBuildingDestroyed(UnitTypes.NONE, 1);
				break;
			case DailyMissionManager.StatsTypes.GIFTS_GIVEN:
				baseDailyMission.PlayerGifted(val);
				break;
			}
		}
		// The check runs before the save, so the HUD count reflects this event right away.
		this.CheckDailyMissions();
		this.SaveData();
	}

	// Token: 0x060022AF RID: 8879 RVA: 0x000F7950 File Offset: 0x000F5B50
	public void CheckDailyMissions()
	{
		this.mCompletedAchievements = MissionManager.Instance.GetCompletedMissionCount();
		this.mCompletedDailyMissions = this.GetCompletedDailyMissionCount();
		// The HUD panel may be missing in some scenes; in that case the counts are still stored.
		HUDPanel hudpanel = UnityEngine.Object.FindObjectOfType<HUDPanel>();
		if (hudpanel)
		{
			hudpanel.ShowMissionIndicator(this.mCompletedAchievements + this.mCompletedDailyMissions);
		}
	}

	// Token: 0x060022B0 RID: 8880 RVA: 0x000F7994 File Offset: 0x000F5B94
	public int GetCompletedDailyMissionCount()
	{
		int num = 0;
		for (int i = 0; i < this.mMissionDatas.Count; i++)
		{
			BaseDailyMission baseDailyMission = this.mMissionDatas[i];
			// Hidden missions count the same as completed ones here.
			if (!baseDailyMission.DailyMissionVisible)
			{
				num++;
			}
			else if (baseDailyMission.DailyMissionCompleted)
			{
				num++;
			}
		}
		return num;
	}

	// Token: 0x060022B1 RID: 8881 RVA: 0x000F79E9 File Offset: 0x000F5BE9
	public void UnitCreated(UnitTypes unitType, int iTotalCount)
	{
		for (int i = 0; i < this.mMissionDatas.Count; i++)
		{
			BaseDailyMission baseDailyMission = this.mMissionDatas[i];
			baseDailyMission.AddUnitTrained(unitType, iTotalCount);
		}
		this.SaveData();
	}

	// Token: 0x060022B2 RID: 8882 RVA: 0x000F7A0C File Offset: 0x000F5C0C
	public void BuildingDestroyedWithLeader(UnitTypes unitType, int iTotalCount)
	{
		for (int i = 0; i < this.mMissionDatas.Count; i++)
		{
			BaseDailyMission baseDailyMission = this.mMissionDatas[i];
			baseDailyMission.AddBuildingDestroyedWithLeader(unitType, iTotalCount);
		}
		this.SaveData();
	}

	// Token: 0x060022B3 RID: 8883 RVA: 0x000F7A5C File Offset: 0x000F5C5C
	public void UseConsumable(PowerupType type, int use_time)
	{
		for (int i = 0; i < this.mMissionDatas.Count; i++)
		{
			BaseDailyMission baseDailyMission = this.mMissionDatas[i];
			baseDailyMission.AddConsumableUsed(type, use_time);
		}
		this.SaveData();
	}

	// Token: 0x060022B4 RID: 8884 RVA: 0x000F7AA6 File Offset: 0x000F5CA6
	public void CollectMission(BaseDailyMission instance)
	{
		// Collecting a mission that is not complete does nothing, so the reward cannot be paid
		// early.
		if (!instance.DailyMissionCompleted)
		{
			return;
		}
		// The mission is removed and the gems are paid locally before the server confirms the
		// removal.
		this.mMissionDatas.Remove(instance);
		GameManager instance2 = GameManager.Instance;
		instance2.SetGems(instance2.GetGems() + instance.Rarity._reward);
		GameManager instance3 = GameManager.Instance;
		instance3.SetMissionCountTotal(instance3.GetMissionCountTotal() + 1);
		EventManager.Instance.AddAPIEvent(PirateEventCreator.DailyMission(instance, false));
		NetworkManager.Instance.Send_Request(new RemoveDailyMissionRequest(GameManager.Instance.GetPlayerId(), new Hashtable
		{
			{
				"mission",
				instance.ToJson().Print(false)
			}
		}, new Action<string>(this.OnMissionCollected), false));
	}

	// Token: 0x060022B5 RID: 8885 RVA: 0x000F7B54 File Offset: 0x000F5D54
	public bool SwapMission(BaseDailyMission instance)
	{
		if (instance == null)
		{
			return false;
		}
		if (instance.DailyMissionCompleted)
		{
			return false;
		}
		// The index is recorded before the remove request. OnMissionRemoved and OnLoadAddedMission
		// then put the replacement in this same slot. A mission that is not in the list gives -1,
		// and the follow-up stops there.
		this.mMissionIndex = this.mMissionDatas.IndexOf(instance);
		GameManager instance2 = GameManager.Instance;
		// The skull balance is not checked here; callers must make sure the player can pay.
		instance2.SetSkulls(instance2.GetSkulls() - this.SWAP_SKULL_COST);
		EventManager.Instance.AddAPIEvent(PirateEventCreator.SkullSpecific(PirateEventCreator.SkullUseTarget.DailyMissionSwap, (double)this.SWAP_SKULL_COST, false, instance.MissionType.ToString()));
		EventManager.Instance.AddAPIEvent(PirateEventCreator.FlurryDailyMissionSwap(instance.MissionType.ToString(), instance.Rarity.ToString(), instance.Progress > 0));
		NetworkManager.Instance.Send_Request(new RemoveDailyMissionRequest(GameManager.Instance.GetPlayerId(), new Hashtable
		{
			{
				"mission",
				instance.ToJson().Print(false)
			}
		}, new Action<string>(this.OnMissionRemoved), false));
		return true;
	}

	// Token: 0x060022B6 RID: 8886 RVA: 0x000F7C32 File Offset: 0x000F5E32
	private void OnMissionCollected(string data)
	{
		this._missionCollected = true;
	}

	// Token: 0x060022B7 RID: 8887 RVA: 0x000F7C3B File Offset: 0x000F5E3B
	private void OnMissionRemoved(string data)
	{
		// A negative index means no swap is pending, so no replacement is fetched.
		if (this.mMissionIndex < 0)
		{
			return;
		}
		NetworkManager.Instance.Send_Request(new GetDailyMissionTimerRequest(GameManager.Instance.GetPlayerId(), null, new Action<string>(this.OnFindLoadNextMission), false));
	}

	// Token: 0x060022B9 RID: 8889 RVA: 0x000F7C90 File Offset: 0x000F5E90
	public JSONObject PrepareSwitchToOnlineMode()
	{
		JSONObject jsonobject = new JSONObject(JSONObject.Type.ARRAY);
		for (int i = 0; i < this.mMissionDatas.Count; i++)
		{
			jsonobject.Add(this.mMissionDatas[i].ToJson());
		}
		// Clearing mDoneLoading makes the next RequestDailyMissionList reload the current missions
		// from the server.
		this.mDoneLoading = false;
		// The missions are serialized before they are cleared, since ClearLoadedMissions also asks
		// the server to remove each one.
		this.ClearLoadedMissions();
		return jsonobject;
	}

	// Token: 0x060022BA RID: 8890 RVA: 0x000F7CDC File Offset: 0x000F5EDC
	public void SaveData()
	{
		// Saving is skipped during an enemy-stronghold level, unless the colony-conquered panel is
		// showing.
		if (GameManager.Instance.CurrentLevel.LevelType == LevelType.ENEMY_STRONGHOLD && GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.COLONY_CONQUERED)
		{
			return;
		}
		if (this.mMissionDatas != null)
		{
			// Throttle check: with a 3-second tick, the send runs when the last send time is at
			// most now plus 3 seconds.
			if (this.mGlobalUpdateSaveTimer <= NetworkManager.GetServerTime() + this.mGlobalUpdateSaveTick)
			{
				for (int i = 0; i < this.mMissionDatas.Count; i++)
				{
					if (this.mMissionDatas[i].DailyMissionModified)
					{
						NetworkManager.Instance.Send_Request(new UpdateDailyMissionRequest(GameManager.Instance.GetPlayerId(), new Hashtable
						{
							{
								"mission",
								this.mMissionDatas[i].ToJson().Print(false)
							}
						}, new Action<string>(this.OnLoadAddedMission), false));
					}
				}
				this.mGlobalUpdateSaveTimer = NetworkManager.GetServerTime();
			}
		}
	}

	// Token: 0x060022BB RID: 8891 RVA: 0x000F7DB0 File Offset: 0x000F5FB0
	private void OnLoadAddedMission(string data)
	{
		// An empty object reply means the server returned no mission, so nothing is changed.
		if (data == "{}")
		{
			return;
		}
		NetworkManager.Instance.Send_Request(new GetDailyMissionTimerRequest(GameManager.Instance.GetPlayerId(), null, new Action<string>(this.FindNetworkTime), false));
		JSONObject jsonobject = new JSONObject(data, -2, false, false);
		// A pending swap replaces the mission in the recorded slot and then clears the index.
		if (this.mMissionIndex > -1)
		{
			BaseDailyMission baseDailyMission = null;
			this.GetMissionFromJSON(jsonobject, ref baseDailyMission);
			if (baseDailyMission == null)
			{
				return;
			}
			this.mMissionDatas[this.mMissionIndex] = baseDailyMission;
			this.mMissionIndex = -1;
		}
		else
		{
			// Otherwise the reply confirms a save. A matching type takes the server id and drops
			// the modified flag. If several missions match, the last one wins.
			bool flag = false;
			int i = -1;
			for (int j = 0; j < this.mMissionDatas.Count; j++)
			{
				if (this.mMissionDatas[j].MissionType.ToString() == jsonobject["subtype"].str)
				{
					flag = true;
					i = j;
				}
			}
			if (flag)
			{
				this.mMissionDatas[i].ID = jsonobject["id"].str;
				this.mMissionDatas[i].DailyMissionModified = false;
				return;
			}
			BaseDailyMission baseDailyMission2 = null;
			this.GetMissionFromJSON(jsonobject, ref baseDailyMission2);
			// An unknown subtype gives a null here, and that null is still added to the list.
			this.mMissionDatas.Add(baseDailyMission2);
		}
		this.CheckDailyMissions();
		this._missionSwapped = true;
	}

	// Token: 0x060022BC RID: 8892 RVA: 0x000F7ED8 File Offset: 0x000F60D8
	private void OnLoadMissionsList(string data)
	{
		if (!this.mDoneLoading)
		{
			this.mDoneLoading = true;
			if (data != null)
			{
				// Any "{}" anywhere in the reply is treated as an empty mission list.
				if (!data.Contains("{}"))
				{
					this.GetMissionListFromJSON(data, ref this.mMissionDatas);
				}
			}
			this.RequestDailyMissionList();
			this.CheckDailyMissions();
			if (DailyMissionManager.onMissionLoaded != null)
			{
				DailyMissionManager.onMissionLoaded();
			}
		}
	}

	// Token: 0x060022BD RID: 8893 RVA: 0x000F7F30 File Offset: 0x000F6130
	public void RequestNewDailyMission()
	{
		// The list is requested only on the first call, while no request is open; later calls just
		// keep the flag set.
		if (!this.LoadingNewMission)
		{
			this.RequestDailyMissionList();
		}
		this.LoadingNewMission = true;
	}

	// Token: 0x060022BE RID: 8894 RVA: 0x000F7F48 File Offset: 0x000F6148
	public void RequestDailyMissionList()
	{
		if (TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
		{
			return;
		}
		// Requests stop once the active count reaches the server-set maximum.
		if (this.mMissionDatas.Count >= this.MAX_AMOUNT_OF_DAILY_MISSIONS)
		{
			return;
		}
		if (!this.mDoneLoading)
		{
			NetworkManager.Instance.Send_Request(new GetCurrentDailyMissionsRequest(GameManager.Instance.GetPlayerId(), new Action<string>(this.OnLoadMissionsList), false));
			return;
		}
		// The next mission is not due yet.
		if (this.mLastCheckTimer > NetworkManager.GetServerTime())
		{
			return;
		}
		// With no pool loaded there is nothing to draw from.
		if (this.mMissionsDatasList.Count == 0)
		{
			return;
		}
		NetworkManager.Instance.Send_Request(new GetDailyMissionTimerRequest(GameManager.Instance.GetPlayerId(), null, new Action<string>(this.OnFindLoadNextMission), false));
	}

	// Token: 0x060022BF RID: 8895 RVA: 0x000F7FF4 File Offset: 0x000F61F4
	private void OnDailyMissionsLoaded(string data)
	{
		// A "{}" reply keeps the previous pool rather than clearing it.
		if (data != "{}")
		{
			this.mMissionsDatasList.Clear();
			this.GetMissionListFromJSON(data, ref this.mMissionsDatasList);
		}
		this.FindNetworkTime(data);
		this.mMissionDone = true;
		if (DailyMissionManager.onMissionLoaded != null)
		{
			DailyMissionManager.onMissionLoaded();
		}
	}

	private void FindNetworkTime(string data)
	{
		JSONObject jsonobject = new JSONObject(data, -2, false, false);
		// An empty next_mission_time means a mission is due now. A missing field sets the same
		// value, but only when no new mission is being requested.
		if (jsonobject.HasField("next_mission_time") && string.IsNullOrEmpty(jsonobject["next_mission_time"].str))
		{
			this.mLastCheckTimer = NetworkManager.GetServerTime();
		}
		else if (jsonobject.HasField("next_mission_time"))
		{
			this.mLastCheckTimer = NetworkManager.StringToData(jsonobject["next_mission_time"].str);
		}
		else if (!DailyMissionManager.Instance.LoadingNewMission)
		{
			this.mLastCheckTimer = NetworkManager.GetServerTime();
		}
	}

	// Token: 0x060022C0 RID: 8896 RVA: 0x000F8040 File Offset: 0x000F6240
	private void OnFindLoadNextMission(string data)
	{
		this.FindNetworkTime(data);
		// A swap in progress skips the schedule check; a normal draw waits until the next mission
		// time.
		if (this.mMissionIndex < 0 && this.mLastCheckTimer > NetworkManager.GetServerTime())
		{
			return;
		}
		List<DailyMissionManager.DailyMissionTypes> list = new List<DailyMissionManager.DailyMissionTypes>();
		for (int i = 0; i < this.mMissionsDatasList.Count; i++)
		{
			if (this.mMissionsDatasList[i].DailyMissionAvailable() && !list.Contains(this.mMissionsDatasList[i].MissionType))
			{
				list.Add(this.mMissionsDatasList[i].MissionType);
			}
		}
		// Types the player already holds are removed, so a type is never offered twice.
		for (int j = 0; j < this.mMissionDatas.Count; j++)
		{
			if (list.Contains(this.mMissionDatas[j].MissionType))
			{
				list.Remove(this.mMissionDatas[j].MissionType);
			}
		}
		if (list.Count == 0)
		{
			this.CheckDailyMissions();
			return;
		}
		List<BaseDailyMission> list2 = new List<BaseDailyMission>();
		for (int k = 0; k < this.mMissionsDatasList.Count; k++)
		{
			// The candidates are every available pool entry of a remaining type, so one type may
			// appear at several rarities.
			if (list.Contains(this.mMissionsDatasList[k].MissionType) && this.mMissionsDatasList[k].DailyMissionAvailable())
			{
				list2.Add(this.mMissionsDatasList[k]);
			}
		}
		if (list.Count < 1)
		{
			Debug.LogError("All missions completed! - - " + list2.Count + " left");
			this.CheckDailyMissions();
			return;
		}
		BaseDailyMission baseDailyMission = null;
		if (list2.Count == 1)
		{
			baseDailyMission = list2[0];
			string text = list2[0].ToJson().Print(false);
			// When the list is full, a draw goes ahead only to fill a swap slot.
			if (this.mMissionDatas.Count >= this.MAX_AMOUNT_OF_DAILY_MISSIONS)
			{
				if (this.mMissionIndex < 0)
				{
					return;
				}
			}
			NetworkManager.Instance.Send_Request(new UpdateDailyMissionRequest(GameManager.Instance.GetPlayerId(), new Hashtable
			{
				{
					"mission",
					list2[0].ToJson().Print(false)
				}
			}, new Action<string>(this.OnLoadAddedMission), false));
		}
		else
		{
			int num = 0;
			for (int l = 0; l < list2.Count; l++)
			{
				num += list2[l].Rarity._weight;
			}
			// Range(0, num) gives a roll from 0 to num-1. Each entry is taken while the running
			// total is at most the roll. Example: weights 65 and 35 with a roll of 50 take the first
			// entry, and a roll of 0 takes the first too.
			int num2 = UnityEngine.Random.Range(0, num);
			int num3 = 0;
			for (int m = 0; m < list2.Count; m++)
			{
				if (num3 <= num2)
				{
					baseDailyMission = list2[m];
					num3 += list2[m].Rarity._weight;
				}
				else
				{
					break;
				}
			}
			if (this.mMissionDatas.Count >= this.MAX_AMOUNT_OF_DAILY_MISSIONS)
			{
				if (this.mMissionIndex < 0)
				{
					return;
				}
			}
			if (baseDailyMission == null)
			{
				return;
			}
			NetworkManager.Instance.Send_Request(new UpdateDailyMissionRequest(GameManager.Instance.GetPlayerId(), new Hashtable
			{
				{
					"mission",
					baseDailyMission.ToJson().Print(false)
				}
			}, new Action<string>(this.OnLoadAddedMission), false));
		}
		// The log records the slot being filled: the swap index, or the next position at the end
		// of the list.
		EventManager.Instance.AddEvent(PirateEventCreator.DailyMissionLog(baseDailyMission, (this.mMissionIndex <= -1) ? this.mMissionDatas.Count : this.mMissionIndex, this.mMissionIndex > -1));
		this.CheckDailyMissions();
	}

	// Token: 0x060022C1 RID: 8897 RVA: 0x000F8404 File Offset: 0x000F6604
	private void ClearLoadedMissions()
	{
		for (int i = 0; i < this.mMissionDatas.Count; i++)
		{
			BaseDailyMission instance = this.mMissionDatas[i];
			// Every removal reply goes to OnMissionCollected, which sets _missionCollected.
			NetworkManager.Instance.Send_Request(new RemoveDailyMissionRequest(GameManager.Instance.GetPlayerId(), new Hashtable
			{
				{
					"mission",
					instance.ToJson().Print(false)
				}
			}, new Action<string>(this.OnMissionCollected), false));
		}
		this.mMissionDatas.Clear();
	}

	// Token: 0x060022C2 RID: 8898 RVA: 0x000F84A0 File Offset: 0x000F66A0
	private void GetMissionListFromJSON(string data, ref List<BaseDailyMission> missions)
	{
		JSONObject jsonobject = new JSONObject(data, -2, false, false);
		if (!jsonobject.HasField("missions"))
		{
			return;
		}
		if (jsonobject["missions"].Count == 0)
		{
			return;
		}
		for (int i = 0; i < jsonobject["missions"].Count; i++)
		{
			// Entries with a zero value are skipped.
			if (jsonobject["missions"][i]["value"].f != 0f)
			{
				BaseDailyMission baseDailyMission = null;
				this.GetMissionFromJSON(jsonobject["missions"][i], ref baseDailyMission);
				if (baseDailyMission != null)
				{
					bool flag = false;
					for (int j = 0; j < missions.Count; j++)
					{
						// Entries that repeat an earlier one's type, rarity, unit and consumable
						// are dropped, so the first one wins.
						if (missions[j].MissionType == baseDailyMission.MissionType && missions[j].Rarity._rarity == baseDailyMission.Rarity._rarity)
						{
							if (missions[j].Unit == baseDailyMission.Unit)
							{
								if (missions[j].Consumable == baseDailyMission.Consumable)
								{
									flag = true;
								}
							}
						}
					}
					if (!flag)
					{
						missions.Add(baseDailyMission);
					}
				}
			}
		}
	}

	// Token: 0x060022C3 RID: 8899 RVA: 0x000F8620 File Offset: 0x000F6820
	private BaseDailyMission GetMissionFromJSON(JSONObject data, ref BaseDailyMission inst)
	{
		string text = data["subtype"].str;
		switch (text)
		{
		case "BUILD_LEADERS_LOUNGE":
			inst = new BuildLeaderLoungeDailyMission();
			break;
		case "COLLECT_GOLD":
			inst = new CollectGoldDailyMission();
			break;
		case "COLLECT_RUM":
			inst = new CollectRumDailyMission();
			break;
		case "DESTROY_BUILDINGS":
			inst = new DestroyBuildingDailyMission();
			break;
		case "DESTROY_BUILDINGS_WITH_LEADER":
			inst = new DestroyBuildingWithLeaderDailyMission();
			break;
		case "GIVE_GIFTS":
			inst = new GiftingDailyMission();
			break;
		case "RAID_PVE":
			inst = new RaidPveDailyMission();
			break;
		case "RAID_PLAYERS":
			inst = new RaidPlayersDailyMission();
			break;
		case "REPAIR_LIGHTHOUSE":
			inst = new RepairLighthouseDailyMission();
			break;
		case "TRAIN_UNITS":
			inst = new TrainUnitsDailyMission();
			break;
		case "UPGRADE_MANSION":
			inst = new UpgradeMansionDailyMission();
			break;
		case "UPGRADE_UNITS":
			inst = new UpgradeUnitsDailyMission();
			break;
		case "USE_CONSUMABLES":
			inst = new UseConsumableDailyMission();
			break;
		}
		// An unrecognised subtype returns null and leaves inst unchanged, so a caller reusing one
		// variable keeps its previous object.
		if (inst == null)
		{
			return null;
		}
		// Enum.Parse throws on a subtype, rarity or enum field that is not a known name.
		inst.MissionType = (DailyMissionManager.DailyMissionTypes)Enum.Parse(typeof(DailyMissionManager.DailyMissionTypes), data["subtype"].str);
		inst.Rarity._rarity = (BaseDailyMission.DailyMissionRarityData.DailyMissionRarity)Enum.Parse(typeof(BaseDailyMission.DailyMissionRarityData.DailyMissionRarity), data["rarity"].str);
		inst.Rarity._reward = (int)data["reward"].f;
		inst.Rarity._weight = (int)data["weight"].f;
		if (data.HasField("consumable"))
		{
			inst.Consumable = (PowerupType)Enum.Parse(typeof(PowerupType), data["consumable"].str);
		}
		if (data.HasField("building"))
		{
			inst.Unit = (UnitTypes)Enum.Parse(typeof(UnitTypes), data["building"].str);
		}
		if (data.HasField("required_building_type"))
		{
			inst.BuildingRequiredType = (eBuildingType)Enum.Parse(typeof(eBuildingType), data["required_building_type"].str);
		}
		if (data.HasField("required_building_level"))
		{
			inst.BuildingRequiredLevel = (int)data["required_building_level"].f;
		}
		// A "visible" field marks a mission the player already holds, so its id, progress and raw
		// requirement are restored as stored.
		if (data.HasField("visible"))
		{
			inst.ID = data["id"].str;
			inst.Rarity._requirement = data["value"].f;
			inst.DailyMissionVisible = data["visible"].b;
			inst.Progress = (int)data["progress"].f;
		}
		else
		{
			DailyMissionManager.DailyMissionTypes missionType = inst.MissionType;
			if (missionType != DailyMissionManager.DailyMissionTypes.COLLECT_GOLD)
			{
				if (missionType != DailyMissionManager.DailyMissionTypes.COLLECT_RUM)
				{
					inst.Rarity._requirement = data["value"].f;
				}
				else
				{
					// A pool entry's value is a percentage of storage capacity. Example: 20 with
					// 5000 rum storage gives a requirement of 1000.
					inst.Rarity._requirement = (int)(data["value"].f * (float)BuildingManager.Instance.RumStorageSpace / 100f);
				}
			}
			else
			{
				inst.Rarity._requirement = (int)(data["value"].f * (float)BuildingManager.Instance.GoldStorageSpace / 100f);
			}
			// Pool entries start hidden.
			inst.DailyMissionVisible = false;
		}
		return inst;
	}

	// Token: 0x04001779 RID: 6009
	public static Action onMissionLoaded;

	// Token: 0x0400177A RID: 6010
	private List<BaseDailyMission> mMissionDatas = new List<BaseDailyMission>();

	// Token: 0x0400177B RID: 6011
	private List<BaseDailyMission> mMissionsDatasList = new List<BaseDailyMission>();

	// Token: 0x0400177C RID: 6012
	private static DailyMissionManager sInstance;

	// Token: 0x0400177D RID: 6013
	private static bool sIsQuiting = false;

	// Token: 0x0400177E RID: 6014
	private bool mDoneLoading;

	// Token: 0x0400177F RID: 6015
	private bool mRequestingMission;

	// Token: 0x04001780 RID: 6016
	private bool mMissionDone;

	// Token: 0x04001781 RID: 6017
	public bool _missionSwapped;

	// Token: 0x04001782 RID: 6018
	public bool _missionCollected;

	// Token: 0x04001783 RID: 6019
	private int mSwapCost = 5;

	// Token: 0x04001784 RID: 6020
	private int mDailyMissionMaxCount = 4;

	// Token: 0x04001785 RID: 6021
	private DateTime mLastCheckTimer = DateTime.MinValue;

	// Token: 0x04001786 RID: 6022
	private int mMissionIndex = -1;

	// Token: 0x04001787 RID: 6023
	private int mCompletedAchievements;

	// Token: 0x04001788 RID: 6024
	private int mCompletedDailyMissions;

	// Token: 0x0400178A RID: 6026
	private DateTime mGlobalUpdateSaveTimer = default(DateTime);

	// Token: 0x0400178B RID: 6027
	private TimeSpan mGlobalUpdateSaveTick = new TimeSpan(0, 0, 3);

	// Token: 0x020003F6 RID: 1014
	public enum DailyMissionTypes
	{
		// Token: 0x0400178D RID: 6029
		COLLECT_GOLD,
		// Token: 0x0400178E RID: 6030
		COLLECT_RUM,
		// Token: 0x0400178F RID: 6031
		TRAIN_UNITS,
		// Token: 0x04001790 RID: 6032
		UPGRADE_UNITS,
		// Token: 0x04001791 RID: 6033
		RAID_PLAYERS,
		// Token: 0x04001792 RID: 6034
		RAID_PVE,
		// Token: 0x04001793 RID: 6035
		UPGRADE_BUILDINGS,
		// Token: 0x04001794 RID: 6036
		DESTROY_BUILDINGS,
		// Token: 0x04001795 RID: 6037
		DESTROY_BUILDINGS_WITH_LEADER,
		// Token: 0x04001796 RID: 6038
		REPAIR_LIGHTHOUSE,
		// Token: 0x04001797 RID: 6039
		BUILD_LEADERS_LOUNGE,
		// Token: 0x04001798 RID: 6040
		UPGRADE_MANSION,
		// Token: 0x04001799 RID: 6041
		USE_CONSUMABLES,
		// Token: 0x0400179A RID: 6042
		GIVE_GIFTS,
		// Token: 0x0400179B RID: 6043
		NONE
	}

	// Token: 0x020003F8 RID: 1016
	public enum StatsTypes
	{
		// Token: 0x0400179E RID: 6046
		GOLD_COLLECTED,
		// Token: 0x0400179F RID: 6047
		RUM_COLLECTED,
		// Token: 0x040017A0 RID: 6048
		STARS_COLLECTED,
		// Token: 0x040017A1 RID: 6049
		UNITS_TRAINED,
		// Token: 0x040017A2 RID: 6050
		UNITS_UPGRADED,
		// Token: 0x040017A3 RID: 6051
		EASY_COLONY_RAIDED,
		// Token: 0x040017A4 RID: 6052
		MEDIUM_COLONY_RAIDED,
		// Token: 0x040017A5 RID: 6053
		HARD_COLONY_RAIDED,
		// Token: 0x040017A6 RID: 6054
		EVIL_PIRATES_RAIDED,
		// Token: 0x040017A7 RID: 6055
		ENEMIES_RAIDED,
		// Token: 0x040017A8 RID: 6056
		SCALLYWAGS_TRAINED,
		// Token: 0x040017A9 RID: 6057
		SCOUNDRELS_TRAINED,
		// Token: 0x040017AA RID: 6058
		CLUBBERS_TRAINED,
		// Token: 0x040017AB RID: 6059
		SEADOGS_TRAINED,
		// Token: 0x040017AC RID: 6060
		CANNONS_TRAINED,
		// Token: 0x040017AD RID: 6061
		ZEPPELINS_TRAINED,
		// Token: 0x040017AE RID: 6062
		ATTACKS_DEFENDED,
		// Token: 0x040017AF RID: 6063
		TOWERS_DESTROYED,
		// Token: 0x040017B0 RID: 6064
		BUILDINGS_DESTROYED,
		// Token: 0x040017B1 RID: 6065
		TUTORIAL_COMPLETED,
		// Token: 0x040017B2 RID: 6066
		GIFTS_GIVEN,
		// Token: 0x040017B3 RID: 6067
		PLAYERS_VISITED
	}
}
