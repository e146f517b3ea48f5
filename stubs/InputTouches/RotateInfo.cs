// Stand-in for the touch-gesture plug-in's RotateInfo: one two-finger rotate step.
public class RotateInfo
{
	/// <summary>Angle turned, in degrees.</summary>
	public float magnitude;
}
