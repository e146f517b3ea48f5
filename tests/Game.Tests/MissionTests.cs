using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The missions: definitions loaded by MissionManager, progress counted from the game's events, rewards collected.</summary>
public class MissionTests
{
	static void Call(object target, string method, object argument)
	{
		MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { argument.GetType() }, null);
		m.Invoke(target, new[] { argument });
	}

	/// <summary>Points the game's server connection at a free port of 127.0.0.1 where nothing listens, so the requests the game sends on the way (the raid's save, the missions' saves) reach no server.</summary>
	static void NoServer()
	{
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		System.Environment.SetEnvironmentVariable("GAME_SERVER_PORT", ((System.Net.IPEndPoint)probe.LocalEndpoint).Port.ToString());
		probe.Stop();
	}

	const string Definitions =
		"{\"Missions\":[{\"name\":\"train\",\"id\":\"m1\",\"type\":\"TRAIN\",\"unit\":\"SCOUNDRELL\",\"milestones\":[" +
		"{\"id\":1,\"amount\":3,\"skulls\":2,\"exp\":50,\"gold\":0}," +
		"{\"id\":2,\"amount\":5,\"skulls\":4,\"exp\":80,\"gold\":0}]}]}";

	/// <summary>The game and UI managers, with the player loaded; MissionManager given the mission definitions (GetUserMissions) and then the player's saved progress.</summary>
	static GameManager LoadMissions(string savedProgress)
	{
		NoServer();
		EngineLoop.Reset();
		GameManager game = new GameObject("Game").AddComponent<GameManager>();
		// The player's level table, made when the player's credentials arrive (empty without the level config).
		typeof(GameManager).GetField("levelInfos", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(game, new System.Collections.Generic.Dictionary<int, PlayerLevelInfo>());
		new GameObject("UI").AddComponent<GUIManager>();
		new GameObject("Audio").AddComponent<AudioManager>();
		Call(MissionManager.Instance, "CreateMissions", new JSONObject(Definitions));
		Call(MissionManager.Instance, "OnMissionDataLoaded", savedProgress);
		return game;
	}

	[Fact]
	public void ATrainMissionCompletesFromTrainedUnitsAndPaysItsRewardLevelByLevel()
	{
		GameManager game = LoadMissions("{}");
		MissionManager missions = MissionManager.Instance;
		BaseMission mission = missions.Missions[0];
		int xp = game.Experience;
		int skulls = game.Skulls;

		missions.UnitBuilt(UnitTypes.SCOUNDRELL, 2);
		missions.UnitBuilt(UnitTypes.CLUBBER);
		Assert.False(mission.Completed);
		Assert.Null(missions.ReapTheRewards("m1"));
		missions.UnitBuilt(UnitTypes.SCOUNDRELL);
		Assert.True(mission.Completed);
		Assert.Equal(1, missions.GetCompletedMissionCount());

		// Units trained past the next level's goal before collecting complete that level at once.
		missions.UnitBuilt(UnitTypes.SCOUNDRELL, 2);
		Assert.Same(mission, missions.ReapTheRewards("m1"));
		Assert.Equal(xp + 50, game.Experience);
		Assert.Equal(skulls + 2, game.Skulls);
		Assert.Equal(2, mission.CurrentLevel);
		Assert.True(mission.Completed);

		Assert.Same(mission, missions.ReapTheRewards("m1"));
		Assert.Equal(xp + 130, game.Experience);
		Assert.Equal(skulls + 6, game.Skulls);
		Assert.True(mission.FullyCompleted);
		Assert.False(missions.HasCompletedMissions());
		Assert.Null(missions.ReapTheRewards("m1"));
	}

	[Fact]
	public void SavedProgressPutsAMissionBackAtItsLevelAndItsStatsCountOn()
	{
		GameManager game = LoadMissions("{\"Missions\":[{\"id\":\"m1\",\"level\":2,\"completed\":false,\"fullyCompleted\":false,\"collected\":false}]," +
			"\"Stats\":[{\"type\":\"SCOUNDRELS_TRAINED\",\"value\":4}]}");
		MissionManager missions = MissionManager.Instance;
		BaseMission mission = missions.Missions[0];
		Assert.Equal(2, mission.CurrentLevel);
		Assert.Equal(1, missions.missionsCompletedCount);

		missions.UnitBuilt(UnitTypes.SCOUNDRELL);
		Assert.True(mission.Completed);
		int skulls = game.Skulls;
		missions.ReapTheRewards("m1");
		Assert.Equal(skulls + 4, game.Skulls);
		Assert.True(mission.FullyCompleted);

		// A scene's second MissionManager destroys itself and leaves the loaded progress saving.
		new GameObject("Missions").AddComponent<MissionManager>();
		Assert.True(missions.DoneLoading);
	}

	[Fact]
	public void ADailyMissionPaysItsGemsOnlyOnceCompleteAndLeavesTheList()
	{
		NoServer();
		EngineLoop.Reset();
		GameManager game = new GameObject("Game").AddComponent<GameManager>();
		typeof(GameManager).GetField("levelData", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(game, new LevelData(0, LevelType.STRONGHOLD, string.Empty, string.Empty));
		new GameObject("UI").AddComponent<GUIManager>();
		new GameObject("Tutorials").AddComponent<TutorialsManager>();
		DailyMissionManager daily = new GameObject("Daily").AddComponent<DailyMissionManager>();
		// The player's current daily missions (GetCurrentDailyMissions): one held, not begun.
		Call(daily, "OnLoadMissionsList", "{\"missions\":[{\"id\":\"d1\",\"subtype\":\"TRAIN_UNITS\",\"value\":3,\"reward\":7,\"weight\":65," +
			"\"rarity\":\"COMMON\",\"visible\":true,\"progress\":0}]}");
		BaseDailyMission mission = daily.CurrentDailyMissions[0];
		int gems = game.GetGems();

		daily.UnitCreated(UnitTypes.SCOUNDRELL, 2);
		daily.CollectMission(mission);
		Assert.Equal(gems, game.GetGems());
		Assert.Equal(0, daily.GetCompletedDailyMissionCount());

		daily.UnitCreated(UnitTypes.CLUBBER, 1);
		Assert.Equal(1, daily.GetCompletedDailyMissionCount());
		daily.CollectMission(mission);
		Assert.Equal(gems + 7, game.GetGems());
		Assert.Empty(daily.CurrentDailyMissions);
	}
}
