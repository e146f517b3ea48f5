/*
 * Boots the game on a copied state folder (World.Boot), loads the returning player's stronghold
 * and drives each progress feature through its UI components or manager calls, then checks both
 * the in-game values and the player's record on the server. RunWith copies the example folder into
 * a fresh temp folder and edits its server-state.json before boot, and VisitFriend builds on it to
 * add a friend and travel to his stronghold. Private state is read by reflection (Field), taps are
 * sent as OnClick messages (Click), and Child and Button build the parts a prefab would hold.
 * Tests wait with world.StepUntil and call Settle before reading the server, so the saves sent on
 * the way have been answered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>
/// The progress jobs on the returning player's stronghold, against the server stand-in: missions,
/// daily missions, the card game, tutorials and hints, show-me-how guides, leaders, experience and gifts.
/// </summary>
public class ProgressTests
{
	/// <summary>
	/// Looks the field up on the object's runtime type, public or not, instance only. A private
	/// field declared in a base class is not found this way: GetField returns null and GetValue
	/// then throws, as does a wrong name; a wrong T fails the cast.
	/// </summary>
	static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	/// <summary>
	/// SendMessage calls OnClick on every component of the object, with Unity's default option that
	/// a receiver is required, so the component under test must sit on that game object.
	/// </summary>
	static void Click(Component component)
	{
		component.gameObject.SendMessage("OnClick");
	}

	/// <summary>A run folder holding the returning player, his server state changed first (not yet booted).</summary>
	static string RunWith(Action<JsonObject> change)
	{
		// Walks up from the test binaries' folder until one holds example/returning-player. If no
		// parent holds it, GetDirectoryName ends at null and Path.Combine throws.
		string root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "example", "returning-player")))
			root = Path.GetDirectoryName(root);
		string from = Path.Combine(root, "example", "returning-player");
		// Each call gets its own folder, named with a GUID in "N" form (32 hex digits), so tests
		// never share or overwrite each other's state.
		string run = Path.Combine(Path.GetTempPath(), "game-progress-" + Guid.NewGuid().ToString("N"));
		// Every file is copied at the same relative path; the folder is new, so File.Copy without
		// overwrite meets no existing file.
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(run, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
		// The state is parsed, changed in memory by the caller and written back as compact JSON
		// before any boot reads it.
		string state = Path.Combine(run, "server", "server-state.json");
		JsonObject root2 = (JsonObject)JsonNode.Parse(File.ReadAllText(state));
		change(root2);
		File.WriteAllText(state, root2.ToJsonString());
		return run;
	}

	static JsonObject Player(JsonObject state)
	{
		// Returns the live node inside the parsed state, so changes made through it land in what
		// RunWith writes. A missing players entry throws.
		return (JsonObject)state["players"][World.PlayerId];
	}

	static bool Has(JsonNode list, string value)
	{
		// A JsonValue holding a string prints without quotes, so "0" matches both the number 0 and
		// the string "0"; a missing or non-array node gives false.
		return list is JsonArray array && array.Any(n => n != null && n.ToString() == value);
	}

	[Fact]
	public void MissionsAreListedProgressAndTheirRewardIsCollectedAndSaved()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			MissionManager missions = MissionManager.Instance;
			// The returning player's definitions give two missions; m_train is the one trained
			// units count towards.
			Assert.Equal(2, missions.Missions.Count);
			BaseMission train = missions.Missions.First(m => m.Id == "m_train");
			Assert.False(train.Completed);

			// One scallywag was trained before; two more reach the first goal of three.
			missions.UnitBuilt(UnitTypes.SCALLYWAG, 2);
			Assert.True(train.Completed);

			int skulls = GameManager.Instance.GetSkulls();
			// The collect button is parented under a row carrying the mission's id, the layout a
			// mission list row has.
			GameObject row = new GameObject("MissionRow");
			row.AddComponent<MissionItem>().missionId = "m_train";
			GameObject button = new GameObject("Collect");
			button.transform.parent = row.transform;
			Click(button.AddComponent<CollectMissionRewards>());
			// The first level pays 2 skulls and moves the mission on to level 2.
			Assert.Equal(skulls + 2, GameManager.Instance.GetSkulls());
			Assert.Equal(2, train.CurrentLevel);

			// A plain substring test on the server's compact JSON: true once any saved mission
			// there records "level":2.
			Assert.True(world.StepUntil(() => world.ServerPlayer()["missions"].ToJsonString().Contains("\"level\":2")));
			world.Settle();
		}
	}

	static BaseDailyMission DrawDailyMission(World world)
	{
		// Shared by the daily tests: waits for the load, seeds the draw, asks for a mission and
		// returns the first one once it carries its final id.
		DailyMissionManager daily = DailyMissionManager.Instance;
		// The player's missions and the pool load once the stronghold's buildings are there.
		Assert.True(world.StepUntil(() => daily.DoneLoading && Field<System.Collections.IList>(daily, "mMissionsDatasList").Count == 3));
		// Pending saves are answered before the draw, so none lands on top of it.
		world.Settle();
		// The draw from the pool is weighted at random: the same draw in every run.
		UnityEngine.Random.InitState(1);
		// InitState(1) seeds Unity's generator, which the weighted draw reads; the seed must be
		// set right before the request.
		daily.RequestNewDailyMission();
		// Ids that are null or begin with "-" are passed over; only an id without that mark counts
		// as the drawn mission.
		Assert.True(world.StepUntil(() => daily.CurrentDailyMissions.Count > 0 && daily.CurrentDailyMissions[0].ID != null && !daily.CurrentDailyMissions[0].ID.StartsWith("-")));
		return daily.CurrentDailyMissions[0];
	}

	[Fact]
	public void ADailyMissionIsDrawnFromThePoolWhenItsTimeHasComeProgressesAndPays()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			DailyMissionManager daily = DailyMissionManager.Instance;
			// The pool's next mission time is now: the timer gives a mission, kept by the server.
			BaseDailyMission mission = DrawDailyMission(world);
			// The server keeps the drawn mission in daily_missions under its id.
			Assert.NotNull(((JsonObject)world.ServerPlayer()["daily_missions"])[mission.ID]);
			// The next mission comes hours after this draw: the empty card beside it stops loading and counts down.
			DailyMissionItem next = new GameObject("NextCard").AddComponent<DailyMissionItem>();
			// The next card reaches the panel through _parent, which needs both indicator objects
			// and their Count labels.
			MissionsPanel panel = new GameObject("Missions").AddComponent<MissionsPanel>();
			panel._completedAchievementsIndicator = new GameObject("Achievements");
			panel._completedAchievementsIndicatorLabel = Child<UILabel>(panel._completedAchievementsIndicator, "Count");
			panel._completedDailyMissionsIndicator = new GameObject("DailyMissions");
			panel._completedDailyMissionsIndicatorLabel = Child<UILabel>(panel._completedDailyMissionsIndicator, "Count");
			next._parent = panel;
			next._hiddenLabel = new GameObject("Countdown").AddComponent<UILabel>();
			// The countdown label starts hidden, so its becoming active shows the card switched
			// from loading to counting down.
			next._hiddenLabel.gameObject.SetActive(false);
			Assert.True(world.StepUntil(() => !daily.LoadingNewMission && next._hiddenLabel.gameObject.activeSelf));
			// The next card is expected more than an hour after the server's current time.
			Assert.True(daily.NextTimeCardExpected > NetworkManager.GetServerTime().AddHours(1));

			mission.DailyMissionVisible = true;
			int gems = GameManager.Instance.GetGems();
			// Each round adds one unit, 1000 gold and 1000 rum, so the drawn mission progresses
			// whatever its subtype; at most 50 rounds, ending as soon as it completes.
			for (int i = 0; i < 50 && !mission.DailyMissionCompleted; i++)
			{
				daily.UnitCreated(UnitTypes.SCALLYWAG, 1);
				daily.IncStat(DailyMissionManager.StatsTypes.GOLD_COLLECTED, 1000);
				daily.IncStat(DailyMissionManager.StatsTypes.RUM_COLLECTED, 1000);
			}
			Assert.True(mission.DailyMissionCompleted);
			// The progress saves answered first: a save answered after the collect puts the mission back.
			world.Settle();
			daily.CollectMission(mission);
			// The reward is the mission's rarity reward, paid in gems.
			Assert.Equal(gems + mission.Rarity._reward, GameManager.Instance.GetGems());
			world.Settle();
			// Once collected, the mission is gone from the server's daily_missions.
			Assert.Null(((JsonObject)world.ServerPlayer()["daily_missions"])[mission.ID]);
		}
	}

	[Fact]
	public void ASwappedDailyMissionIsReplacedInItsSlot()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			DailyMissionManager daily = DailyMissionManager.Instance;
			BaseDailyMission mission = DrawDailyMission(world);
			world.Settle();
			// When the next draw comes, counted from this draw.
			DateTime next = daily.NextTimeCardExpected;
			// Gems and skulls both equal the swap cost, so afterwards 0 skulls and unchanged gems
			// show which currency was charged.
			GameManager.Instance.SetGems(daily.SWAP_SKULL_COST);
			GameManager.Instance.SetSkulls(daily.SWAP_SKULL_COST);

			DailyMissionItem card = new GameObject("Card").AddComponent<DailyMissionItem>();
			card._mission = mission;
			SwapDailyMission swap = new GameObject("Swap").AddComponent<SwapDailyMission>();
			swap._parent = card;
			// The replacement's weighted roll comes out at 0 (the lowest): the first candidate is drawn.
			UnityEngine.Random.InitState(146);
			Click(swap);
			// The card lets go of its mission at once, before the replacement arrives.
			Assert.Null(card._mission);
			// The swap is paid in skulls, as the button checks; the gems stay.
			Assert.Equal(0, GameManager.Instance.GetSkulls());
			Assert.Equal(daily.SWAP_SKULL_COST, GameManager.Instance.GetGems());
			// Waits for one mission in the slot that is not the swapped one and has a final id.
			Assert.True(world.StepUntil(() => daily.CurrentDailyMissions.Count == 1 && daily.CurrentDailyMissions[0] != mission && daily.CurrentDailyMissions[0].ID != null && !daily.CurrentDailyMissions[0].ID.StartsWith("-")));
			world.Settle();
			JsonObject kept = (JsonObject)world.ServerPlayer()["daily_missions"];
			// The server drops the swapped mission and keeps its replacement.
			Assert.Null(kept[mission.ID]);
			Assert.NotNull(kept[daily.CurrentDailyMissions[0].ID]);
			// The swap leaves the time of the next draw as it was.
			Assert.Equal(next, daily.NextTimeCardExpected);
		}
	}

	[Fact]
	public void ACancelledSwapShowsTheMissionAgainAndCostsNothing()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			BaseDailyMission mission = DrawDailyMission(world);
			DailyMissionItem card = new GameObject("Card").AddComponent<DailyMissionItem>();
			card._mission = mission;
			// Opening and cancelling the swap switch the card's visible and swap objects; the
			// animator is there for the card's animations.
			card._animator = card.gameObject.AddComponent<Animator>();
			card._visible = new GameObject("Visible");
			card._swap = new GameObject("Swap");
			ShowDailyMissionSwapPanel open = new GameObject("OpenSwap").AddComponent<ShowDailyMissionSwapPanel>();
			open._parent = card;
			CancelDailyMissionSwap cancel = new GameObject("Cancel").AddComponent<CancelDailyMissionSwap>();
			cancel._parent = card;
			int gems = GameManager.Instance.GetGems();

			Click(open);
			// Opening shows the swap objects; cancelling hides them, shows the mission again and
			// leaves it on the card.
			Assert.True(card._swap.activeSelf);
			Click(cancel);
			Assert.False(card._swap.activeSelf);
			Assert.True(card._visible.activeSelf);
			Assert.Same(mission, card._mission);
			Assert.Equal(gems, GameManager.Instance.GetGems());
			world.Settle();
			// The server still holds the mission after a cancelled swap.
			Assert.NotNull(((JsonObject)world.ServerPlayer()["daily_missions"])[mission.ID]);
		}
	}

	/// <summary>
	/// Makes a new game object with a T, parents it under the given object and returns the
	/// component.
	/// </summary>
	static T Child<T>(GameObject parent, string name) where T : Component
	{
		T child = new GameObject(name).AddComponent<T>();
		child.transform.parent = parent.transform;
		return child;
	}

	[Fact]
	public void TheCardGameOpensOnItsSheetAndAFreeDrawPaysAndIsReported()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			// The returning player has a free draw waiting once the stronghold has loaded.
			Assert.True(world.StepUntil(() => GameManager.Instance.HasFreeCardGames()));
			List<DailyCardGame.CardDetails> cards;
			float rate;
			int cap, multiplier, size, chance;
			GameManager.Instance.GetCardGameSettings(out cards, out rate, out cap, out multiplier, out size, out chance);
			// The settings hold five cards, one of them the jackpot.
			Assert.Equal(5, cards.Count);
			Assert.Contains(cards, c => c.reward == CardRewards.JACKPOT);

			// The card game's window as its prefab holds it: labels, five cards, the jackpot card, the overlay that takes taps.
			GameObject window = new GameObject("CardGame");
			// The window stays inactive while its fields are filled, since Unity runs Awake of a
			// component added to an inactive object only once it becomes active.
			window.SetActive(false);
			window.AddComponent<UIPanel>();
			DailyCardGame prefab = window.AddComponent<DailyCardGame>();
			prefab.dayLabel = Child<UILabel>(window, "Day");
			prefab.streakLabel = Child<UILabel>(window, "Streak");
			prefab.drawsLabel = Child<UILabel>(window, "Draws");
			prefab.overlay = Child<UIWidget>(window, "Overlay").gameObject;
			prefab.cards = Enumerable.Range(0, 5).Select(i => Child<Card>(window, "Card" + i)).ToArray();
			prefab.jackpot = Child<Card>(window, "Jackpot");
			prefab.slots = new TimelineBarSlot[0];
			// Registered under CARD_GAME among the GUI manager's in-game panel resources; the
			// shown window is then read back through GetCurrentInGameWindow.
			GUIManager.Instance.inGamePanelResources.Add(new NewPanelContainer { ID = PanelContainer.ContainerID.CARD_GAME, resource = window });

			GameManager.Instance.ShowCardGame();
			DailyCardGame game = GUIManager.Instance.GetCurrentInGameWindow().GetComponent<DailyCardGame>();
			// The intro (its sound first), then the jackpot's: each waits for a tap.
			for (int i = 0; i < 2; i++)
			{
				// The overlay is tapped each time it becomes active: two taps, one for the intro
				// and one for the jackpot.
				Assert.True(world.StepUntil(() => game.overlay.activeSelf));
				UIEventListener.Get(game.overlay).onClick(game.overlay);
			}
			// Once the cards are dealt, the skulls card is drawn: it pays, and the draw is reported.
			int skulls = GameManager.Instance.GetSkulls();
			Card drawn = null;
			Assert.True(world.StepUntil(() =>
			{
				// Single throws unless exactly one card holds SKULLS; the card is clicked each
				// step until the draws left reach 0, since taps before the deal do not draw.
				drawn = game.cards.Single(c => Field<CardRewards>(c, "reward") == CardRewards.SKULLS);
				Click(drawn);
				return game.GetDrawsLeft() == 0;
			}));
			Assert.True(Field<int>(drawn, "amount") > 0);
			Assert.Equal(skulls + Field<int>(drawn, "amount"), GameManager.Instance.GetSkulls());
			world.Settle();
			// The server records the draw: 0 draws left, 1 claimed.
			Assert.Equal(0, (int)world.ServerPlayer()["card_game"]["draws"]);
			Assert.Equal(1, (int)world.ServerPlayer()["card_game"]["claimed"]);
		}
	}

	[Fact]
	public void ShowMeHowTutorialRunsToItsEndAndItsRewardChestIsKept()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			TutorialsManager tutorials = TutorialsManager.Instance;
			// The tutorial may take longer to come up, so a larger limit of 3000 is passed.
			Assert.True(world.StepUntil(() => tutorials.GetCurrentRunningTutorial() == TutorialsManager.Tutorial.ShowMeHow, 3000));
			TutorialElementDescriptor dismissed = new TutorialElementDescriptor();
			dismissed.element = eHLElement.GUIDE_DISMISSED_BUTTON;
			Assert.True(world.StepUntil(() =>
			{
				// The dismiss button is clicked each step until no in-game panel is open and
				// SHOW_ME_HOW is among the highlighted elements.
				tutorials.TutorialElementClicked(dismissed);
				return GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.NONE && Field<List<TutorialElementDescriptor>>(tutorials, "m_highlightedElements").Any(e => e.element == eHLElement.SHOW_ME_HOW);
			}));
			GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.SHOW_ME_HOW, true);
			Assert.True(world.StepUntil(() => tutorials.IsTutorialCompelete(TutorialsManager.Tutorial.ShowMeHow)));
			world.Settle();
			Assert.True(Has(world.ServerPlayer()["tutorials"], "ShowMeHow"));

			// Collects the tutorial's reward chest; the server then lists 0 in progress_claims.
			NetworkManager.Instance.Send_Request(new CollectReward("reward_type=tutorial", null, true));
			world.Settle();
			Assert.True(Has(world.ServerPlayer()["progress_claims"], "0"));
		}
	}

	[Fact]
	public void TheTutorialChainGoesOnPastTheGreatDefenseToTheDistilleryUpgrade()
	{
		string run = RunWith(state =>
		{
			JsonObject player = Player(state);
			// The two main tutorials are marked done and a level 1 distillery is added, which the
			// next tutorial in the chain upgrades.
			player["tutorials"] = new JsonArray("TheGreatEscape", "TheGreatDefense");
			player["buildings"]["b6"] = JsonNode.Parse("{\"id\":\"b6\",\"type\":\"DISTILLERY\",\"level\":1,\"position\":{\"x\":16,\"y\":0,\"z\":0},\"rotation\":{\"x\":0,\"y\":0,\"z\":0,\"w\":1}}");
		});
		using (World world = World.Boot(run))
		{
			world.LoadStronghold();
			TutorialsManager tutorials = TutorialsManager.Instance;
			Assert.True(world.StepUntil(() => tutorials.GetCurrentRunningTutorial() == TutorialsManager.Tutorial.UpgradingDistillery, 3000));
			// Finished at once (free while main tutorials are left).
			Assert.True(Building.GetBuilding(eBuildingType.DISTILLERY).InstantFinishUpgrade());
			Assert.True(world.StepUntil(() => tutorials.IsTutorialCompelete(TutorialsManager.Tutorial.UpgradingDistillery)));
			world.Settle();
			Assert.True(Has(world.ServerPlayer()["tutorials"], "UpgradingDistillery"));
		}
	}

	[Fact]
	public void TheCardGameHintShowsWhileAFreeDrawWaitsAndIsDoneOnceTheGameOpens()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			TutorialsManager tutorials = TutorialsManager.Instance;
			// The hint shows while the free draw waits; opening the game ends it and the server
			// records it as DailyCardGame.
			Assert.True(world.StepUntil(() => tutorials.ShouldHighlight(TutorialsManager.Hint.DailyCardGame), 3000));
			GameManager.Instance.ShowCardGame();
			Assert.True(world.StepUntil(() => !tutorials.ShouldHighlight(TutorialsManager.Hint.DailyCardGame)));
			Assert.True(world.StepUntil(() => Has(world.ServerPlayer()["tutorials"], "DailyCardGame")));
			world.Settle();
		}
	}

	[Fact]
	public void AShowMeHowButtonOfADailyMissionStartsTheGuideThatHighlightsTheWay()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			BaseDailyMission mission = DrawDailyMission(world);
			// The stronghold scene's main camera, which the guides move.
			GameObject camera = new GameObject("MainCamera");
			// The tag lets Camera.main find this camera, which the guides move.
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			DailyMissionItem card = new GameObject("Card").AddComponent<DailyMissionItem>();
			card._mission = mission;
			ShowMeHowButton button = new GameObject("ShowMeHow").AddComponent<ShowMeHowButton>();
			button._dailyMissionItem = card;
			ShowMeHowManager.ShowMeHow kind = ShowMeHowManager.Instance.GetShowMeHowTypeOfMission(mission);
			// The drawn mission has a guide; a mission of kind NONE would have none to start.
			Assert.NotEqual(ShowMeHowManager.ShowMeHow.NONE, kind);
			Click(button);
			// The guide has started once any element is highlighted.
			Assert.True(world.StepUntil(() => Field<List<TutorialElementDescriptor>>(TutorialsManager.Instance, "m_highlightedElements").Count > 0));
			world.Settle();
		}
	}

	[Fact]
	public void TheLeadersAreLoadedSwitchedAndAFallenLeaderWaitsToHealWithTheServerKeepingIt()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			LeaderManager leaders = LeaderManager.Instance;
			// The switch moves from Captain Jack Barrel to Walker le Planc, and the server keeps
			// the new leader.
			Assert.Equal(UnitTypes.LEADER_CAPTAIN_JACK_BARREL, leaders.Leader);
			Click(new GameObject("SwitchLeader").AddComponent<SwitchLeader>());
			Assert.Equal(UnitTypes.LEADER_WALKER_LE_PLANC, leaders.Leader);
			world.Settle();
			Assert.Equal("LEADER_WALKER_LE_PLANC", (string)world.ServerPlayer()["leaders"]["leader"]);

			// Setting the respawn time makes the leader not ready until it passes.
			leaders.SetLeaderRespawnTime();
			Assert.False(GameManager.Instance.IsLeaderReady());
			DateTime back = leaders.Leader_RespawnTime;
			world.Settle();
			JsonObject kept = (JsonObject)world.ServerPlayer()["leaders"];
			Assert.Equal("LEADER_WALKER_LE_PLANC", (string)kept["leader"]);
			// Both leaders stay on the server's list, the switched one still chosen.
			Assert.Equal(2, ((JsonArray)kept["leaders"]).Count);

			// At the next start he is back at the time set at his fall, not a whole wait after the start.
			using (World again = World.Boot(world.Run))
			{
				Assert.True(again.StepUntil(() => LeaderManager.Instance.Leader == UnitTypes.LEADER_WALKER_LE_PLANC));
				// The loaded respawn time equals the one set at the fall.
				Assert.Equal(back, LeaderManager.Instance.Leader_RespawnTime);
				again.Settle();
			}
		}
	}

	[Fact]
	public void ExperienceRaisesTheLevelAndPaysItsReward()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			int level = GameManager.Instance.GetLevel();
			int skulls = GameManager.Instance.GetSkulls();
			AddExperience add = new GameObject("AddExperience").AddComponent<AddExperience>();
			add.Amount = 100;
			Click(add);
			// Adding 100 experience raises the level by one and pays 5 skulls for it.
			Assert.Equal(level + 1, GameManager.Instance.GetLevel());
			Assert.Equal(skulls + 5, GameManager.Instance.GetSkulls());
			world.Settle();
		}
	}

	/// <summary>
	/// Used as the friend's key under players and as the id the friend's stronghold is loaded with.
	/// </summary>
	const string FriendId = "f1e2d3c4b5a6978812345678";

	/// <summary>The returning player, with a friend (a copy of him) on the server, visiting the friend's stronghold.</summary>
	static World VisitFriend(Action<JsonObject> change)
	{
		string run = RunWith(state =>
		{
			JsonObject friend = new JsonObject();
			// Profile and buildings are copied through ToJsonString and Parse, since a JsonNode
			// can have only one parent and reusing the player's nodes would throw.
			friend["profile"] = JsonNode.Parse(Player(state)["profile"].ToJsonString());
			// One copied profile entry is set to FriendId, so the copy differs from the player
			// there.
			friend["profile"]["-1075472192"] = FriendId;
			friend["buildings"] = JsonNode.Parse(Player(state)["buildings"].ToJsonString());
			state["players"][FriendId] = friend;
			// The caller's change runs after the friend is added, so it can edit him too.
			if (change != null)
				change(state);
		});
		World world = World.Boot(run);
		world.LoadStronghold();
		// Asks for the friend's stronghold, waits until the server is asked for it, then loads the
		// scene and waits for the friend's buildings.
		GameManager.Instance.LoadLevel("Game", LevelType.FRIEND_STRONGHOLD, FriendId, string.Empty);
		Assert.True(world.StepUntil(() => World.AskedFor(LevelType.FRIEND_STRONGHOLD)));
		world.LoadLevel("Game");
		Assert.True(world.StepUntil(() => BuildingManager.Instance.BuildingsLoaded && Field<string>(BuildingManager.Instance, "m_LoadedPlayerId") == FriendId));
		world.Settle();
		return world;
	}

	[Fact]
	public void TheSpecialGiftShowsInAFriendsStrongholdDuringItsEventAndWaitsForAPurchase()
	{
		using (World world = VisitFriend(state => state["app_parameters"] = JsonNode.Parse("{\"isPiggySpecialGiftActive\":true}")))
		{
			GameManager.Instance.currentEvent = eEventType.VALENTINE;
			GameObject holder = new GameObject("SpecialGift");
			// The holder is inactive while the item is added, so its sprite is set before the item
			// wakes.
			holder.SetActive(false);
			SpecialGiftItem item = holder.AddComponent<SpecialGiftItem>();
			item.m_Sprite = new GameObject("Sprite").AddComponent<UISprite>();
			holder.SetActive(true);
			world.Settle();
			// The event parameter from app_parameters reaches the game and the gift's sprite
			// shows.
			Assert.True(GameManager.Instance.isPiggySpecialGiftActive);
			Assert.True(item.m_Sprite.gameObject.activeSelf);
			// No purchase of the gift was paid (the store stays unpaid): the item stays unusable.
			Assert.False(item.IsSetEnabled());
		}
	}

	static UIButton Button(string name)
	{
		// A UIButton with a child UILabel.
		UIButton button = new GameObject(name).AddComponent<UIButton>();
		new GameObject("Label").AddComponent<UILabel>().transform.parent = button.transform;
		return button;
	}

	[Fact]
	public void AGiftBarrelPlacedInAFriendsStrongholdAndTheGiftSentAreKeptForTheFriend()
	{
		// The sender has a name, for the friend to see on the barrel.
		using (World world = VisitFriend(state => Player(state)["profile"]["-1075478483"] = "Calico"))
		{
			// The gift item, enabled once the server lets a gift go to the friend: a touch brings the barrel,
			// placed then (PlaceBuilding's part), and the send-gift dialog it opens.
			GiftBarrelItem item = new GameObject("GiftItem").AddComponent<GiftBarrelItem>();
			// The item is enabled only once the server allows a gift to this friend.
			Assert.True(world.StepUntil(() => item.IsSetEnabled()));
			item.OnActivate();
			TouchManager.onPress(item.gameObject);
			// The touch gives a building being moved, which is the gift barrel; its data is then
			// sent to the server.
			Building barrel = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();
			Assert.IsType<BuildingGiftBarrel>(barrel);
			BuildingManager.Instance.AddBuildingDataToBackEnd(barrel.Data);

			SendGiftDialog dialog = new GameObject("SendGift").AddComponent<SendGiftDialog>();
			dialog.goldButton = Button("Gold");
			dialog.rumButton = Button("Rum");
			dialog.skullButton = Button("Skulls");
			dialog.sendButton = Button("Send");
			dialog.Init(FriendId);
			world.Settle();
			int gold = GameManager.Instance.GetTotalGold();
			int rum = GameManager.Instance.GetTotalRum();
			int skulls = GameManager.Instance.GetSkulls();
			// Held, the gold and the rum rise by 100 a step.
			Hold(world, dialog.goldButton, () => (int)Field<ObscuredInt>(dialog, "goldValue") == 200);
			Hold(world, dialog.rumButton, () => (int)Field<ObscuredInt>(dialog, "rumValue") == 100);
			UIEventListener.Get(dialog.skullButton.gameObject).onClick(dialog.skullButton.gameObject);
			// Send is tapped twice, yet the sender loses only 200 gold, 100 rum and 1 skull, one
			// charge.
			UIEventListener.Get(dialog.sendButton.gameObject).onClick(dialog.sendButton.gameObject);
			UIEventListener.Get(dialog.sendButton.gameObject).onClick(dialog.sendButton.gameObject);
			world.Settle();
			// What is sent leaves the sender.
			Assert.Equal(gold - 200, GameManager.Instance.GetTotalGold());
			Assert.Equal(rum - 100, GameManager.Instance.GetTotalRum());
			Assert.Equal(skulls - 1, GameManager.Instance.GetSkulls());

			JsonObject friendState = world.ServerPlayer(FriendId);
			JsonObject gift = (JsonObject)((JsonArray)friendState["gifts"])[0];
			// The friend's first gift names the sender and holds the skull.
			Assert.Equal(World.PlayerId, (string)gift["from"]);
			Assert.Equal(1, (int)gift["skull"]);
			// The friend's barrel carries it.
			JsonNode kept = ((JsonObject)friendState["buildings"]).Single(b => (string)b.Value["type"] == "GIFT_BARREL").Value;
			Assert.Equal(200, (int)kept["gift"]["gold"]);
			Assert.Equal(100, (int)kept["gift"]["rum"]);
			Assert.Equal(1, (int)kept["gift"]["skull"]);
			// With its sender, for the friend to see.
			Assert.Equal(World.PlayerId, (string)kept["message_author"]);
			Assert.Equal("Calico", (string)kept["message_author_name"]);
		}
	}

	static void Hold(World world, UIButton button, Func<bool> until)
	{
		// Presses, steps until the value is reached, then releases; the release is skipped if the
		// wait fails.
		UIEventListener.Get(button.gameObject).onPress(button.gameObject, true);
		Assert.True(world.StepUntil(until));
		UIEventListener.Get(button.gameObject).onPress(button.gameObject, false);
	}

	[Fact]
	public void AGiftBarrelFromTheServerStandsAndPaysWhatItsSenderSent()
	{
		string run = RunWith(state =>
		{
			JsonObject player = Player(state);
			// Gold and rum start at 0, and a friend's barrel g1 holds 200 gold, 100 rum, 1 skull
			// and a message.
			player["profile"]["gold"] = 0;
			player["profile"]["rum"] = 0;
			// A barrel a friend placed in the player's stronghold, with what he sent and his name, as the server keeps it.
			player["buildings"]["g1"] = JsonNode.Parse("{\"id\":\"g1\",\"type\":\"GIFT_BARREL\",\"level\":1,\"position\":{\"x\":16,\"y\":1,\"z\":16},\"message_author\":\"b2c3d4e5f60718293a4b5c6d\",\"message_author_name\":\"Blackbeard\",\"gift\":{\"gold\":200,\"rum\":100,\"skull\":1,\"message\":\"Fair winds\"}}");
		});
		using (World world = World.Boot(run))
		{
			world.LoadStronghold();
			// The receive window as its prefab holds it.
			GameObject window = new GameObject("ReceiveGift");
			// The receive window is filled while inactive and registered for RECEIVE_GIFT.
			window.SetActive(false);
			window.AddComponent<UIPanel>();
			GiftPopUp shown = window.AddComponent<GiftPopUp>();
			shown._okButton = Child<UIWidget>(window, "Ok").gameObject;
			shown._messageLabel = Child<UILabel>(window, "Message");
			GUIManager.Instance.inGamePanelResources.Add(new NewPanelContainer { ID = PanelContainer.ContainerID.RECEIVE_GIFT, resource = window });
			// The barrel's chest, as its prefab holds it.
			BuildingGiftBarrel building = UnityEngine.Object.FindObjectOfType<BuildingGiftBarrel>();
			GiftBarrel barrel = Child<GiftBarrel>(building.gameObject, "Chest");
			// The chest's amounts come from the barrel's server data once loaded.
			Assert.True(world.StepUntil(() => barrel.GoldAmount == 200 && barrel.RumAmount == 100 && barrel.SkullAmount == 1));
			int gold = GameManager.Instance.GetTotalGold();
			int rum = GameManager.Instance.GetTotalRum();
			int skulls = GameManager.Instance.GetSkulls();

			// Tapped, the barrel sounds, bounces and opens the window; its OK pays the gift and removes the barrel.
			barrel.BeginCollect(barrel);
			Assert.True(world.StepUntil(() => GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RECEIVE_GIFT));
			GiftPopUp popUp = GUIManager.Instance.GetCurrentInGameWindow().GetComponent<GiftPopUp>();
			// The window shows the sender's message, and his name in its sender line.
			Assert.Equal("Fair winds", popUp._messageLabel.text);
			Assert.Equal("Blackbeard", barrel.PlayerName);
			UIEventListener.Get(popUp._okButton).onClick(popUp._okButton);
			// OK pays 200 gold, 100 rum and 1 skull.
			Assert.Equal(gold + 200, GameManager.Instance.GetTotalGold());
			Assert.Equal(rum + 100, GameManager.Instance.GetTotalRum());
			Assert.Equal(skulls + 1, GameManager.Instance.GetSkulls());
			world.Settle();
			// After settling, the server holds no g1.
			Assert.Null(world.ServerPlayer()["buildings"]["g1"]);
		}
	}
}
