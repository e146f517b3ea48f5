/// <summary>
/// One player level: the experience it needs and the rewards for reaching it.
/// </summary>
public class PlayerLevelInfo
{
	public int level;
	public int requiredExperience;
	public int league;
	public int goldReward;
	public int rumReward;
	public int skullsReward;
	public int maxColonies;
}
