// Stand-in for the touch-gesture plug-in's PinchInfo: one pinch step.
public class PinchInfo
{
	/// <summary>Change of the distance between the two fingers, in pixels.</summary>
	public float magnitude;
}
