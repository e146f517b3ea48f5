/// <summary>
/// In-game currency kinds, including decorative items and leader experience.
/// </summary>
public enum InGameCurrency
{
    GOLD,
    RUM,
    SKULLS,
    SPECIAL,
    PEARLS,
    DECORATIVE,
    LEADERXP
}
