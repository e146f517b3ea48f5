/// <summary>
/// Field names of a daily mission's JSON, the same that DailyMissionManager reads back.
/// </summary>
public static class ParamName
{
	public const string ID = "id";
	public const string TYPE = "subtype";
	public const string PROGRESS = "progress";
	public const string REQUIREMENT = "value";
	public const string REWARD = "reward";
	public const string WEIGHT = "weight";
	public const string RARITY = "rarity";
	public const string HANDLE = "handle";
	public const string VISIBLE = "visible";
	public const string CONSUMABLE = "consumable";
	public const string UNIT = "building";
}
