/// <summary>
/// Always-available daily mission. While visible, each gift adds its amount to progress, and it
/// completes once progress reaches the requirement.
/// </summary>
public class GiftingDailyMission : BaseDailyMission
{
	public override bool DailyMissionCompleted { get { return _progress >= Rarity._requirement; } }

	public override bool DailyMissionAvailable()
	{
		return true;
	}
	
	public override void PlayerGifted(int amount)
    {
        if (!_visible)
            return;

		_modified = true;
		_progress += amount;
	}
}
