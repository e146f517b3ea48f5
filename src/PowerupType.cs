/// <summary>
/// Power-up kinds, split into three blank-line groups.
/// </summary>
public enum PowerupType
{
	BottleOfGrog,
	FoofPowder,
	ShipSupport,
	InsultingSword,
	FogInJar,
	
	Repair,
	EnchantedPowder,
	TarPotion,
	GrenadeBomb,
	EnragePotion,
	ControlBomb,
	
	GangBottleOfGrog,
	GangBombardment,
	GangClusterBomb,
	GangClusterBombPiece,

	/// <summary>
	/// LAST_ITEM equals 15, the count of entries before it.
	/// </summary>
	LAST_ITEM,
}
