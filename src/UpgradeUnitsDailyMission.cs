/*
 * Daily mission that counts unit upgrades. It is offered only when enough upgrade slots remain and
 * the required building has reached its level. It completes once progress reaches the rarity's
 * requirement.
 */
using UnityEngine;

public class UpgradeUnitsDailyMission : BaseDailyMission {
    public override bool DailyMissionCompleted
    {
        get{ return _progress >= Rarity._requirement;}
    }

    public override bool DailyMissionAvailable()
    {
        // Example: with a cap of 20 and 18 upgrades done, 2 remain, so a requirement of 3 rules
        // the mission out.
        int availableUnitsToUpgrade = UnitManager.Instance.MaxPlayerUpgradeCount - UnitManager.Instance.CurrentUnitUpgrades(); 
        if(availableUnitsToUpgrade < _rarity._requirement){
            return false;
        }

        if(BuildingManager.Instance.GetBuildingLevel(BuildingRequiredType) >= BuildingRequiredLevel){
            return true;
        }

        return false;
    }

    public override void AddUnitUpgraded(int upgradedUnits)
    {
        // Upgrades made while the mission is not visible are not counted.
        if(!_visible){
            return;
        }

        _modified = true;
        _progress += upgradedUnits;
    }

} // UpgradeUnits
