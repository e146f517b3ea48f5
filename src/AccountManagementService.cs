/// <summary>
/// Names of the fields of the server's player, gang and member answers.
/// </summary>
public class AccountManagementService
{
	public static class Keys
	{
		public const string id_key = "id";
		public const string player_id_key = "player_id";
		public const string role_key = "role";
		public const string members = "members";
		public const string leader = "leader";
		public const string leader_exp_level = "leader_exp_level";
		public const string tribe_id_key = "tribe_id";
		public const string tribe_color_key = "primaryColor";
		public const string emblem_color_key = "secondaryColor";
		public const string emblem_key = "emblem";
	}
}
