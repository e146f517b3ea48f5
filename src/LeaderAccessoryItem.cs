/*
 * Hero accessory data: a rarity tier, flat and percentage stat bonuses, a talent it improves, and
 * an item type that defaults to armor.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class LeaderAccessoryItem : LeaderItem
{
    public enum RarityColor
    {
        WHITE,
        GREEN,
        BLUE,
        PURPLE
    }
    public RarityColor rarity;
    public int damageIncrease;
    public int healthIncrease;
    public int speedIncrease;
    public float healingIncreasePerc;
    public TalentTypes talentImprovementType;
    public int SPincrease;
    public float cooldownReductionPerc;
    public float movementSpeedIncrease;
    public LeaderItemType itemType = LeaderItemType.ARMOR;
}
