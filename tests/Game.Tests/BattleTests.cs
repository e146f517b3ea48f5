/*
 * Exercises the squad soldier's AI and the raid, PvP, replay, map and search flows through xUnit
 * facts, in two set-ups. The first four facts build a bare battle scene by hand and advance it
 * with EngineLoop. In those, BattleScene creates the managers that the later helpers reach through
 * their Instance properties, so it comes first; enemy buildings are placed before BeginRaid, and
 * SpawnSoldier runs after it. The remaining facts boot a World from a prepared server state and
 * drive the game by sending OnClick to its buttons. They load each level the game asks for and
 * call Settle before reading the server's copy of a player.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>A squad soldier's AI on the engine stand-in: its states, its attack and the damage it deals.</summary>
public class BattleTests
{
	/// <summary>Points the game's server connection at a free port of 127.0.0.1 where nothing listens, so the requests the game sends on the way (the raid's save, the missions' saves) reach no server.</summary>
	static void NoServer()
	{
		// Port 0 makes the system pick a free port. The listener is started only to read that
		// number from LocalEndpoint and is stopped at once, so nothing listens there when the game
		// sends its requests.
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		// The variable is set for the whole process and is not cleared here, so it also holds for
		// whatever runs later in the same process.
		System.Environment.SetEnvironmentVariable("GAME_SERVER_PORT", ((System.Net.IPEndPoint)probe.LocalEndpoint).Port.ToString());
		probe.Stop();
	}

	/// <summary>The managers the battle scene holds, in a raid on a pirate camp, whose buildings stand in the level.</summary>
	static void BattleScene()
	{
		// NoServer runs before any manager exists, so the port is already set when the managers
		// below are created.
		NoServer();
		EngineLoop.Reset();
		GameManager game = new GameObject("Game").AddComponent<GameManager>();
		// levelData is non-public, so it is written by reflection. If the field were renamed,
		// GetField would give null and SetValue would throw a NullReferenceException.
		typeof(GameManager).GetField("levelData", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(game, new LevelData(0, LevelType.EVIL_PIRATE_CAMP, string.Empty, string.Empty));
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<ReplayManager>();
		managers.AddComponent<RaidManager>();
		managers.AddComponent<SquadManager>();
		managers.AddComponent<BuildingManager>();
		managers.AddComponent<UnitManager>();
		managers.AddComponent<LeaderManager>();
		new GameObject("UI").AddComponent<GUIManager>();
		new GameObject("Tutorials").AddComponent<TutorialsManager>();
	}

	/// <summary>An enemy building with its footprint and data, as the level holds it.</summary>
	static Building EnemyBuilding(Vector3 position, int hitpoints)
	{
		GameObject go = new GameObject("Target");
		go.transform.position = position;
		// The box is a 2-unit cube around the position, so a building at x = 10 spans x from 9 to
		// 11.
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		Building building = go.AddComponent<Building>();
		building.buildingType = eBuildingType.GOLD_STORAGE;
		building.buildingClass = eBuildingClass.RESOURCE;
		building.enemyBuilding = true;
		BuildingData data = new BuildingData();
		// Vector3.ToString formats each part with one decimal, so a building at (10, 0, 0) gets
		// the id target(10.0, 0.0, 0.0). Two buildings at the same point would share an id.
		data.Id = "target" + position;
		// The enum value is copied into the data here, so a later change of buildingType alone
		// leaves data.Type as it was.
		data.Type = building.buildingType;
		data.Level = 1;
		data.HitPoints = hitpoints;
		building.Data = data;
		building.maxHitpoints = hitpoints;
		building.Hitpoints = hitpoints;
		return building;
	}

	/// <summary>The raid begins once the level's buildings stand (BeginAttack's part).</summary>
	static void BeginRaid(float raidSeconds)
	{
		EngineLoop.Step();
		// The limit is written before BattleStart. The time-limit fact passes 3 seconds so the
		// raid ends within its step caps; the others pass 180 so the raid outlasts theirs.
		RaidManager.Instance.raidSeconds = raidSeconds;
		RaidManager.Instance.BattleStart();
	}

	/// <summary>A soldier spawned into a squad of its own at a point, as Spawner.SpawnCrewToTarget does with a planned unit.</summary>
	static SquadMemberAI SpawnSoldier(Vector3 position)
	{
		GameObject unit = new GameObject("Scoundrel");
		// The unit stays inactive until its fields and position are set. In the Unity model, its
		// components then wake only at SetActive(true), with those values already in place.
		unit.SetActive(false);
		unit.AddComponent<NavMeshAgent>();
		SquadMemberAI soldier = unit.AddComponent<SquadMemberAI>();
		soldier.unitType = UnitTypes.SCOUNDRELL;
		// With baseDamage 10, one hit takes a building from 100 to 90 hitpoints. A 10-hitpoint
		// building falls after one hit and a 20-hitpoint defender after two; the facts below rely
		// on these numbers.
		soldier.baseDamage = 10;
		soldier.AttackRange = 1.5f;
		soldier.attackSpeed = 2f;
		soldier.walkSpeed = 3f;
		unit.transform.position = position;
		unit.SetActive(true);
		Squad squad = new GameObject("Squad").AddComponent<Squad>();
		squad.CreateButton();
		squad.AddMember(soldier);
		SquadManager.Instance.AddSquad(squad);
		squad.OnSpawn();
		return soldier;
	}

	[Fact]
	public void ASoldierGoesFromIdleThroughFindPathAndMoveToAttackAndDamagesTheBuilding()
	{
		BattleScene();
		Building target = EnemyBuilding(new Vector3(10f, 0f, 0f), 100);
		BeginRaid(180f);
		SquadMemberAI soldier = SpawnSoldier(Vector3.zero);

		// A state is appended only when it differs from the last one recorded. Many frames spent
		// in Move therefore add Move once, and the list keeps only the order of changes.
		List<SquadMemberAI.States> seen = new List<SquadMemberAI.States>();
		// The lambda records the state and ends the loop at the first damage, within at most 600
		// steps. The result is asserted, so a soldier that never lands a hit fails with the states
		// it went through.
		bool hit = EngineLoop.RunUntil(() =>
		{
			SquadMemberAI.States state = soldier.GetCurrentState();
			if (seen.Count == 0 || seen[seen.Count - 1] != state)
			{
				seen.Add(state);
			}
			return target.Hitpoints < 100;
		}, 600);

		Assert.True(hit, "states: " + string.Join(",", seen));
		// The loop stops at the first hit, so nothing after Attack is recorded. The sequence must
		// match in full and in order.
		Assert.Equal(new[] { SquadMemberAI.States.Idle, SquadMemberAI.States.FindPath, SquadMemberAI.States.Move, SquadMemberAI.States.Attack }, seen);
		// Exactly one hit landed: 100 - 10 = 90, since the loop ended as soon as hitpoints fell
		// below 100.
		Assert.Equal(90, target.Hitpoints);
		// The soldier started 10 units from the target's centre, so a distance below 10 shows it
		// moved toward it.
		Assert.True(Vector3.Distance(soldier.transform.position, target.transform.position) < 10f);
	}

	[Fact]
	public void WhenItsTargetIsDestroyedMidAttackTheSoldierLeavesAttackAndGoesOnToTheNextBuilding()
	{
		BattleScene();
		// The first building is 6 units away with 10 hitpoints, so one hit of 10 destroys it. The
		// second, at (6, 0, 12), is about 13.4 units from the origin (the square root of 180).
		Building first = EnemyBuilding(new Vector3(6f, 0f, 0f), 10);
		Building second = EnemyBuilding(new Vector3(6f, 0f, 12f), 100);
		BeginRaid(180f);
		SquadMemberAI soldier = SpawnSoldier(Vector3.zero);

		Assert.True(EngineLoop.RunUntil(() => first.Destroyed, 600));
		Assert.False(first.gameObject.activeSelf);
		// Within 30 steps of the destruction the soldier must have left Attack rather than keep
		// attacking the destroyed building.
		Assert.True(EngineLoop.RunUntil(() => soldier.GetCurrentState() != SquadMemberAI.States.Attack, 30));

		Assert.True(EngineLoop.RunUntil(() => second.Hitpoints < 100, 900), "state: " + soldier.GetCurrentState());
		Assert.Equal(SquadMemberAI.States.Attack, soldier.GetCurrentState());
		// One hit of 10 on 10 hitpoints is expected to leave exactly 0.
		Assert.Equal(0, first.Hitpoints);
		// One of the level's two buildings is gone: 1 of 2 gives 50.
		Assert.Equal(50, RaidManager.Instance.GetDestructionPercentage());
	}

	[Fact]
	public void ASoldierKillsADefenderThatIsNearerThanTheBuildingsAndThenGoesOnToTheBuilding()
	{
		BattleScene();
		// The defender stands 5 units from the soldier's start and the building about 11.2 (the
		// square root of 125), so the defender is the nearer target.
		Building building = EnemyBuilding(new Vector3(5f, 0f, 10f), 100);
		GameObject go = new GameObject("Defender");
		go.transform.position = new Vector3(5f, 0f, 0f);
		go.AddComponent<NavMeshAgent>();
		SquadMemberAI defender = go.AddComponent<SquadMemberAI>();
		defender.m_Enemy = true;
		defender.m_AutoStartAI = false;
		// 20 hitpoints take two hits of 10, and the last check expects exactly 0 left.
		defender.maxHitpoints = 20;
		BeginRaid(180f);
		SquadMemberAI soldier = SpawnSoldier(Vector3.zero);

		Assert.True(EngineLoop.RunUntil(() => !defender.isAlive, 600));
		Assert.False(go.activeSelf);
		// The building is still at full hitpoints when the defender falls, which shows the soldier
		// fought the defender first.
		Assert.Equal(100, building.Hitpoints);
		Assert.Equal(1, RaidManager.Instance.NumEnemyUnitsKilled);

		Assert.True(EngineLoop.RunUntil(() => building.Hitpoints < 100, 900), "state: " + soldier.GetCurrentState());
		Assert.Equal(0, defender.m_iHitpoints);
	}

	[Fact]
	public void OnceTheRaidTimeIsUpTheSoldierStopsAttackingEvenWhenItsTargetIsInRange()
	{
		BattleScene();
		// At 1000 hitpoints the target takes 100 hits of 10 to destroy, so it still stands when
		// the 3-second raid ends.
		Building target = EnemyBuilding(new Vector3(3f, 0f, 0f), 1000);
		BeginRaid(3f);
		SquadMemberAI soldier = SpawnSoldier(Vector3.zero);

		Assert.True(EngineLoop.RunUntil(() => target.Hitpoints < 1000, 90));
		Assert.True(EngineLoop.RunUntil(() => RaidManager.Instance.IsRaidOver(), 120));
		// The reading is taken 30 steps after the raid is over and compared after 90 more. Equal
		// values mean no hit landed in those 90 steps.
		EngineLoop.Run(30);
		int left = target.Hitpoints;
		EngineLoop.Run(90);

		Assert.Equal(left, target.Hitpoints);
		// The soldier is back in FindPath and stays there although IsInAttackRange still holds, so
		// once the time is up, being in range alone does not make it attack.
		Assert.Equal(SquadMemberAI.States.FindPath, soldier.GetCurrentState());
		Assert.True(soldier.IsInAttackRange());
	}

	/// <summary>The returning player's game, with his state changed before the start (his units, a second player).</summary>
	static World BootWith(Action<JsonObject> change)
	{
		return World.Boot(World.Prepared(change));
	}

	/// <summary>The player has soldiers and a lighthouse of level 2; an opponent with the same stronghold is stored beside him.</summary>
	static void SoldiersAndOpponent(JsonObject state)
	{
		JsonObject players = (JsonObject)state["players"];
		// The units record holds a nested units object with a count per type: 5 SCOUNDRELL here,
		// of which the landing fact takes 3.
		players[World.PlayerId]["units"] = new JsonObject { ["units"] = new JsonObject { ["SCOUNDRELL"] = 5 } };
		players[World.PlayerId]["buildings"]["b4"]["type"] = "LIGHTHOUSE";
		players[World.PlayerId]["buildings"]["b4"]["level"] = 2;
		// The record's gold, under the key the player's reader spells.
		players[World.PlayerId]["profile"]["gold"] = 1000;
		// DeepClone copies the player's whole record, buildings included, so the opponent's
		// stronghold matches his. The PvP facts count its 5 buildings.
		JsonObject other = (JsonObject)players[World.PlayerId].DeepClone();
		other.Remove("device");
		// The copy's profile is given the Opponent id under a key taken from StringTable.
		other["profile"][StringTable.Get(-1075472192)] = Opponent;
		// Afterwards every player but these two is removed. The ids are copied with ToList first,
		// since removing from the JsonObject while enumerating it would break the enumeration.
		players[Opponent] = other;
		// He is the one other player, the one the server picks.
		foreach (string id in players.Select(p => p.Key).Where(id => id != World.PlayerId && id != Opponent).ToList())
			players.Remove(id);
	}

	/// <summary>
	/// Key of the opponent in the prepared players, and the PlayerId the attack and revenge facts
	/// expect the game to load.
	/// </summary>
	const string Opponent = "0f1e2d3c4b5a69788796a5b4";

	/// <summary>The result window as the scene holds it (its stars under ConqueredTop), registered with GUIManager.</summary>
	static PanelConquered ResultWindow()
	{
		GameObject go = new GameObject("PanelConquered");
		UIPanel panel = go.AddComponent<UIPanel>();
		GameObject top = new GameObject("ConqueredTop");
		top.transform.parent = go.transform;
		foreach (string star in new[] { "Star1", "Star2", "Star3" })
		{
			GameObject s = new GameObject(star);
			s.AddComponent<UISprite>();
			s.transform.parent = top.transform;
		}
		PanelConquered conquered = go.AddComponent<PanelConquered>();
		// The facts read these labels back: the title's colour after a lost raid and the gold
		// label's text after a won one.
		conquered.labelTitle = new GameObject("Title").AddComponent<UILabel>();
		conquered._goldLabel = new GameObject("Gold").AddComponent<UILabel>();
		conquered._notorietyInfo = new GameObject("NotorietyInfo");
		// The window starts inactive. The facts check that COLONY_CONQUERED becomes the current
		// panel once the raid ends.
		go.SetActive(false);
		// m_Panels is read by reflection and cast to the non-generic IDictionary, which a generic
		// Dictionary implements, so its key and value types need not be named. The panel is stored
		// under COLONY_CONQUERED, the id the facts then expect as the current panel.
		System.Collections.IDictionary panels = (System.Collections.IDictionary)typeof(GUIManager).GetField("m_Panels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GUIManager.Instance);
		panels[PanelContainer.ContainerID.COLONY_CONQUERED] = panel;
		return conquered;
	}

	/// <summary>The raid destroys every building of the level (the soldier's part, run by the existing AI tests).</summary>
	static void DestroyAll(World world, List<Building> buildings)
	{
		// Each building takes a hit equal to its current hitpoints, bringing it to zero in one
		// call. The attacker is null and the weapon is the enum's zero value.
		foreach (Building building in buildings)
			building.Takehit(building.Hitpoints, null, default(eWeaponTypes));
		Assert.True(world.StepUntil(() => RaidManager.Instance.IsRaidOver()));
	}

	/// <summary>The player opens the map, touches the easy colony (which opens the medium one) or the medium one and attacks it; his first unit lands.</summary>
	static List<Building> RaidCampFromMap(World world, eColonyDifficulty difficulty, out PanelConquered window)
	{
		// SendMessage calls the method named OnClick on the object's components in place of a
		// button press. The facts below drive most buttons this way.
		new GameObject("MapButton").AddComponent<OpenMap>().gameObject.SendMessage("OnClick");
		Assert.True(World.AskedFor(LevelType.MAP));
		world.LoadLevel("Map");
		// The map's colony and the one it opens, and the radial menu of the colony touched.
		MapVillageSpawn next = new GameObject("ColonyMedium").AddComponent<MapVillageSpawn>();
		next.levelName = "ColonyMedium";
		next.UniqueIDString = "c2";
		MapVillageSpawn spawn = new GameObject("ColonyEasy").AddComponent<MapVillageSpawn>();
		spawn.levelName = "ColonyEasy";
		spawn.UniqueIDString = "c1";
		// Only the easy colony starts unlocked, and it lists the medium one among the maps it
		// unlocks.
		spawn.DefaultUnlocked = true;
		spawn.UnlockMaps.Add(next.gameObject);
		GameObject holder = new GameObject("Map");
		holder.AddComponent<Map>();
		GameObject radial = new GameObject("Radial");
		// The radial menu sits three levels below the Map holder (Map/a/b/Radial), the same
		// nesting the map fact builds.
		radial.transform.parent = new GameObject("b").transform;
		radial.transform.parent.parent = new GameObject("a").transform;
		radial.transform.parent.parent.parent = holder.transform;
		MapRadialMenu menu = radial.AddComponent<MapRadialMenu>();
		menu.AttackButton = new GameObject("Attack");
		menu.StarSprites = new UISprite[3];
		// EASY touches the easy colony and any other difficulty the medium one; the facts use EASY
		// and MEDIUM.
		MapVillageSpawn touched = difficulty == eColonyDifficulty.EASY ? spawn : next;
		menu.SetData(difficulty, touched.levelName, -1, "colony", difficulty.ToString(), touched);
		EngineLoop.Step();
		menu.AttackButton.SendMessage("OnClick");

		Assert.True(World.AskedFor(LevelType.COLONY));
		world.LoadLevel(touched.levelName);
		window = ResultWindow();
		// Two 10-hitpoint buildings stand 10 units either side of the origin.
		List<Building> camp = new List<Building> { EnemyBuilding(new Vector3(10f, 0f, 0f), 10), EnemyBuilding(new Vector3(-10f, 0f, 0f), 10) };
		// Only buildingType becomes MANSION. EnemyBuilding already copied GOLD_STORAGE into
		// data.Type, and that stays as it was.
		camp[0].buildingType = eBuildingType.MANSION;
		RaidManager.Instance.UnitCreated(UnitTypes.SCOUNDRELL);
		return camp;
	}

	[Fact]
	public void ACampRaidFromTheMapPaysItsLootShowsTheWindowAndConquersTheColony()
	{
		using (World world = BootWith(SoldiersAndOpponent))
		{
			world.LoadStronghold();
			// The wait needs both the colony's level data and a nonzero population before the gold
			// total is read as the baseline.
			Assert.True(world.StepUntil(() => GameManager.Instance.GetLevelPveData("ColonyEasy") != null && UnitManager.Instance.GetCurrentPopulation(false) > 0));
			int gold = GameManager.Instance.GetTotalGold();

			PanelConquered window;
			List<Building> camp = RaidCampFromMap(world, eColonyDifficulty.MEDIUM, out window);
			Assert.True(RaidManager.Instance.IsPlayerAttacking());
			DestroyAll(world, camp);

			Assert.Equal(3, RaidManager.Instance.fillerlevel);
			// The medium camp pays 2000 gold over the starting total, the same amount the window's
			// gold label shows.
			Assert.Equal(gold + 2000, GameManager.Instance.GetTotalGold());
			Assert.Equal(PanelContainer.ContainerID.COLONY_CONQUERED, GUIManager.Instance.CurrentInGamePanelID);
			Assert.Equal("2000", window._goldLabel.text);
			Assert.Equal(1, MissionManager.Instance.GetStat(MissionManager.StatsTypes.MEDIUM_COLONY_RAIDED));
			Assert.Equal(0, MissionManager.Instance.GetStat(MissionManager.StatsTypes.EASY_COLONY_RAIDED));
			Assert.True(GameManager.Instance.IsColonyConquered("ColonyMedium"));
			world.Settle();
			JsonNode colony = world.ServerPlayer()["colonies"]["ColonyMedium"];
			Assert.Equal(3, (int)colony[StringTable.Get(-1075471876)]);
			Assert.Equal("MEDIUM", (string)colony[StringTable.Get(-1075496427)]);

			// What was paid into his storages is kept on the server.
			JsonObject buildings = (JsonObject)world.ServerPlayer()["buildings"];
			// A building record without a gold or rum field counts 0 in these sums, so the totals
			// add up only the buildings that hold some.
			Assert.Equal(2000, buildings.Sum(b => b.Value["gold"] == null ? 0 : (int)b.Value["gold"]));
			Assert.Equal(1000, buildings.Sum(b => b.Value["rum"] == null ? 0 : (int)b.Value["rum"]));
		}
	}

	/// <summary>The player attacks the opponent the server picked (LoadPVP, BeginAttack) and leaves him nothing standing.</summary>
	static List<Building> AttackOpponent(World world)
	{
		world.LoadStronghold();
		Assert.True(world.StepUntil(() => UnitManager.Instance.GetCurrentPopulation(false) > 0));
		LoadPVP search = new GameObject("PvP").AddComponent<LoadPVP>();
		search.scene = "Game";
		search.gameObject.SendMessage("OnClick");
		Assert.True(world.StepUntil(() => World.AskedFor(LevelType.ENEMY_STRONGHOLD)));
		// The server's pick can only be this id, because SoldiersAndOpponent removes every other
		// player.
		Assert.Equal(Opponent, GameManager.Instance.CurrentLevel.PlayerId);
		world.LoadLevel("Game");
		// Both conditions are needed: the buildings must be loaded, and they must not be the
		// player's own.
		Assert.True(world.StepUntil(() => BuildingManager.Instance.BuildingsLoaded && !BuildingManager.Instance.IsPlayersStronghold));

		BeginAttack begin = new GameObject("BeginAttack").AddComponent<BeginAttack>();
		// One step passes between adding BeginAttack and clicking it, as in each of its uses here.
		EngineLoop.Step();
		begin.gameObject.SendMessage("OnClick");
		Assert.True(world.StepUntil(() => RaidManager.Instance.IsPlayerAttacking()));
		// Every Building in the scene is returned, so the list holds the opponent's loaded
		// stronghold.
		return new List<Building>(UnityEngine.Object.FindObjectsOfType<Building>());
	}

	[Fact]
	public void APvPAttackOnTheOpponentTheServerPicksEndsWithTheWindowAndIsKeptInHisBattleLog()
	{
		using (World world = BootWith(SoldiersAndOpponent))
		{
			List<Building> stronghold = AttackOpponent(world);
			PanelConquered window = ResultWindow();
			// 5 is the building count of the player's stronghold, which the opponent's record
			// copies.
			Assert.Equal(5, stronghold.Count);
			DestroyAll(world, stronghold);

			Assert.Equal(3, RaidManager.Instance.fillerlevel);
			Assert.Equal(PanelContainer.ContainerID.COLONY_CONQUERED, GUIManager.Instance.CurrentInGamePanelID);
			Assert.Equal(1, MissionManager.Instance.GetStat(MissionManager.StatsTypes.ENEMIES_RAIDED));
			Assert.Equal(13, GameManager.Instance.GetNotoriety());
			world.Settle();
			JsonArray log = (JsonArray)world.ServerPlayer(Opponent)["battle_log"];
			// The opponent's first log entry names the player, his attacker, as
			// battlelog_target_id. Its result is 3, the fillerlevel the raid reached.
			Assert.Equal(World.PlayerId, (string)log[0]["battlelog_target_id"]);
			Assert.Equal(3, (int)log[0]["result"]);
		}
	}

	[Fact]
	public void TheAttacksReplayIsSavedWithTheDefendersLogAndPlaysBackFromTheServer()
	{
		using (World world = BootWith(SoldiersAndOpponent))
		{
			DestroyAll(world, AttackOpponent(world));
			world.Settle();
			// The replay id is read from the defender's battle log, the record the previous fact
			// checks.
			string replayId = (string)world.ServerPlayer(Opponent)["battle_log"][0]["replay_file_path"];

			LoadReplay play = new GameObject("ReplayButton").AddComponent<LoadReplay>();
			play.ReplayId = replayId;
			play.gameObject.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => ReplayManager.Instance.ReplayOK));
			// The button loads the replay once it is there (tapped again when the reply came late).
			if (!world.StepUntil(() => World.AskedFor(LevelType.REPLAY), 30))
				play.gameObject.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => World.AskedFor(LevelType.REPLAY)));
			world.LoadLevel("Game");
			Assert.True(world.StepUntil(() => ReplayManager.Instance.IsPlayingPlayback()));
			world.Settle();
		}
	}

	[Fact]
	public void TheDefenderHearsOfTheAttackAndTakesRevengeOnTheAttackersStronghold()
	{
		using (World world = BootWith(SoldiersAndOpponent))
		{
			// The opponent's raid on the player, as his game saves it.
			using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
			{
				// The result names the player as defender. The 300 gold sent here is expected back
				// as gold_exp in the player's battle log.
				string result = new JsonObject { ["stars"] = 2, ["gold"] = 300, ["destruction"] = 60, ["defender"] = World.PlayerId }.ToJsonString();
				// Blocking on Result makes the post finish before the stronghold loads.
				// EnsureSuccessStatusCode throws on a non-success status, which fails the fact
				// there.
				client.PostAsync("http://127.0.0.1:" + world.Port + "/api/talsavia_gold_rush_test_v1/SaveRaid", new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string> { ["playerID"] = Opponent, ["result"] = result })).Result.EnsureSuccessStatusCode();
			}
			world.LoadStronghold();
			// Loading his stronghold must bring up the attack notice panel.
			Assert.True(world.StepUntil(() => GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.ATTACK_NOTICE));
			world.Settle();
			JsonObject entry = (JsonObject)world.ServerPlayer()["battle_log"][0];
			Assert.Equal(300, (int)entry["gold_exp"]);

			// The log entry's revenge button: the attacker's stronghold.
			GUIManager.Instance.HideCurrentInGamePanel();
			LoadFriendStronghold revenge = new GameObject("Revenge").AddComponent<LoadFriendStronghold>();
			// The revenge target is read from the log entry, not from the constant; the check
			// below shows it is the Opponent.
			revenge.SetData((string)entry["battlelog_target_id"], (string)entry["name"], false, "Game");
			revenge.gameObject.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => World.AskedFor(LevelType.FRIEND_STRONGHOLD)));
			Assert.Equal(Opponent, GameManager.Instance.CurrentLevel.PlayerId);
			world.LoadLevel("Game");
			Assert.True(world.StepUntil(() => BuildingManager.Instance.BuildingsLoaded && !BuildingManager.Instance.IsPlayersStronghold));
			world.Settle();
		}
	}

	[Fact]
	public void AFriendsStrongholdIsVisitedAndTheOwnStrongholdSparredAgainst()
	{
		using (World world = BootWith(SoldiersAndOpponent))
		{
			world.LoadStronghold();
			LoadFriendStronghold visit = new GameObject("Visit").AddComponent<LoadFriendStronghold>();
			visit.SetData(Opponent, "friend", false, "Game");
			visit.gameObject.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => World.AskedFor(LevelType.FRIEND_STRONGHOLD)));
			world.LoadLevel("Game");
			Assert.True(world.StepUntil(() => BuildingManager.Instance.BuildingsLoaded && !BuildingManager.Instance.IsPlayersStronghold));
			// The friend is the opponent, whose record is a clone of the player's, hence 5
			// buildings.
			Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<Building>().Length);
			Assert.Equal(1, MissionManager.Instance.GetStat(MissionManager.StatsTypes.PLAYERS_VISITED));

			new GameObject("Spar").AddComponent<LoadStrongholdSpar>().gameObject.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => World.AskedFor(LevelType.ENEMY_STRONGHOLD)));
			// A spar loads the player's own stronghold as an enemy level, so its PlayerId is his
			// own.
			Assert.Equal(World.PlayerId, GameManager.Instance.CurrentLevel.PlayerId);
			world.LoadLevel("Game");
			Assert.True(world.StepUntil(() => BuildingManager.Instance.BuildingsLoaded && BuildingManager.Instance.IsPlayersStronghold));
			// The spar is fought to its result and pays nothing.
			int gold = GameManager.Instance.GetTotalGold();
			BeginAttack begin = new GameObject("BeginAttack").AddComponent<BeginAttack>();
			EngineLoop.Step();
			begin.gameObject.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => RaidManager.Instance.IsPlayerAttacking()));
			ResultWindow();
			DestroyAll(world, new List<Building>(UnityEngine.Object.FindObjectsOfType<Building>()));
			Assert.Equal(PanelContainer.ContainerID.COLONY_CONQUERED, GUIManager.Instance.CurrentInGamePanelID);
			// The won spar pays nothing: gold equals the reading taken before it, and notoriety
			// stays 0.
			Assert.Equal(gold, GameManager.Instance.GetTotalGold());
			Assert.Equal(0, GameManager.Instance.GetNotoriety());
			world.Settle();
		}
	}

	/// <summary>The battle level's squad manager, squad builder (the squad buttons) and spawn zone, its nodes around the island.</summary>
	static SquadBuilder SquadLanding(out SquadManager squads)
	{
		squads = new GameObject("Squads").AddComponent<SquadManager>();
		SquadBuilder builder = new GameObject("Builder").AddComponent<SquadBuilder>();
		GameObject zone = new GameObject("SpawnZone");
		zone.AddComponent<MeshRenderer>();
		// The four nodes mark the corners of a 60-by-60 square centred on the origin.
		foreach (Vector3 corner in new[] { new Vector3(-30f, 0f, -30f), new Vector3(30f, 0f, -30f), new Vector3(30f, 0f, 30f), new Vector3(-30f, 0f, 30f) })
		{
			GameObject node = new GameObject("Node");
			node.transform.parent = zone.transform;
			node.transform.position = corner;
		}
		// SpawnZone is added only after its nodes are children of the zone, and a step follows
		// before the builder is used.
		zone.AddComponent<SpawnZone>();
		EngineLoop.Step();
		return builder;
	}

	[Fact]
	public void InBattleTheSelectedSquadTakesTheTouchedTargetAndRetreatsOnTheFinishButton()
	{
		using (World world = BootWith(SoldiersAndOpponent))
		{
			List<Building> stronghold = AttackOpponent(world);
			SquadManager squads;
			SquadBuilder builder = SquadLanding(out squads);

			// The squad button plans three soldiers; a touch released on a building lands them, taken
			// from the player's, with that building as the selected squad's target.
			for (int i = 0; i < 3; i++)
				builder.AddMember(UnitTypes.SCOUNDRELL);
			TouchManager.onRelease(stronghold[0].gameObject);
			// The player had 5 scoundrels; landing 3 leaves 2.
			Assert.Equal(2, UnitManager.Instance.GetUnitCountByType(UnitTypes.SCOUNDRELL));
			Squad squad = squads.GetSquadAt(0);
			Assert.Equal(3, squad.GetMemberCount());
			SquadMemberAI soldier = squad.GetMemberAt(0);
			Assert.True(squads.IsSelected(squad));
			Assert.Same(stronghold[0].gameObject, squad.userTarget.TargetGameObject);

			// A release the spawner took is not an order.
			squads.IgnoreClick();
			// IgnoreClick turns only this one release into no order. The identical release below
			// does change the target.
			TouchManager.onRelease(stronghold[1].gameObject);
			Assert.Same(stronghold[0].gameObject, squad.userTarget.TargetGameObject);
			// A touch released on a building orders the selected squad at it.
			TouchManager.onRelease(stronghold[1].gameObject);
			Assert.Same(stronghold[1].gameObject, squad.userTarget.TargetGameObject);

			// The finish button, pressed twice: the soldiers retreat and the raid ends abandoned.
			FinishRaid finish = new GameObject("Finish").AddComponent<FinishRaid>();
			EngineLoop.Step();
			finish.OnClick();
			finish.OnClick();
			Assert.True(soldier.IsRetreating());
			Assert.Equal(SquadMemberAI.States.Retreat, soldier.GetCurrentState());
			Assert.True(RaidManager.Instance.IsRaidOver());
			world.Settle();
			JsonArray raids = (JsonArray)world.ServerPlayer()["raids"];
			// The server's record of the raid marks it abandoned.
			Assert.True((bool)raids[0]["abandoned"]);
		}
	}

	[Fact]
	public void TheGangClusterBombDropsItsBombletsWhateverThePlayerOwnsAndTheGangGrogHeals()
	{
		using (World world = BootWith(SoldiersAndOpponent))
		{
			List<Building> stronghold = AttackOpponent(world);
			// The cluster bomb of the items document: four bomblets; the player owns one bomb.
			UnitManager.Instance.AddConsumable(PowerupType.GangClusterBomb, 1);

			GangClusterBomb bomb = new GameObject("ClusterBomb").AddComponent<GangClusterBomb>();
			bomb.ActualAction(stronghold[0].transform.position);
			Assert.True(world.StepUntil(() => UnityEngine.Object.FindObjectsOfType<SmallerBombs>().Length > 0, 400));
			// The one bomb owned gives four bomblets, and ArtillyShells reports the same 4.
			Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<SmallerBombs>().Length);
			Assert.Equal(4, bomb.ArtillyShells);
			Assert.True(stronghold[0].Hitpoints < stronghold[0].maxHitpoints);

			// The gang's bottle of grog heals a wounded soldier where it lands, for its duration.
			new GameObject("Squads").AddComponent<SquadManager>();
			SquadMemberAI soldier = SpawnSoldier(new Vector3(30f, 0f, 30f));
			// With 1 hitpoint, any heal shows as a rise above 1 within the 90 steps.
			soldier.m_iHitpoints = 1;
			new GameObject("Grog").AddComponent<GangBottleOfGrog>().ActualAction(soldier.transform.position);
			Assert.True(world.StepUntil(() => soldier.m_iHitpoints > 1, 90));
			world.Settle();
		}
	}

	[Fact]
	public void TheColoniesTheServerKeptShowOnTheMapWithTheirLootAndTreasure()
	{
		using (World world = BootWith(state =>
		{
			SoldiersAndOpponent(state);
			// The prepared colonies hold a single entry, ColonyEasy, under keys taken from
			// StringTable; the first wait expects exactly that one entry.
			state["players"][World.PlayerId]["colonies"] = new JsonObject
			{
				["ColonyEasy"] = new JsonObject
				{
					[StringTable.Get(-1075474902)] = "ColonyEasy", [StringTable.Get(-1075496427)] = "EASY", [StringTable.Get(-1075496376)] = true,
					[StringTable.Get(-1075496360)] = true, [StringTable.Get(-1075471876)] = 2, [StringTable.Get(-1075496309)] = 400
				}
			};
		}))
		{
			world.LoadStronghold();
			Assert.True(world.StepUntil(() => GameManager.Instance.GetColoniesData().Count == 1 && GameManager.Instance.GetLevelPveData("ColonyMedium") != null));
			new GameObject("MapButton").AddComponent<OpenMap>().gameObject.SendMessage("OnClick");
			world.LoadLevel("Map");

			// The conquered colony opens the map part that it unlocks; its radial menu shows the loot left.
			GameObject next = new GameObject("NextPart");
			// NextPart starts inactive, and Populate must switch it on for the stored colony that
			// unlocks it.
			next.SetActive(false);
			MapVillageSpawn spawn = new GameObject("ColonyEasy").AddComponent<MapVillageSpawn>();
			spawn.levelName = "ColonyEasy";
			spawn.UniqueIDString = "c1";
			spawn.UnlockMaps.Add(next);
			Map map = new GameObject("Map").AddComponent<Map>();
			spawn.transform.parent = map.transform;
			map.Populate();
			Assert.True(next.activeSelf);
			GameObject radial = new GameObject("Radial");
			radial.transform.parent = new GameObject("b").transform;
			radial.transform.parent.parent = new GameObject("a").transform;
			radial.transform.parent.parent.parent = map.transform;
			MapRadialMenu menu = radial.AddComponent<MapRadialMenu>();
			menu.StarSprites = new[] { new GameObject("s1").AddComponent<UISprite>(), new GameObject("s2").AddComponent<UISprite>(), new GameObject("s3").AddComponent<UISprite>() };
			menu.GoldLabel = new GameObject("Gold").AddComponent<UILabel>();
			menu.SetData(eColonyDifficulty.EASY, "ColonyEasy", -1, "colony", "Easy", spawn);
			Assert.Equal("600", menu.GoldLabel.text);
			Assert.True(menu.StarSprites[1].gameObject.activeSelf && !menu.StarSprites[2].gameObject.activeSelf);

			// A treasure on the map pays its gold (into the storages' room) and counts as collected.
			new GameObject("Treasure").AddComponent<MapTreasure>().gameObject.SendMessage("OnClick");
			Assert.Equal(500, MissionManager.Instance.GetStat(MissionManager.StatsTypes.GOLD_COLLECTED));
			world.Settle();
		}
	}

	[Fact]
	public void ARaidLostOnTimeShowsTheDefeatPaysNothingAndTheReturnHomeLoadsTheStronghold()
	{
		using (World world = BootWith(SoldiersAndOpponent))
		{
			world.LoadStronghold();
			Assert.True(world.StepUntil(() => GameManager.Instance.GetLevelPveData("ColonyEasy") != null && UnitManager.Instance.GetCurrentPopulation(false) > 0));
			int gold = GameManager.Instance.GetTotalGold();
			// raidSeconds is set before the raid. RaidCampFromMap lands a unit but destroys
			// nothing, so the 2-second limit runs out and the raid is lost on time.
			RaidManager.Instance.raidSeconds = 2f;
			PanelConquered window;
			RaidCampFromMap(world, eColonyDifficulty.EASY, out window);
			Assert.True(world.StepUntil(() => RaidManager.Instance.IsRaidOver()));

			// A lost raid leaves fillerlevel 0 and a red title, pays no gold, and leaves the
			// colony unconquered.
			Assert.Equal(0, RaidManager.Instance.fillerlevel);
			Assert.Equal(PanelContainer.ContainerID.COLONY_CONQUERED, GUIManager.Instance.CurrentInGamePanelID);
			Assert.Equal(Color.red, window.labelTitle.color);
			Assert.Equal(gold, GameManager.Instance.GetTotalGold());
			Assert.False(GameManager.Instance.IsColonyConquered("ColonyEasy"));
			Assert.Equal(0, MissionManager.Instance.GetStat(MissionManager.StatsTypes.EASY_COLONY_RAIDED));

			new GameObject("ReturnHome").AddComponent<ReturnHome>().gameObject.SendMessage("OnClick");
			Assert.True(World.AskedFor(LevelType.STRONGHOLD));
			world.LoadStronghold();
			world.Settle();
			Assert.Equal(1, (int)world.ServerPlayer()["colonies"]["ColonyEasy"][StringTable.Get(-1075496299)]);
		}
	}

	/// <summary>
	/// Keys of two players the prepared state already holds, since the lambda indexes
	/// players[Blackbeard] directly. The search shows them by the names Blackbeard and Redbeard.
	/// </summary>
	const string Blackbeard = "b2c3d4e5f60718293a4b5c6d";
	const string Redbeard = "d4e5f60718293a4b5c6d7e8f";

	[Fact]
	public void APvPSearchOffersWhatTheStoragesHoldItsNextBringsANewFaceAndTheSeededOpponentIsAttacked()
	{
		using (World world = BootWith(state =>
		{
			// The player has soldiers and a lighthouse of level 2; Blackbeard's storages hold loot.
			JsonObject players = (JsonObject)state["players"];
			players[World.PlayerId]["units"] = new JsonObject { ["units"] = new JsonObject { ["SCALLYWAG"] = 10 } };
			players[World.PlayerId]["buildings"]["b4"]["type"] = "LIGHTHOUSE";
			players[World.PlayerId]["buildings"]["b4"]["level"] = 2;
			// Storage s2 holds 1300 gold and s3 holds 700 rum, and the search shows these as his
			// loot.
			players[Blackbeard]["buildings"]["s2"]["gold"] = 1300;
			players[Blackbeard]["buildings"]["s3"]["rum"] = 700;
		}))
		{
			world.LoadStronghold();
			LoadFriendStronghold attack;
			RandomBattleMenu menu = OpenSearch(out attack);
			Assert.True(world.StepUntil(() => menu._opponentInfo.activeSelf && menu._opponentNameLabel.text == "Blackbeard"));
			Assert.Equal("1300", menu._opponentLootGoldLabel.text);
			Assert.Equal("700", menu._opponentLootRumLabel.text);

			// The panel's Next brings the other stored opponent, whose stronghold its attack button loads.
			menu._nextButton.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => menu._opponentInfo.activeSelf && menu._opponentNameLabel.text == "Redbeard"));
			attack.gameObject.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => World.AskedFor(LevelType.FRIEND_STRONGHOLD)));
			Assert.Equal(Redbeard, GameManager.Instance.CurrentLevel.PlayerId);
			world.LoadLevel("Game");
			Assert.True(world.StepUntil(() => BuildingManager.Instance.BuildingsLoaded && !BuildingManager.Instance.IsPlayersStronghold));

			// There, Next (NextButton) loads a random neighbour: Blackbeard, whose lighthouse lets him be attacked.
			GameObject next = new GameObject("Next");
			next.AddComponent<UIButton>();
			next.AddComponent<NextButton>().scene = "Game";
			// The handler is called straight through UIEventListener's onClick delegate, with the
			// button itself as argument, not by SendMessage.
			UIEventListener.Get(next).onClick(next);
			Assert.True(world.StepUntil(() => World.AskedFor(LevelType.FRIEND_STRONGHOLD) && GameManager.Instance.CurrentLevel.PlayerId == Blackbeard));
			world.LoadLevel("Game");
			// s1 is one of Blackbeard's building ids, so its data shows his stronghold is the one
			// loaded.
			Assert.True(world.StepUntil(() => BuildingManager.Instance.BuildingsLoaded && BuildingManager.Instance.GetBuildingDataById("s1") != null));
			BeginAttack begin = new GameObject("BeginAttack").AddComponent<BeginAttack>();
			EngineLoop.Step();
			begin.gameObject.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => RaidManager.Instance.IsPlayerAttacking()));

			// A full barracks queue of scallywags, landed on his mansion, takes his stronghold by its blows within the raid.
			ResultWindow();
			SquadManager squads;
			SquadBuilder builder = SquadLanding(out squads);
			// Ten scallywags use all 10 the player owns, and all of them land in one squad.
			for (int i = 0; i < 10; i++)
				builder.AddMember(UnitTypes.SCALLYWAG);
			// First throws InvalidOperationException if no loaded building is a MANSION.
			TouchManager.onRelease(UnityEngine.Object.FindObjectsOfType<Building>().First(b => b.buildingType == eBuildingType.MANSION).gameObject);
			Assert.Equal(10, squads.GetSquadAt(0).GetMemberCount());
			Assert.True(world.StepUntil(() => RaidManager.Instance.IsRaidOver()));
			Assert.Equal(3, RaidManager.Instance.fillerlevel);
			world.Settle();

			// His buildings gave up what the raid took: the next search on him offers the rest.
			new GameObject("ReturnHome").AddComponent<ReturnHome>().gameObject.SendMessage("OnClick");
			world.LoadStronghold();
			// After the raid the order changes: Redbeard comes first, Next brings Blackbeard, and
			// his loot labels read 0.
			menu = OpenSearch(out attack);
			Assert.True(world.StepUntil(() => menu._opponentInfo.activeSelf && menu._opponentNameLabel.text == "Redbeard"));
			menu._nextButton.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => menu._opponentInfo.activeSelf && menu._opponentNameLabel.text == "Blackbeard"));
			Assert.Equal("0", menu._opponentLootGoldLabel.text);
			Assert.Equal("0", menu._opponentLootRumLabel.text);
			world.Settle();
		}
	}

	[Fact]
	public void WithOneOpponentStoredTheSearchsNextShowsHimAgainAndAsksNoMore()
	{
		using (World world = BootWith(SoldiersAndOpponent))
		{
			world.LoadStronghold();
			LoadFriendStronghold attack;
			RandomBattleMenu menu = OpenSearch(out attack);
			Assert.True(world.StepUntil(() => menu._opponentInfo.activeSelf && !menu._loadingWheel.activeSelf));

			// The server answers Next with the same opponent: skipped once, then shown again, and the loading ends.
			menu._nextButton.SendMessage("OnClick");
			// Right after Next the opponent info is hidden. The cap of 1500 steps leaves room for
			// the skipped answer and the second one before the info shows again.
			Assert.False(menu._opponentInfo.activeSelf);
			Assert.True(world.StepUntil(() => menu._opponentInfo.activeSelf && !menu._loadingWheel.activeSelf, 1500), "the search still loads");
			world.Settle();
		}
	}

	/// <summary>The random battle panel as its prefab holds it, opened; opening it sets the regular attack kind.</summary>
	static RandomBattleMenu OpenSearch(out LoadFriendStronghold attack)
	{
		// The attack type is set before the panel object exists.
		RaidManager.Instance._attackType = RaidManager.AttackType.REGULAR_PVP_BATTLE;
		GameObject go = new GameObject("RandomBattle");
		// The object stays inactive while its fields are filled and is activated at the end, so in
		// the Unity model the menu wakes with its fields already set.
		go.SetActive(false);
		RandomBattleMenu menu = go.AddComponent<RandomBattleMenu>();
		// GetFields with no flags returns public fields only. Each GameObject field gets a new
		// object named after it and each UILabel field a new label; fields of other types are left
		// as they are.
		foreach (FieldInfo field in typeof(RandomBattleMenu).GetFields())
		{
			if (field.FieldType == typeof(GameObject))
				field.SetValue(menu, new GameObject(field.Name));
			else if (field.FieldType == typeof(UILabel))
				field.SetValue(menu, new GameObject(field.Name).AddComponent<UILabel>());
		}
		menu._nextButton.AddComponent<UIButton>();
		// The attack button carries the LoadFriendStronghold that the facts click to load the
		// shown opponent's stronghold.
		attack = menu._attackButton.AddComponent<LoadFriendStronghold>();
		go.SetActive(true);
		return menu;
	}
}
