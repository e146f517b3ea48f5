/// <summary>
/// Holds the cache of clan names that the top lists show.
/// </summary>
public static class Wanted
{
	public static readonly ClanNameCache clanCache = new ClanNameCache();

	/// <summary>
	/// Clan names kept in the game's text Cache under the clan's key.
	/// </summary>
	public class ClanNameCache
	{
		/// <summary>The cached name for the key, or an empty string when none is cached.</summary>
		public string ReadClanName(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return string.Empty;
			}
			return Cache.Get(key) ?? string.Empty;
		}
	}
}
