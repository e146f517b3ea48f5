/// <summary>
/// What the player holds of one unlocked consumable.
/// </summary>
public class PowerupData
{
	/// <summary>How many of the consumable the player has.</summary>
	public int Count { get; set; }
}
