using UnityEngine;

/// <summary>
/// A rectangle of cells of a navigation grid, set in the scene on a GridBlocker: width by depth
/// cells from cell (x, z).
/// </summary>
[System.Serializable]
public class AreaSubGrid
{
	public int x;
	public int z;
	public int width;
	public int depth;
}
