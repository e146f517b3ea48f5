/// <summary>
/// Daily mission done once a leaders lounge stands in the stronghold. It is offered only while
/// none is built.
/// </summary>
public class BuildLeaderLoungeDailyMission : BaseDailyMission
{
	public override bool DailyMissionCompleted
	{
		// A check also sets _progress to 1 once the lounge is built.
		get
		{
			bool built = BuildingManager.Instance.isBuildingConstructed(eBuildingType.LEADERS_LOUNGE);
			if (built)
			{
				_progress = 1;
			}
			return built;
		}
	}

	public override bool DailyMissionAvailable()
	{
		return !BuildingManager.Instance.isBuildingConstructed(eBuildingType.LEADERS_LOUNGE);
	}

	public override void CheckProgress()
	{
		_progress = BuildingManager.Instance.isBuildingConstructed(eBuildingType.LEADERS_LOUNGE) ? 1 : 0;
	}
}
