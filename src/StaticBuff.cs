/*
 * Value record describing a buff: its id, category, yield range, currency, chance, building
 * requirement, duration, price and store product. Several numbers use ObscuredInt from the
 * anti-cheat library.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public struct StaticBuff
{
    internal BuffID rowingtype;
    internal BuffCategory category;
    internal buffYieldType yieldType;
    internal ObscuredInt yieldMax;
    internal ObscuredInt yieldMin;
    internal InGameCurrency currency;
    internal ObscuredInt BonusChance;
    internal string BuildingType;
    internal int BuildingLevel;
    internal ObscuredInt requiredBuildingCount;
    internal ObscuredInt duration;
    internal int price;
    internal int priority;
    internal int levelRequirement;
    internal int bundleAmount;
    internal string productID;

    /// <summary>
    /// The language key of the buff's name is its id; the description key adds "_Desc".
    /// </summary>
    internal string nameLocalized
    {
        get { return rowingtype.ToString(); }
    }

    /// <summary>
    /// Gives every field a neutral value: NONE enums, zero numbers and empty strings. The exception
    /// is currency, which becomes GOLD. The ObscuredInt fields accept plain 0 through implicit
    /// conversion.
    /// </summary>
    public void Init()
    {
        rowingtype = BuffID.NONE;
        category = BuffCategory.NONE;
        yieldType = buffYieldType.NONE;
        yieldMax = 0;
        yieldMin = 0;
        currency = InGameCurrency.GOLD;
        BonusChance = 0;
        BuildingType = String.Empty;
        BuildingLevel = 0;
        requiredBuildingCount = 0;
        duration = 0;
        price = 0;
        priority = 0;
        levelRequirement = 0;
        bundleAmount = 0;
        productID = String.Empty;
    }
}
