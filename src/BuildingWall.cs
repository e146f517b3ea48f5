using UnityEngine;

/// <summary>
/// One segment of a wall between two wall corners. Corners spawn the segments along the line
/// between them (see BuildingWallCorner); a segment is then moved, placed, damaged and destroyed
/// like any other building.
/// </summary>
public class BuildingWall : Building
{
}
