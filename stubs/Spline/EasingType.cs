// Stand-in for the spline helper's EasingType: how the samples of an expanded path are spread along it.
public enum EasingType
{
	/// <summary>Evenly.</summary>
	Linear,
	/// <summary>Close together at both ends and far apart in the middle (cubic ease-in-out).</summary>
	InOutCubic
}
