/// <summary>
/// Weapon kinds that deal damage; kept by name in replay hit events.
/// </summary>
public enum eWeaponTypes
{
	NONE,
	SWORD,
	ARROW,
	CANNON
}
