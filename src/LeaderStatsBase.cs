using UnityEngine;

/// <summary>
/// Base of the leader panels that show the leader's points: originalValues are the saved points
/// and additionalValues the points chosen but not saved yet, one entry each for hitpoints, damage,
/// movement, the two active and the two passive talents. Stat indicators under the panel read them.
/// </summary>
public class LeaderStatsBase : MonoBehaviour
{
	public int[] originalValues;
	public int[] additionalValues;
}
