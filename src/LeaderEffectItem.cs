/// <summary>
/// A hero item that adds one effect type to LeaderItem.
/// </summary>
public class LeaderEffectItem : LeaderItem
{
    public LeaderEffectType effectType;
}
