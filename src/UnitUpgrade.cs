/*
 * Plain upgrade data (type, levels, timing) and a component that tags an object with a unit and
 * upgrade type.
 */
using System;
using UnityEngine;



public class UnitUpgrade
{
    public UnitTypes unitType;
    public UpgradeType upgradeType;
    public int level = -1;
    public int maxLevel = -1;
    public float upgradeTime;
    public DateTime UpgradingComplete;
}

public class UnitUpgradeItem : MonoBehaviour
{
    public UnitTypes unitType;
    public UpgradeType upgradeType;
}
