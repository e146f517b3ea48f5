using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The start, as the example runs it: the first scene's Loader, the age-verification callback, the
/// menu level's managers, login and player data from the server stand-in, and the returning player's
/// stronghold with its buildings loaded and placed.
/// </summary>
public class BootTests
{
	[Fact]
	public void BootLoadsTheReturningPlayersStronghold()
	{
		EngineLoop.Reset();
		string root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "example", "returning-player")))
			root = Path.GetDirectoryName(root);
		string run = Path.Combine(Path.GetTempPath(), "game-boot-" + Guid.NewGuid().ToString("N"));
		CopyFolder(Path.Combine(root, "example", "returning-player"), run);

		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();

		string[] names = { "GAME_SERVER_PORT", "SERVER_DATA_PATH", "SERVER_DOCUMENTS_PATH", "GAME_SERVER_STOP_AFTER", "PERSISTENT_DATA_PATH" };
		Dictionary<string, string> saved = names.ToDictionary(n => n, Environment.GetEnvironmentVariable);
		try
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_PORT", port.ToString());
			Environment.SetEnvironmentVariable("SERVER_DATA_PATH", Path.Combine(run, "server"));
			Environment.SetEnvironmentVariable("SERVER_DOCUMENTS_PATH", Path.Combine(root, "example", "StreamingAssets"));
			Environment.SetEnvironmentVariable("GAME_SERVER_STOP_AFTER", "90");
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(run, "player"));

			// The server stand-in's own program, on a background thread; it stops by itself.
			MethodInfo main = Assembly.Load("Server").GetType("GameServer.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
			Thread server = new Thread(() => main.Invoke(null, new object[] { new string[0] })) { IsBackground = true };
			server.Start();
			Assert.True(SpinWait.SpinUntil(() => Listening(port), 10000), "the server stand-in did not start");

			StartGame playButton = null;
			EngineLoop.LevelLoaded = level =>
			{
				if (level == "_Loading")
					new GameObject(StringTable.Get(-1075495740)).AddComponent<Loader>();
				else if (level == StringTable.Get(-1075542086))
					playButton = MenuLevel();
			};
			Application.LoadLevel("_Loading");
			Func<bool> loaded = () => BuildingManager.Instance != null && BuildingManager.Instance.BuildingsLoaded;
			for (int frame = 0; frame < 1500 && !loaded(); frame++)
			{
				EngineLoop.Step();
				if (playButton)
				{
					playButton.gameObject.SendMessage("OnClick");
					playButton = null;
				}
				Thread.Sleep(2);
			}

			Assert.Equal("Game", Application.loadedLevelName);
			Assert.True(BuildingManager.Instance.IsPlayersStronghold);
			Assert.Equal(new[] { "CARPENTER", "GOLD_STORAGE", "MANSION", "RUM_STORAGE", "TAVERN" },
				BuildingManager.Instance.GetPlayerBuildings().Select(b => b.Type.ToString()).OrderBy(t => t).ToArray());
			Building mansion = UnityEngine.Object.FindObjectsOfType<Building>().Single(b => b.buildingType == eBuildingType.MANSION);
			Building gold = UnityEngine.Object.FindObjectsOfType<Building>().Single(b => b.buildingType == eBuildingType.GOLD_STORAGE);
			Assert.Equal(new Vector3(0f, 0f, 0f), mansion.transform.position);
			Assert.Equal(new Vector3(8f, 0f, 0f), gold.transform.position);

			// Leaving the stronghold destroys its buildings with the level, but they stay the player's:
			// loading it again brings the same five back from the server.
			GameManager.Instance.LoadLevel("Game", LevelType.STRONGHOLD);
			for (int frame = 0; frame < 300 && (mansion || UnityEngine.Object.FindObjectsOfType<Building>().Length < 5); frame++)
			{
				EngineLoop.Step();
				Thread.Sleep(2);
			}
			Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<Building>().Length);
			Assert.Equal(5, BuildingManager.Instance.GetPlayerBuildings().Count);
		}
		finally
		{
			EngineLoop.LevelLoaded = null;
			EngineLoop.Reset();
			foreach (KeyValuePair<string, string> pair in saved)
				Environment.SetEnvironmentVariable(pair.Key, pair.Value);
		}
	}

	/// <summary>What the menu level holds: the managers that live across levels, the UI and the play button.</summary>
	static StartGame MenuLevel()
	{
		GameObject managers = new GameObject("Game");
		managers.AddComponent<NetworkManager>();
		managers.AddComponent<GameDataManager>();
		managers.AddComponent<GameManager>();
		managers.AddComponent<AudioDataContainer>();
		managers.AddComponent<AudioManager>();
		managers.AddComponent<TouchManager>();
		managers.AddComponent<TutorialsManager>();
		managers.AddComponent<BuildScenes>().levels.AddRange(new[] { "_Loading", StringTable.Get(-1075542086), "Game", "RaidCampMission" });
		managers.AddComponent<LeaderManager>();
		managers.AddComponent<BuffManager>();
		managers.AddComponent<SocialManager>();
		managers.AddComponent<ReplayManager>();
		managers.AddComponent<EventManager>();
		managers.AddComponent<PurchaseManager>();
		managers.AddComponent<NotificationManager>();
		managers.AddComponent<MissionManager>();
		managers.AddComponent<DailyMissionManager>();
		managers.AddComponent<BuildingManager>();
		managers.AddComponent<UnitManager>();
		managers.AddComponent<QuabefenAppParameters>();
		GameObject gui = new GameObject("GUI");
		gui.transform.parent = managers.transform;
		gui.AddComponent<GUIManager>();
		return new GameObject("PlayNow").AddComponent<StartGame>();
	}

	static bool Listening(int port)
	{
		try
		{
			using (TcpClient client = new TcpClient())
			{
				client.Connect(IPAddress.Loopback, port);
				return true;
			}
		}
		catch (SocketException)
		{
			return false;
		}
	}

	static void CopyFolder(string from, string to)
	{
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
	}
}
