using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The returning player's game as the start runs it: the server stand-in in-process on a free port,
/// with a copy of example/returning-player's state and example/StreamingAssets' documents, and the
/// example's scenes (Loader, menu level, play button) up to the stronghold being asked for. Past that
/// point the test plays the engine's part of the blocked level load (see README).
/// </summary>
sealed partial class World : IDisposable
{
	static readonly string[] Names = { "GAME_SERVER_PORT", "SERVER_DATA_PATH", "SERVER_DOCUMENTS_PATH", "GAME_SERVER_STOP_AFTER", "PERSISTENT_DATA_PATH" };

	/// <summary>The returning player of example/returning-player.</summary>
	internal const string PlayerId = "a1b2c3d4e5f60718293a4b5c";

	internal readonly string Root;
	/// <summary>This run's folder: server/ (the state file) and player/ (the device's saved data).</summary>
	internal readonly string Run;
	internal readonly int Port;
	readonly Dictionary<string, string> saved;

	World(string run)
	{
		Root = RepositoryRoot();
		Run = run ?? Prepared(state => { });
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		saved = Names.ToDictionary(n => n, Environment.GetEnvironmentVariable);
	}

	/// <summary>
	/// Starts the server stand-in and the game, and runs frames until the returning player's stronghold
	/// is asked for. <paramref name="run"/> is an earlier world's folder, to start again on what it saved.
	/// </summary>
	internal static World Boot(string run = null)
	{
		World world = Settings(run);
		world.StartServer();
		world.Start();
		Assert.True(world.StepUntil(() => AskedFor(LevelType.STRONGHOLD), 1500), "the returning player's stronghold was not asked for");
		return world;
	}

	/// <summary>The start as Boot runs it, with no server reachable yet (StartServer starts it).</summary>
	internal static World BootWithoutServer()
	{
		World world = Settings(null);
		world.Start();
		return world;
	}

	static World Settings(string run)
	{
		EngineLoop.Reset();
		// As in a fresh process: the game's reply cache (static) is empty.
		((System.Collections.IDictionary)typeof(Cache).GetField("_cache", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		World world = new World(run);
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", world.Port.ToString());
		Environment.SetEnvironmentVariable("SERVER_DATA_PATH", Path.Combine(world.Run, "server"));
		Environment.SetEnvironmentVariable("SERVER_DOCUMENTS_PATH", Path.Combine(world.Root, "example", "StreamingAssets"));
		Environment.SetEnvironmentVariable("GAME_SERVER_STOP_AFTER", "120");
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(world.Run, "player"));
		return world;
	}

	/// <summary>The server stand-in's own program, on a background thread; it stops by itself.</summary>
	internal void StartServer()
	{
		MethodInfo main = Assembly.Load("Server").GetType("GameServer.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
		Thread server = new Thread(() => main.Invoke(null, new object[] { new string[0] })) { IsBackground = true };
		server.Start();
		Assert.True(SpinWait.SpinUntil(() => Listening(Port), 10000), "the server stand-in did not start");
	}

	/// <summary>The player opens the build's first scene; the example's scenes hold the rest.</summary>
	void Start()
	{
		EngineLoop.LevelLoaded = Scene.LevelLoaded;
		Application.LoadLevel(Scene.FirstLevel);
	}

	/// <summary>Whether GameManager has asked for a level of this type (its load stops at the hidden Invoke).</summary>
	internal static bool AskedFor(LevelType type)
	{
		return GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == type;
	}

	/// <summary>
	/// The engine's part of the level load that GameManager asked for: the level named, with what its
	/// scene holds (Scene.LevelLoaded), and GameManager told as Unity tells it.
	/// </summary>
	internal void LoadLevel(string level)
	{
		Application.LoadLevel(level);
		EngineLoop.Step();
	}

	/// <summary>The stronghold's level, loaded once asked for, with the player's buildings from the server.</summary>
	internal void LoadStronghold()
	{
		LoadLevel("Game");
		Assert.True(StepUntil(() => BuildingManager.Instance.BuildingsLoaded), "the stronghold's buildings did not load");
	}

	/// <summary>Runs frames (letting the server's replies arrive, late on a loaded machine) until the condition holds.</summary>
	internal bool StepUntil(Func<bool> condition, int frames = 6000)
	{
		for (int frame = 0; frame < frames; frame++)
		{
			if (condition())
				return true;
			EngineLoop.Step();
			Scene.Play();
			Thread.Sleep(2);
		}
		return condition();
	}

	static readonly FieldInfo Queue = typeof(NetworkManager).GetField("m_NetworkQueue", BindingFlags.Instance | BindingFlags.NonPublic);

	/// <summary>Runs frames until every request the game queued has been answered, with the game still online.</summary>
	internal void Settle()
	{
		Assert.True(StepUntil(() => ((System.Collections.IList)Queue.GetValue(NetworkManager.Instance)).Count == 0), "requests still queued");
		Assert.True(NetworkManager.Instance.IsOnline(), "the game went offline");
	}

	/// <summary>The server stand-in's state file as it stands.</summary>
	internal JsonObject ServerState()
	{
		return (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(Run, "server", "server-state.json")));
	}

	/// <summary>A player's entry in the server's state.</summary>
	internal JsonObject ServerPlayer(string id = PlayerId)
	{
		return (JsonObject)ServerState()["players"][id];
	}

	public void Dispose()
	{
		EngineLoop.LevelLoaded = null;
		EngineLoop.Reset();
		foreach (KeyValuePair<string, string> pair in saved)
			Environment.SetEnvironmentVariable(pair.Key, pair.Value);
	}

	/// <summary>
	/// Whether the port is listening, asked of the system rather than by connecting: a probe that
	/// connects and drops at once can reach the listener's first accept as a reset connection, which
	/// crashes HttpListener.Start.
	/// </summary>
	static bool Listening(int port)
	{
		return System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == port);
	}

	static string RepositoryRoot()
	{
		string root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "example", "returning-player")))
			root = Path.GetDirectoryName(root);
		return root;
	}

	/// <summary>A copy of example/returning-player whose server state is changed first, to start a world on.</summary>
	internal static string Prepared(Action<JsonObject> change)
	{
		string run = Path.Combine(Path.GetTempPath(), "game-world-" + Guid.NewGuid().ToString("N"));
		CopyFolder(Path.Combine(RepositoryRoot(), "example", "returning-player"), run);
		string statePath = Path.Combine(run, "server", "server-state.json");
		JsonObject state = (JsonObject)JsonNode.Parse(File.ReadAllText(statePath));
		change(state);
		File.WriteAllText(statePath, state.ToJsonString());
		return run;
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
