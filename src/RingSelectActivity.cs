/// <summary>
/// Activities offered in a building's ring (radial) selection.
/// </summary>
public enum RingSelectActivity
{
	LIGHTHOUSE_BONUS
}
