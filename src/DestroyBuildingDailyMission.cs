/// <summary>
/// Daily mission that is always available. Each destroyed-building report adds its amount while the
/// mission is visible, whatever the victim faction, and the mission completes once progress reaches
/// the rarity requirement.
/// </summary>
public class DestroyBuildingDailyMission : BaseDailyMission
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

	public override void AddBuildingDestroyed(UnitTypes victimFaction, int amount)
	{
		if (_visible)
		{
			_modified = true;
			_progress += amount;
		}
	}
}
