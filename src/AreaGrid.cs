using UnityEngine;

/// <summary>
/// A grid of square cells on the ground: width cells along X and depth cells along Z from origin
/// (the corner of cell 0,0), each cellSize wide.
/// </summary>
public class AreaGrid
{
	public Vector3 origin;
	public float cellSize;
	public int width;
	public int depth;

	public AreaGrid(Vector3 origin, float cellSize, int width, int depth)
	{
		this.origin = origin;
		this.cellSize = cellSize;
		this.width = width;
		this.depth = depth;
	}
}
