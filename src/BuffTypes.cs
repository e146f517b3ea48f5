/// <summary>
/// Buff kinds: leader XP, population cap, unit, ship and storage bonuses.
/// </summary>
public enum BuffTypes {

    NONE,
	LEADER_XP,
	POP_CAP,
	SCALLYWAG_DAMAGE,
	SCOUNDREL_DAMAGE,
	CANNONEER_DAMAGE,
	CLUBBER_HITPOINTS,
	UNIT_SPEED,
    RUM_STORAGE,
	SHIP_SPEED,
    GOLD_STORAGE,
    SHIP_HITPOINTS,
}
