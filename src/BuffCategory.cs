/// <summary>
/// Buff categories: three buff shop sections, offers, or none.
/// </summary>
public enum BuffCategory
{
    NONE,
    BUFF_SHOP_STRONGHOLD,
    BUFF_SHOP_UNITS,
    BUFF_SHOP_TACTICS,
    OFFERS,
}
