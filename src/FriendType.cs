/// <summary>
/// Where a friend comes from; parsed by name from the player data.
/// </summary>
public enum FriendType
{
	UNKNOWN,
	FACEBOOK,
	GAME_CENTER,
	IN_GAME
}
