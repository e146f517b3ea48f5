using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in's scene and clock are one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
	/// <summary>Saved data (PlayerPrefs, the game's files) goes to a fresh folder for each test run.</summary>
	[ModuleInitializer]
	internal static void Init()
	{
		string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
		Directory.CreateDirectory(data);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
		Environment.SetEnvironmentVariable("RANDOM_SEED", "1");
	}
}
