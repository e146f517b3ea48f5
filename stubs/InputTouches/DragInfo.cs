// Stand-in for the touch-gesture plug-in's DragInfo: one drag step of a finger or the mouse.
using UnityEngine;

public class DragInfo
{
	/// <summary>Movement since the last step, in pixels.</summary>
	public Vector2 delta;
	public int fingerCount;
	/// <summary>The finger's index, or for the mouse the button's.</summary>
	public int index;
	public bool isMouse;
}
