/// <summary>
/// The bloom's resolution and blur kinds: ee is the resolution (SINGLE renders at a quarter, the
/// other at half size), ed the blur (HIGH uses the second pair of passes).
/// </summary>
internal sealed partial class BloomOptimized
{
	internal enum ee
	{
		SINGLE,
		DOUBLE
	}

	public enum ed
	{
		STANDARD,
		HIGH
	}
}
