/// <summary>
/// Level kinds with explicit values; NONE is 8, not 0.
/// </summary>
public enum LevelType
{
	STRONGHOLD = 0,
	FRIEND_STRONGHOLD = 1,
	ENEMY_STRONGHOLD = 2,
    EVIL_PIRATE_CAMP = 3,
	COLONY			= 4,
	NAVAL			= 5,
	MAP				= 6,
	REPLAY			= 7,
	NONE			= 8,
	FRIEND_VISIT	= 9,
	HUB				= 10,
	RAID			= 11,
	SAFE_ZONE		= 12,
	ROUND_OF_BATTLE	= 13,
	Tutorial		= 14,
}
