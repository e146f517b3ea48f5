// Stand-in for UnityEngine.Time: game time advances by a fixed step each frame so that runs repeat;
// realtimeSinceStartup is real time.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Seconds of game time per frame.</summary>
		public const float FrameStep = 1f / 30f;
		static readonly Stopwatch clock = Stopwatch.StartNew();

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Unity gives the time the latest fixed step started, but this stub gives Time.time.
		/// </summary>
		public static float fixedTime { get { return time; } }
		/// <summary>
		/// Unlike Unity, this is not smoothed here.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;

		static float levelLoadTime;

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = FrameStep;
			unscaledTime += FrameStep;
			deltaTime = FrameStep * timeScale;
			time += deltaTime;
		}

		internal static void LevelLoaded() { levelLoadTime = time; }

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = levelLoadTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
