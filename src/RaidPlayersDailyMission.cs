/// <summary>
/// Daily mission that is always offered and adds players raided while it is visible, marking itself
/// modified. It completes once progress reaches the rarity requirement.
/// </summary>
public class RaidPlayersDailyMission : BaseDailyMission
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

	public override void PlayerRaided(int playersRaided)
	{
		if (!_visible)
		{
			return;
		}
		_modified = true;
		_progress += playersRaided;
	}
}
