/// <summary>
/// Field names of a player's profile in the server's replies.
/// </summary>
internal static class NetworkProfile
{
	internal const string USER_ID = "id";

	internal const string NAME = "name";

	internal const string BRAWL_POINTS = "brawl_points";
}
