/// <summary>
/// Settings of the sync of the local game with the server, set from the server's configuration.
/// </summary>
public static class SyncSettings
{
	/// <summary>
	/// Whether the server checks the synced data (the upload then carries its digest).
	/// </summary>
	public static bool VerificationEnabled = false;
}
