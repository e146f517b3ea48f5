/// <summary>
/// Consumable categories of the alchemist's shop; each value gets a tab there.
/// </summary>
public enum PowerupCategory
{
	Offensive,
	Defensive,
	Gang,
	NONE
}
