/// <summary>
/// Move state of a building: not moving, picked up, or being dragged.
/// </summary>
public enum eBuildingMoveMode
{
	NONE,
	MOVE,
	MOVE_ACTIVE
}
