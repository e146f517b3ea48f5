/// <summary>
/// Crew skill values. Books are the leader kinds; None is no leader.
/// </summary>
public static class CrewSkills
{
	public static class Books
	{
		public const UnitTypes None = UnitTypes.NONE;
	}
}
