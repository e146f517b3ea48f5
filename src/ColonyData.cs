/// <summary>
/// A colony on the map and how the player fared there, as the server keeps it.
/// </summary>
public class ColonyData
{
	public string ColonyId { get; set; }
	public eColonyDifficulty Difficulty { get; set; }
	public int Income { get; set; }
	public int SceneId { get; set; }
	public bool IsUnlocked { get; set; }
	public bool IsConquered { get; set; }
	public int Stars { get; set; }
	public int Percentage { get; set; }
	public int GoldLooted { get; set; }
	public int RumLooted { get; set; }
	public int Tries { get; set; }

	/// <summary>The colony's id, by which the map finds it.</summary>
	public string Id
	{
		get { return ColonyId; }
	}

	public ColonyData()
	{
		ColonyId = string.Empty;
	}

	public ColonyData(int income, string colonyId, eColonyDifficulty difficulty, int sceneId, bool isUnlocked, bool isConquered, int stars, int percentage, int tries)
	{
		Income = income;
		ColonyId = colonyId;
		Difficulty = difficulty;
		SceneId = sceneId;
		IsUnlocked = isUnlocked;
		IsConquered = isConquered;
		Stars = stars;
		Percentage = percentage;
		Tries = tries;
	}
}
