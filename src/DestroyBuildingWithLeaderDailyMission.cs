/// <summary>
/// Daily mission offered only when the leaders lounge is exactly level 1 and the required building
/// meets its level. Leader destructions add to progress while visible, either for any faction when
/// _unit is PLAYER or only for the matching faction. It completes at the requirement.
/// </summary>
public class DestroyBuildingWithLeaderDailyMission : BaseDailyMission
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
		_unit.ToString();
		if (BuildingManager.Instance.GetBuildingLevel(eBuildingType.LEADERS_LOUNGE) == 1 && BuildingManager.Instance.GetBuildingLevel(_reqBuildingType) >= _reqBuildingLevel)
		{
			return true;
		}
		return false;
	}

	public override void AddBuildingDestroyedWithLeader(UnitTypes victimFaction, int amount)
	{
		if (_visible && (_unit == UnitTypes.PLAYER || _unit == victimFaction))
		{
			_modified = true;
			_progress += amount;
		}
	}
}
