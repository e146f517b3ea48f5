// Stands in for the UI widget plug-in's RealTime: time that runs while the game's time scale is 0.
using UnityEngine;

public class RealTime : MonoBehaviour
{
	/// <summary>Seconds the last frame took, whatever the time scale.</summary>
	public static float deltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}
}
