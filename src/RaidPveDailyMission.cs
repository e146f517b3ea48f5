/// <summary>
/// Daily mission that adds PvE stars gained while visible and completes when progress reaches the
/// rarity requirement. It is offered only if colony data exists and 129 minus the stars already
/// earned covers the requirement: 110 earned leaves 19, so a requirement of 20 hides it.
/// </summary>
public class RaidPveDailyMission : BaseDailyMission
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
		if (GameManager.Instance.GetColoniesData() == null)
		{
			return false;
		}
		var maxAvailableStars = 0;
		for (var i = 0; i < GameManager.Instance.GetColoniesData().Count; i++)
		{
			ColonyData item = GameManager.Instance.GetColoniesData()[i];
			maxAvailableStars += item.Stars;
		}
		if (129 - maxAvailableStars < _rarity._requirement)
		{
			return false;
		}
		return true;
	}

	public override void PveStarsGained(int starsGained)
	{
		if (!_visible)
		{
			return;
		}
		_modified = true;
		_progress += starsGained;
	}
}
