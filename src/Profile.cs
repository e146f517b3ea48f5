using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Timing of named code sections: StartProfile starts the clock of a section of a group,
/// EndProfile stops it and adds the time to the section's total and count. Ending a section that
/// was not started does nothing, so the same section can end on either of two paths.
/// </summary>
internal static class Profile
{
	private static readonly Dictionary<string, Stopwatch> running = new Dictionary<string, Stopwatch>();

	private static readonly Dictionary<string, double> totalMilliseconds = new Dictionary<string, double>();

	private static readonly Dictionary<string, int> counts = new Dictionary<string, int>();

	internal static void StartProfile(string group, string section)
	{
		string key = group + "/" + section;
		Stopwatch watch;
		if (!running.TryGetValue(key, out watch))
		{
			watch = new Stopwatch();
			running[key] = watch;
		}
		watch.Restart();
	}

	internal static void EndProfile(string group, string section)
	{
		string key = group + "/" + section;
		Stopwatch watch;
		if (!running.TryGetValue(key, out watch) || !watch.IsRunning)
		{
			return;
		}
		watch.Stop();
		double total;
		totalMilliseconds.TryGetValue(key, out total);
		totalMilliseconds[key] = total + watch.Elapsed.TotalMilliseconds;
		int count;
		counts.TryGetValue(key, out count);
		counts[key] = count + 1;
	}
}
