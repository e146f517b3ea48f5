/// <summary>
/// Points at the building being moved in the player's stronghold; it completes once the building
/// has been put down.
/// </summary>
public class HintManagerDragMe : HintBase
{
	public override TutorialsManager.Hint GetHintType()
	{
		return TutorialsManager.Hint.DragMe;
	}

	public override bool IsReadyToStart()
	{
		return TutorialsManager.Instance != null && BuildingManager.Instance != null && TutorialsManager.Instance.InPlayerStronghold()
			&& BuildingManager.Instance.IsMoving;
	}

	public override void Run()
	{
		if (BuildingManager.Instance == null || !BuildingManager.Instance.IsMoving)
		{
			Complete();
		}
	}
}
