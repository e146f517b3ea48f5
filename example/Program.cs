// The host's part of the start: what the first scene and the loaded levels hold, made with the game's
// own classes, and the engine stand-in's frame loop run until the game quits or the frame limit.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

// The tests start the game through the same scenes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

static class Program
{
	static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 1000;

		EngineLoop.LevelLoaded = Scene.LevelLoaded;
		// The player opens the build's first scene, the one that holds the Loader.
		Application.LoadLevel(Scene.FirstLevel);

		int frame = 0;
		for (; frame < frames && !EngineLoop.QuitRequested; frame++)
		{
			EngineLoop.Step();
			Scene.Play();
			Thread.Sleep(5);
		}
		Debug.Log("[Example] stopped after " + frame + " frames" + (EngineLoop.QuitRequested ? " (the game quit)" : string.Empty)
			+ "; level " + Application.loadedLevelName + ", buildings loaded: " + (BuildingManager.Instance != null && BuildingManager.Instance.BuildingsLoaded));
		if (BuildingManager.Instance != null)
		{
			foreach (Building building in UnityEngine.Object.FindObjectsOfType<Building>())
			{
				Debug.Log("[Example] building " + building.buildingType + " level " + building.Data.Level + " placed at " + building.transform.position);
			}
		}
		return 0;
	}
}

/// <summary>What the scenes would hold.</summary>
static class Scene
{
	/// <summary>The build's first scene (index 0), where GameManager returns between levels.</summary>
	internal const string FirstLevel = "_Loading";

	/// <summary>The levels of the player's stronghold and the camps (TutorialsManager.StartGame and StartGame.OnClick load them).</summary>
	static readonly string[] GameLevels = { "Game", "RaidCampMission" };

	/// <summary>The managers that the menu level holds and that live across levels.</summary>
	static GameObject CreateManagers()
	{
		GameObject managers = new GameObject("Game");
		// The audio manager's pool of sources, which the scene sets before its Awake builds the pool.
		managers.SetActive(false);
		managers.AddComponent<AudioManager>().audioPoolSize = 8;
		managers.SetActive(true);
		managers.AddComponent<NetworkManager>();
		managers.AddComponent<GameDataManager>();
		managers.AddComponent<GameManager>();
		managers.AddComponent<AudioDataContainer>();
		managers.AddComponent<TouchManager>();
		managers.AddComponent<TutorialsManager>();
		managers.AddComponent<BuildScenes>().levels.AddRange(new[] { FirstLevel, StringTable.Get(-1075542086) });
		BuildScenes.Instance.levels.AddRange(GameLevels);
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
		managers.AddComponent<RaidManager>();
		managers.AddComponent<ParticleManager>();
		managers.AddComponent<OffersManager>();
		managers.AddComponent<UniRateListener>();
		// The rating plug-in's object, whose prompt UniRateListener opens.
		managers.AddComponent<UniRate>();
		// SquadBuilder looks the spawner up on TouchManager's object.
		managers.AddComponent<Spawner>();
		return managers;
	}

	static StartGame playButton;

	/// <summary>What each loaded level holds.</summary>
	internal static void LevelLoaded(string level)
	{
		Debug.Log("[Example] level loaded: " + level);
		if (level == FirstLevel)
		{
			// The Loader object, named as the age-verification callback expects.
			new GameObject(StringTable.Get(-1075495740)).AddComponent<Loader>();
		}
		if (level == StringTable.Get(-1075542086))
		{
			GameObject managers = CreateManagers();
			// The UI root lives with the managers, across levels.
			GameObject gui = new GameObject("GUI");
			gui.transform.parent = managers.transform;
			gui.AddComponent<GUIManager>();
			playButton = new GameObject("PlayNow").AddComponent<StartGame>();
		}
		if (Array.IndexOf(GameLevels, level) >= 0)
		{
			// The island's ground, on the layer the buildings are placed on and walls snap to, its
			// top above the water line that Building._AttachAnchors asks for.
			GameObject ground = new GameObject("Ground");
			ground.layer = LayerMask.NameToLayer("Ground");
			BoxCollider box = ground.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 0.5f, 0f);
			box.size = new Vector3(120f, 1f, 120f);
			// The level's camera, looking down on the island.
			GameObject view = new GameObject("Main Camera");
			view.tag = "MainCamera";
			view.AddComponent<Camera>();
			view.transform.position = new Vector3(0f, 30f, -30f);
			view.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
		}
		if (level == GameLevels[0])
		{
			// The stronghold's locked areas: the gold price of the first, second, ... area bought
			// (GridBlocker and its dialog ask BlockerManager for it).
			new GameObject("Blockers").AddComponent<BlockerManager>().goldPrices.AddRange(new[] { 500, 1500, 3000 });
		}
	}

	/// <summary>The player's part: clicks the play button once the game shows it.</summary>
	internal static void Play()
	{
		if (playButton && playButton.gameObject.activeInHierarchy)
		{
			Debug.Log("[Example] clicking " + playButton.name);
			playButton.gameObject.SendMessage("OnClick");
			playButton = null;
		}
	}
}
