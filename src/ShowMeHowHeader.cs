/// <summary>
/// Group headers of the show-me-how list. NONE shows no header.
/// </summary>
public enum ShowMeHowHeader
{
	NONE,
	STRONGHOLD,
	MISSIONS
}
