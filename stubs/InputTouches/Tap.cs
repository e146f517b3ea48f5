// Stand-in for the touch-gesture plug-in's Tap: a tap or multi-tap.
using UnityEngine;

public class Tap
{
	/// <summary>Taps in the series (2 for a double tap).</summary>
	public int count;
	public int fingerCount;
	/// <summary>Screen position, in pixels.</summary>
	public Vector2 pos;
}
