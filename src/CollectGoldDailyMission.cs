/// <summary>
/// Daily mission counting gold collected toward the rarity's requirement.
/// </summary>
public class CollectGoldDailyMission : BaseDailyMission
{
	public override bool DailyMissionCompleted
	{
		get
		{
			// Complete once progress reaches the requirement; further collection still adds to
			// progress.
			return _progress >= Rarity._requirement;
		}
	}

	public override bool DailyMissionAvailable()
	{
		return true;
	}

	public override void AddGoldCollected(int moneyAmount)
	{
		// Hidden missions ignore collected gold and are not marked as modified.
		if (!_visible)
		{
			return;
		}
		_modified = true;
		_progress += moneyAmount;
	}
}
