/// <summary>
/// Sources of a free reward.
/// </summary>
public enum RewardEventTypes
{
	CHEST,
	BALLOON,
	SEAGULL,
	AD
}
