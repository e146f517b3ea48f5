using System.Collections.Generic;

/// <summary>
/// Equality comparer for PowerupCategory dictionary keys that compares the values as numbers, so
/// lookups do not box the enum; ys is the shared instance.
/// </summary>
internal sealed class dm : IEqualityComparer<PowerupCategory>
{
	internal static readonly dm ys = new dm();

	public bool Equals(PowerupCategory x, PowerupCategory y)
	{
		return (int)x == (int)y;
	}

	public int GetHashCode(PowerupCategory obj)
	{
		return (int)obj;
	}
}
