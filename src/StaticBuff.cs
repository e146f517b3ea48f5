using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Gameplay numbers use ObscuredInt from Anti-Cheat Toolkit so they are harder to edit in memory.
/// </summary>
public struct StaticBuff
{
    internal BuffID buffID;
    internal BuffCategory buffCategory;
    internal buffYieldType yieldType;
    internal ObscuredInt ModifierInPerCent;
    internal ObscuredInt ModifierAmount;
    internal InGameCurrency TargetCurrency;
    internal ObscuredInt BonusChance;
    internal string BuildingType;
    internal int BuildingLevel;
    internal ObscuredInt requiredBuildingCount;

    /// <summary>
    /// A struct gets no field initialisers, so Init must be called to set these defaults; the
    /// currency defaults to GOLD.
    /// </summary>
    public void Init()
    {
        buffID = BuffID.NONE;
        buffCategory = BuffCategory.NONE;
        yieldType = buffYieldType.NONE;
        ModifierInPerCent = 0;
        ModifierAmount = 0;
        TargetCurrency = InGameCurrency.GOLD;
        BonusChance = 0;
        BuildingType = String.Empty;
        BuildingLevel = 0;
        requiredBuildingCount = 0;
    }
}
