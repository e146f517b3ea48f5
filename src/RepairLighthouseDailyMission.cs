/// <summary>
/// Daily mission done once the lighthouse is repaired, i.e. above level 1. It is offered only
/// while the lighthouse is still broken.
/// </summary>
public class RepairLighthouseDailyMission : BaseDailyMission
{
	public override bool DailyMissionCompleted
	{
		// Like the mansion mission, a check also sets _progress to 1 once the goal is met.
		get
		{
			bool repaired = BuildingManager.Instance.GetBuildingLevel(eBuildingType.LIGHTHOUSE) > 1;
			if (repaired)
			{
				_progress = 1;
			}
			return repaired;
		}
	}

	public override bool DailyMissionAvailable()
	{
		return BuildingManager.Instance.GetBuildingLevel(eBuildingType.LIGHTHOUSE) <= 1;
	}

	public override void CheckProgress()
	{
		_progress = BuildingManager.Instance.GetBuildingLevel(eBuildingType.LIGHTHOUSE) > 1 ? 1 : 0;
	}
}
