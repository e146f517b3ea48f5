/// <summary>
/// Local storage keys of the brawl (league) feature.
/// </summary>
public static class BIRDS
{
	/// <summary>Set while the brawl panel is to be hidden when the league menu opens.</summary>
	public const string DV = "BIRDS_DV";
}
