/// <summary>
/// Always-available daily mission that counts trained units of any type while visible; it completes
/// once progress reaches the rarity requirement.
/// </summary>
public class TrainUnitsDailyMission : BaseDailyMission
{
	public override bool DailyMissionCompleted
	{
		get
		{
			if (_progress >= Rarity._requirement)
			{
				return true;
			}
			return false;
		}
	}

	public override bool DailyMissionAvailable()
	{
		return true;
	}

	public override void AddUnitTrained(UnitTypes unitType, int amount)
	{
		if (_visible)
		{
			_modified = true;
			_progress += amount;
		}
	}
}
