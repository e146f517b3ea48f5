/*
 * Exercises the game's managers one at a time through their own entry points, on GameObjects
 * created the way the scene creates them. Each test calls EngineLoop.Reset before building its
 * objects and uses Step, Run or RunUntil to let frames pass, so that destruction, startup
 * registration, timed work and network replies take effect before the asserts. The network tests
 * start a TestServer on a free loopback port, point the game at it through GAME_SERVER_PORT and
 * poll until the reply has been handled. Static events a test subscribes to are unsubscribed in
 * finally blocks and the variable is cleared afterwards.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Each manager's main rule, through its own entry points, on objects built as the scene builds them.</summary>
public class ManagerTests
{
	[Fact]
	public void BuildingPlacedMovedAndRemovedThroughBuildingManager()
	{
		EngineLoop.Reset();
		new GameObject("Game").AddComponent<GameManager>();
		BuildingManager manager = new GameObject("Buildings").AddComponent<BuildingManager>();
		List<BuildingData> added = new List<BuildingData>();
		Action<BuildingData> listener = added.Add;
		BuildingManager.onNewBuildingDataAdded += listener;
		try
		{
			Vector3 position = new Vector3(4f, 1f, 6f);
			Quaternion rotation = Quaternion.identity;
			Vector3 scale = Vector3.one;
			// RequestBuilding creates the building as the one being moved but records no data, so
			// the player's buildings stay empty until AddBuildingDataToBackEnd is called.
			GameObject go = manager.RequestBuilding(eBuildingType.GOLD_STORAGE, ref position, ref rotation, ref scale);
			Building building = go.GetComponentInChildren<Building>();
			Assert.Same(go, manager.MovedBuilding);
			Assert.Empty(manager.GetPlayerBuildings());

			// PlaceBuilding's click hands the new building's data to the manager.
			manager.AddBuildingDataToBackEnd(building.Data);
			Assert.Equal(new[] { building.Data }, added);
			Assert.True(manager.ContainsData(building.Data));
			Assert.Equal(1, manager.GetAmountOfBuilding(eBuildingType.GOLD_STORAGE));

			// Moved, then placed: the data keeps the new place.
			go.transform.position = new Vector3(10f, 1f, 2f);
			// PlaceBuilding copies the object's current position into the stored data, found again
			// by its id, and clears MovedBuilding.
			manager.PlaceBuilding(true);
			Assert.Equal(new Vector3(10f, 1f, 2f), manager.GetBuildingDataById(building.Data.Id).Position);
			Assert.Null(manager.MovedBuilding);

			manager.DestroyBuilding(building);
			// Destruction completes only at the end of a frame, so one Step is needed before the
			// object reads as gone; the comparison with null uses Unity's overloaded ==, which is
			// true for a destroyed object.
			EngineLoop.Step();
			Assert.Empty(manager.GetPlayerBuildings());
			Assert.Equal(0, manager.GetAmountOfBuilding(eBuildingType.GOLD_STORAGE));
			Assert.True(go == null);
		}
		finally
		{
			BuildingManager.onNewBuildingDataAdded -= listener;
		}
	}

	[Fact]
	public void UnitsAndPowerupsComeFromTheItemsDocumentGameManagerReceived()
	{
		EngineLoop.Reset();
		GameManager game = new GameObject("Game").AddComponent<GameManager>();
		UnitManager units = new GameObject("Units").AddComponent<UnitManager>();
		// A hand-built items document: one unit type and two levels of one consumable, each level
		// with its own cost and duration.
		string document = "{\"units\":[{\"type\":\"" + UnitTypes.SCALLYWAG + "\",\"price\":40,\"price_percentage_increase\":25,\"maxHitpoints\":250,\"trainingTime\":12.5}],"
			+ "\"consumables\":[{\"type\":\"" + PowerupType.BottleOfGrog + "\",\"level\":1,\"cost\":30,\"duration\":5},"
			+ "{\"type\":\"" + PowerupType.BottleOfGrog + "\",\"level\":2,\"cost\":55,\"duration\":8}]}";
		Action<string> received = (Action<string>)Delegate.CreateDelegate(typeof(Action<string>), game, "OnItemsDocumentLoaded");
		received(document);

		// As the play button and the first run do.
		units.ResetData();

		UnitStat scallywag = units.GetUnitStats(UnitTypes.SCALLYWAG);
		Assert.Equal(250, scallywag.maxHitpoints);
		Assert.Equal(40, units.GetUnitPrice(UnitTypes.SCALLYWAG));
		// The document's price of 40 comes back as is, and its training time of 12.5 comes back as
		// 13.
		Assert.Equal(13, units.GetTrainingTime(UnitTypes.SCALLYWAG));
		Assert.Null(units.GetUnitStats(UnitTypes.CLUBBER));

		units.UnlockConsumable(PowerupType.BottleOfGrog, 1);
		Assert.Equal(30, units.GetConsumableCost(PowerupType.BottleOfGrog));
		Assert.False(units.ConsumableAtMaxLevel(PowerupType.BottleOfGrog));
		// Level 1 gives its cost of 30 and leaves a higher level; unlocking level 2 switches to
		// its cost of 55 and duration of 8, the highest level the document lists, so the
		// consumable is at its maximum.
		units.UnlockConsumable(PowerupType.BottleOfGrog, 2);
		Assert.Equal(55, units.GetConsumableCost(PowerupType.BottleOfGrog));
		Assert.Equal(8f, units.GetConsumableDuration(PowerupType.BottleOfGrog));
		Assert.True(units.ConsumableAtMaxLevel(PowerupType.BottleOfGrog));
	}

	[Fact]
	public void GuiManagerShowsOnePanelAndOneWindowAtATime()
	{
		EngineLoop.Reset();
		GameObject menu = new GameObject("MainMenu");
		UIPanel menuPanel = menu.AddComponent<UIPanel>();
		GameObject hud = new GameObject("HUD");
		UIPanel hudPanel = hud.AddComponent<UIPanel>();
		hud.SetActive(false);
		GameObject settingsPrefab = new GameObject("SettingsPrefab");
		settingsPrefab.AddComponent<UIPanel>();
		settingsPrefab.SetActive(false);

		GameObject ui = new GameObject("GUI");
		// The GUI object stays inactive while its panel lists are filled, so the component's work
		// on activation sees them complete.
		ui.SetActive(false);
		GUIManager gui = ui.AddComponent<GUIManager>();
		gui.panels.Add(new PanelContainer { panel = menuPanel, ID = PanelContainer.ContainerID.MAIN_MENU });
		gui.panels.Add(new PanelContainer { panel = hudPanel, ID = PanelContainer.ContainerID.HUD });
		gui.inGamePanelResources.Add(new NewPanelContainer { resource = settingsPrefab, ID = PanelContainer.ContainerID.SETTINGS });
		ui.SetActive(true);

		gui.ShowPanel(PanelContainer.ContainerID.MAIN_MENU);
		gui.ShowLoadingScreen();
		// Requested during the loading screen, the HUD is held back and appears only at
		// HideLoadingScreen, which also leaves the main menu hidden.
		gui.ShowPanelAfterLoading(PanelContainer.ContainerID.HUD);
		Assert.False(hud.activeSelf);
		gui.HideLoadingScreen();
		Assert.Equal(PanelContainer.ContainerID.HUD, gui.CurrentPanelID);
		Assert.True(hud.activeSelf);
		Assert.False(menu.activeSelf);

		List<PanelContainer.ContainerID> closed = new List<PanelContainer.ContainerID>();
		Action<PanelContainer.ContainerID> onClose = closed.Add;
		GUIManager.onWindowClose += onClose;
		try
		{
			UIPanel settings = gui.ShowInGamePanel(PanelContainer.ContainerID.SETTINGS, false);
			Assert.NotNull(settings);
			// In-game windows are made from their resource: the shown panel is a new active
			// instance, not the prefab itself.
			Assert.NotSame(settingsPrefab, settings.gameObject);
			Assert.True(settings.gameObject.activeSelf);
			Assert.True(gui.AnyInGameWindowVisible());

			gui.HideCurrentInGamePanel();
			Assert.False(settings.gameObject.activeSelf);
			Assert.Equal(PanelContainer.ContainerID.NONE, gui.CurrentInGamePanelID);
			// Hiding the current window clears CurrentInGamePanelID and raises onWindowClose once
			// with its id.
			Assert.Equal(new[] { PanelContainer.ContainerID.SETTINGS }, closed);
			// Closed, the window made from its prefab goes; opened again, it is made anew.
			EngineLoop.Step();
			Assert.True(settings == null);
			UIPanel again = gui.ShowInGamePanel(PanelContainer.ContainerID.SETTINGS, false);
			Assert.True(again != null && again.gameObject.activeSelf);
		}
		finally
		{
			GUIManager.onWindowClose -= onClose;
		}
	}

	[Fact]
	public void LeaderManagerTakesTheServersLeadersAndTheExperienceTable()
	{
		EngineLoop.Reset();
		LeaderManager leaders = new GameObject("Leaders").AddComponent<LeaderManager>();
		string reply = "{\"leaders\":[{\"type\":\"" + UnitTypes.LEADER_CAPTAIN_JACK_BARREL + "\",\"base_hitpoints\":300,\"hitpoints_upgrades\":[5,15,30,50,75,105,140,180,225,275]},{\"type\":\"" + UnitTypes.LEADER_WALKER_LE_PLANC + "\"}],"
			+ "\"xp_levels\":[{\"xplevel\":1,\"requiredxp\":0},{\"xplevel\":2,\"requiredxp\":100},{\"xplevel\":3,\"requiredxp\":250}],"
			+ "\"player\":{\"leader\":\"" + UnitTypes.LEADER_CAPTAIN_JACK_BARREL + "\",\"leaders\":[{\"type\":\"" + UnitTypes.LEADER_CAPTAIN_JACK_BARREL + "\",\"xp\":175,\"xp_level\":2,\"owned\":true}]}}";

		// The reply of the leaders request, as LoadConfig's callback hands it on.
		leaders.Load(new JSONObject(reply));

		Assert.Equal(UnitTypes.LEADER_CAPTAIN_JACK_BARREL, leaders.Leader);
		Assert.Equal(175, leaders.Leader_XP);
		Assert.Equal(2, leaders.Leader_XPLevel);
		Assert.Equal(250, leaders.Leader_XPNext);
		// Level 2 starts at 100 XP and level 3 at 250, so 175 XP is (175 − 100) / (250 − 100) =
		// 0.5 of the way, checked to three decimals.
		Assert.Equal(0.5f, leaders.GetCurrentXPProgress(UnitTypes.LEADER_CAPTAIN_JACK_BARREL), 3);
		Assert.Equal(LeaderManager.BuyState.OWNED, leaders.GetLeaderBuyState(UnitTypes.LEADER_CAPTAIN_JACK_BARREL));
		// Only JACK_BARREL has an owned entry in the player's data; LE_PLANC, listed with no
		// fields, is LOCKED.
		Assert.Equal(LeaderManager.BuyState.LOCKED, leaders.GetLeaderBuyState(UnitTypes.LEADER_WALKER_LE_PLANC));
		// What the next hit-point upgrade adds, from none bought and from nine bought.
		Assert.Equal(5, leaders.GetHitpointsUpgrade(UnitTypes.LEADER_CAPTAIN_JACK_BARREL, 0, true));
		// The results match the step between successive table entries: 5 − 0 from none bought, 275
		// − 225 from nine bought.
		Assert.Equal(50, leaders.GetHitpointsUpgrade(UnitTypes.LEADER_CAPTAIN_JACK_BARREL, 9, true));
	}

	[Fact]
	public void APurchaseWithoutBillingFailsAndGrantsNothing()
	{
		EngineLoop.Reset();
		GameManager game = new GameObject("Game").AddComponent<GameManager>();
		new GameObject("GUI").AddComponent<GUIManager>();
		PurchaseManager store = new GameObject("Purchases").AddComponent<PurchaseManager>();
		int gems = game.GetGems();
		List<string> failed = new List<string>();
		Action<string> onFailed = failed.Add;
		PurchaseManager.onPurchaseFailed += onFailed;
		try
		{
			// With no billing in the test process the purchase fails at once: onPurchaseFailed
			// receives the product id, and gems, owned count and stackable stock stay as they
			// were.
			store.PurchaseItem("gems_pack_1");
			Assert.Equal(new[] { "gems_pack_1" }, failed);
			Assert.Equal(gems, game.GetGems());
			Assert.Equal(0, store.GetOwnedCount("gems_pack_1"));
			Assert.False(store.ConsumeStackable("gems_pack_1"));
		}
		finally
		{
			PurchaseManager.onPurchaseFailed -= onFailed;
		}
	}

	[Fact]
	public void ObjectPoolReusesReleasedInstancesAndTakesParticlesBackAfterTheirLifetime()
	{
		EngineLoop.Reset();
		GameObject prefab = new GameObject("Bomb");
		GameObject bomb = ObjectPoolManager.CreatePooled(prefab, new Vector3(1f, 0f, 0f), Quaternion.identity);
		Assert.NotSame(prefab, bomb);

		ObjectPoolManager.DestroyPooled(bomb);
		Assert.False(bomb.activeSelf);
		// A released instance is only deactivated; the next request for the same prefab reuses it,
		// reactivated and moved to the new position.
		GameObject again = ObjectPoolManager.CreatePooled(prefab, new Vector3(2f, 0f, 0f), Quaternion.identity);
		Assert.Same(bomb, again);
		Assert.True(again.activeSelf);
		Assert.Equal(new Vector3(2f, 0f, 0f), again.transform.position);

		GameObject effectPrefab = new GameObject("Smoke");
		GameObject smoke = ObjectPoolManager.CreatePooledParticle(effectPrefab, Vector3.zero, Quaternion.identity, 2f);
		// The last argument scales the particle uniformly: 2 gives a localScale of (2, 2, 2).
		Assert.Equal(new Vector3(2f, 2f, 2f), smoke.transform.localScale);
		// The particle goes back to the pool by itself after its lifetime; the loop runs frames
		// until it is inactive, with 1000 as the loop's limit.
		EngineLoop.RunUntil(() => !smoke.activeSelf, 1000);
		Assert.False(smoke.activeSelf);
		Assert.Same(smoke, ObjectPoolManager.CreatePooledParticle(effectPrefab, Vector3.zero, Quaternion.identity, 1f));
		// Reused with scale 1, the instance gets a scale of one again instead of keeping 2.
		Assert.Equal(Vector3.one, smoke.transform.localScale);

		// Something the pool did not make is destroyed.
		GameObject other = new GameObject("Other");
		ObjectPoolManager.DestroyPooled(other);
		EngineLoop.Step();
		Assert.True(other == null);
	}

	[Fact]
	public void OffersManagerKeepsTheRunningOffersAndTheTokensOfTheServersAnswer()
	{
		EngineLoop.Reset();
		OffersManager offers = new GameObject("Offers").AddComponent<OffersManager>();
		// Both end times derive from the game's server clock in round-trip format, one an hour
		// past and one two hours ahead.
		string ended = NetworkManager.GetServerTime().AddHours(-1).ToString("o");
		string running = NetworkManager.GetServerTime().AddHours(2).ToString("o");
		offers.Load(new JSONObject("{\"offers\":[{\"id\":\"old\",\"ends\":\"" + ended + "\"},{\"id\":\"new\",\"ends\":\"" + running + "\",\"rewards\":[{\"type\":\"SKULLS\",\"amount\":50}]}],"
			+ "\"free_building_tokens\":[\"" + eBuildingType.TAVERN + "\"]}"));

		// The offer whose end has passed is not kept, leaving only the running one with its
		// 50-skull reward.
		Assert.Equal(1, offers.GetNumberOfOffers());
		OffersManager.Offer offer = offers.GetOffers()[0];
		Assert.Equal("new", offer.Id);
		Assert.Equal(OffersManager.RewardType.SKULLS, offer.Rewards[0].Type);
		Assert.Equal(50, offer.Rewards[0].Amount);
		// About two hours remain; the 119 to 121 minute range allows for time passing between
		// building the document and this check.
		Assert.InRange(offers.GetTimeUntilNextEnds().TotalMinutes, 119, 121);

		Assert.True(offers.HasFreeBuildingToken(eBuildingType.TAVERN));
		offers.RemoveFreeBuildingToken(eBuildingType.TAVERN);
		Assert.False(offers.HasFreeBuildingToken(eBuildingType.TAVERN));
	}

	[Fact]
	public void BuildingsFallingInARaidGiveTheDestructionAndTheStarsAndEndIt()
	{
		EngineLoop.Reset();
		new GameObject("Game").AddComponent<GameManager>();
		new GameObject("Replays").AddComponent<ReplayManager>();
		RaidManager raid = new GameObject("Raid").AddComponent<RaidManager>();
		List<Building> buildings = new List<Building>();
		foreach (eBuildingType type in new[] { eBuildingType.MANSION, eBuildingType.TAVERN, eBuildingType.GOLD_STORAGE, eBuildingType.CARPENTER })
		{
			Building building = new GameObject(type.ToString()).AddComponent<Building>();
			building.buildingType = type;
			building.Hitpoints = building.maxHitpoints;
			buildings.Add(building);
		}
		Building wall = new GameObject("Wall").AddComponent<Building>();
		wall.buildingType = eBuildingType.WALL;
		wall.buildingClass = eBuildingClass.WALL;
		wall.Hitpoints = wall.maxHitpoints;
		EngineLoop.Step();

		raid.BattleStart();
		Assert.True(raid.IsPlayerAttacking());

		// A hit on the wall adds nothing to the damage percentage. Two of the four other buildings
		// make 50 percent and one star, the MANSION as the third brings a second star, and the
		// last makes 100 percent, three stars and the end of the raid.
		wall.Takehit(1000, null, default(eWeaponTypes));
		Assert.Equal(0, raid.percentagedamage);
		buildings[1].Takehit(1000, null, default(eWeaponTypes));
		buildings[2].Takehit(1000, null, default(eWeaponTypes));
		Assert.Equal(50, raid.percentagedamage);
		Assert.Equal(1, raid.GetStars());
		buildings[0].Takehit(1000, null, default(eWeaponTypes));
		Assert.Equal(2, raid.GetStars());
		Assert.False(raid.IsRaidOver());
		buildings[3].Takehit(1000, null, default(eWeaponTypes));
		Assert.Equal(100, raid.percentagedamage);
		Assert.Equal(3, raid.GetStars());
		Assert.True(raid.IsRaidOver());
	}

	[Fact]
	public void ARecordedAttackPlaysBackFromTheServersReplay()
	{
		Dictionary<string, string> replies = new Dictionary<string, string>();
		using (TestServer server = new TestServer(replies))
		{
			// GAME_SERVER_PORT points the game at this server; it is cleared in finally so no
			// later test reaches a stopped server.
			Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
			try
			{
				EngineLoop.Reset();
				GameManager game = new GameObject("Game").AddComponent<GameManager>();
				new GameObject("Buildings").AddComponent<BuildingManager>();
				new GameObject("Tutorials").AddComponent<TutorialsManager>();
				new GameObject("Leaders").AddComponent<LeaderManager>();
				ReplayManager replays = new GameObject("Replays").AddComponent<ReplayManager>();
				Building tavern = new GameObject("Tavern").AddComponent<Building>();
				tavern.buildingType = eBuildingType.TAVERN;
				tavern.Hitpoints = tavern.maxHitpoints;
				EngineLoop.Step();

				// The enemy's stronghold has loaded (GameManager.OnLevelWasLoaded starts the record) and the attack begins.
				typeof(GameManager).GetField("levelData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, new LevelData(3, LevelType.ENEMY_STRONGHOLD, "victim-1", string.Empty));
				replays.SetLogShowStarted();
				replays.OnAttackStart();
				// Sixty frames pass before the tavern falls, so the recorded hit lies some time
				// into the attack.
				EngineLoop.Run(60);
				tavern.Takehit(tavern.maxHitpoints, null, default(eWeaponTypes));
				Assert.True(tavern.Destroyed);
				// The record is saved to JSON before FinishRecord, and the original tavern is then
				// destroyed, so any tavern present later has come from playback.
				JSONObject saved = replays.CurrentRecord.Save();
				replays.FinishRecord(true);
				UnityEngine.Object.Destroy(tavern.gameObject);
				EngineLoop.Step();

				// replies is read on the server's thread, hence the lock; the saved record becomes
				// the answer to the replay request's path.
				lock (replies) replies[ReplayManager.GET_REPLAY_REQUEST] = saved.Print(false);
				replays.RequestReplay("replay-1");
				// RunUntil polls with a short sleep so the server thread can answer; if it times
				// out, the message lists the paths the server saw.
				Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(2); return replays.ReplayOK; }, 5000), string.Join(" ", server.Paths));

				replays.ApplyLogForReplay();
				Assert.True(replays.IsPlayingPlayback());
				// Playback runs until no duration is left, then five more frames; the tavern it
				// rebuilt must then exist and be destroyed, as recorded.
				EngineLoop.RunUntil(() => replays.getDurationLeft() == 0, 1000);
				EngineLoop.Run(5);
				Building rebuilt = Building.AllInstances.Find(b => b != null && b.buildingType == eBuildingType.TAVERN);
				Assert.NotNull(rebuilt);
				Assert.True(rebuilt.Destroyed);
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_SERVER_PORT", null);
			}
		}
	}

	/// <summary>
	/// Builds a blocker with one child piece, so childCount shows whether its pieces were removed
	/// on unlock; afterAll names the blocker ids given as UnlockDependancyALL.
	/// </summary>
	static GridBlocker Blocker(string id, bool autoUnlock, params string[] afterAll)
	{
		GameObject go = new GameObject("Blocker " + id);
		new GameObject("piece").transform.parent = go.transform;
		GridBlocker blocker = go.AddComponent<GridBlocker>();
		blocker.UniqueID = id;
		blocker.autoUnlock = autoUnlock;
		blocker.UnlockDependancyALL = afterAll;
		blocker.UnlockTargets = new List<GameObject>();
		blocker.subGrids = new AreaSubGrid[0];
		return blocker;
	}

	[Fact]
	public void UnlockedAreasOpenTheAreasThatFollowAndStayOpenAtTheNextVisit()
	{
		EngineLoop.Reset();
		new GameObject("Game").AddComponent<GameManager>();
		BlockerManager blockers = new GameObject("Blockers").AddComponent<BlockerManager>();
		GridBlocker first = Blocker("area-1", false);
		GridBlocker next = Blocker("area-2", true, "area-1");
		GridBlocker far = Blocker("area-3", false);
		EngineLoop.Step();
		Assert.Equal(3, blockers.GetAllGridBlockers().Count);
		Assert.Same(first.gameObject, blockers.GetFirstBlocker());

		// The player paid for the first area (GridBlocker's yes click).
		blockers.AddUnBlockedGrid(first, true, true);
		// area-2 has autoUnlock and names area-1, so once area-1 is added as unlocked,
		// CheckForAutoUnlock opens area-2 as well; after a Step its piece is gone and area-3,
		// still locked, is the first blocker.
		blockers.CheckForAutoUnlock();
		EngineLoop.Step();
		Assert.True(blockers.IsBlockerUnlocked("area-2"));
		Assert.Equal(0, next.transform.childCount);
		Assert.Same(far.gameObject, blockers.GetFirstBlocker());

		// The stronghold is loaded again: the areas open as they register.
		EngineLoop.Reset();
		new GameObject("Game").AddComponent<GameManager>();
		blockers = new GameObject("Blockers").AddComponent<BlockerManager>();
		first = Blocker("area-1", false);
		far = Blocker("area-3", false);
		EngineLoop.Step();
		EngineLoop.Step();
		// area-1's unlock outlives EngineLoop.Reset: it opens again by itself and loses its piece,
		// while area-3 keeps its piece and stays the first blocker.
		Assert.Equal(0, first.transform.childCount);
		Assert.Equal(1, far.transform.childCount);
		Assert.Same(far.gameObject, blockers.GetFirstBlocker());
	}

	/// <summary>
	/// A server on 127.0.0.1 for one test: answers the login and each address ending in a key of
	/// the replies; everything else gets an empty object. Stopped by Dispose.
	/// </summary>
	sealed class TestServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, string> replies;
		internal readonly List<string> Paths = new List<string>();
		internal readonly int Port;

		internal TestServer(Dictionary<string, string> replies)
		{
			this.replies = replies;
			// A TcpListener on port 0 gets a free port from the system; the port is read, the
			// probe stopped, and HttpListener bound to it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
			listener.Start();
			System.Threading.Tasks.Task.Run(Serve);
		}

		async System.Threading.Tasks.Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				// Once Dispose stops the listener, the pending GetContextAsync throws and the loop
				// ends.
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				string path = context.Request.Url.AbsolutePath;
				// Paths is locked because it grows on this thread while the test may read it.
				lock (Paths) Paths.Add(path);
				string body = "{}";
				// A path ending in /login gets a fixed token reply; a registered key ending the
				// path replaces it, and if several keys match, the last one enumerated wins.
				if (path.EndsWith("/login"))
					body = "{\"token\":\"t1\",\"refresh\":\"r1\",\"error\":0,\"data_config_params\":[],\"valid_keys\":[]}";
				lock (replies)
					foreach (KeyValuePair<string, string> reply in replies)
						if (path.EndsWith("/" + reply.Key))
							body = reply.Value;
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			listener.Stop();
			listener.Close();
		}
	}

	[Fact]
	public void TheStrongholdsBuildingsComeFromTheServerAndTheHudIsTold()
	{
		// Two buildings: the gold storage with level, position and 40 gold, the tavern with only a
		// level.
		string buildings = "{\"buildings\":[{\"id\":\"b1\",\"type\":\"" + eBuildingType.GOLD_STORAGE + "\",\"level\":2,\"position\":{\"x\":3,\"y\":0,\"z\":5},\"gold\":40},"
			+ "{\"id\":\"b2\",\"type\":\"" + eBuildingType.TAVERN + "\",\"level\":1}]}";
		using (TestServer server = new TestServer(new Dictionary<string, string> { { BuildingManager.BUILDINGS_REQUEST, buildings } }))
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
			try
			{
				EngineLoop.Reset();
				BuildingManager manager = new GameObject("Buildings").AddComponent<BuildingManager>();
				new GameObject("Leaders").AddComponent<LeaderManager>();
				List<bool> loads = new List<bool>();
				manager.onBuildingsLoaded += loads.Add;

				manager.LoadBuildings("player-1");
				// Polls with a short sleep until the load has reported; on timeout the message
				// lists the paths the server saw.
				Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(2); return loads.Count > 0; }, 5000), string.Join(" ", server.Paths));

				Assert.Equal(new[] { true }, loads);
				Assert.True(manager.BuildingsLoaded);
				Assert.Equal(2, manager.GetPlayerBuildings().Count);
				BuildingData storage = manager.GetBuildingDataById("b1");
				Assert.Equal(eBuildingType.GOLD_STORAGE, storage.Type);
				Assert.Equal(2, storage.Level);
				Assert.Equal(new Vector3(3f, 0f, 5f), storage.Position);
				// Only the gold storage has gold in the reply, so the storages total 40.
				Assert.Equal(40, manager.GetGoldAmountInStorages());
				Assert.Equal(1, manager.GetBuildingLevel(eBuildingType.TAVERN));
				Assert.Contains(server.Paths, p => p.EndsWith("/" + BuildingManager.BUILDINGS_REQUEST));
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_SERVER_PORT", null);
			}
		}
	}
}
