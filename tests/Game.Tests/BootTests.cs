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
/// menu level's managers, login and player data from the server stand-in, up to the returning
/// player's stronghold being asked for.
/// </summary>
public class BootTests
{
	[Fact]
	public void BootLoadsTheReturningPlayerAndAsksForTheStronghold()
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
			// The stronghold's level load is started by GameManager.LoadLevel through an Invoke of a
			// hidden method name; with the string resource absent that name matches no method, so the
			// boot is checked up to the stronghold being asked for with the player's data loaded.
			Func<bool> asked = () => GameManager.Instance != null && GameManager.Instance.CurrentLevel != null
				&& GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD;
			for (int frame = 0; frame < 1500 && !asked(); frame++)
			{
				EngineLoop.Step();
				if (playButton)
				{
					playButton.gameObject.SendMessage("OnClick");
					playButton = null;
				}
				Thread.Sleep(2);
			}

			Assert.True(asked(), "the returning player's stronghold was not asked for");
			Assert.Equal("a1b2c3d4e5f60718293a4b5c", GameManager.Instance.GetPlayerId());
			Assert.True(NetworkManager.Instance.IsOnline());
			Assert.True(MissionManager.Instance.DoneLoading);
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
