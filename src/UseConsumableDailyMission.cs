/*
 * Daily mission counting consumable uses. It is available once the required building reaches its
 * level and completes when progress meets the rarity's requirement.
 */
using UnityEngine;

public class UseConsumableDailyMission : BaseDailyMission {
    public override bool DailyMissionCompleted
    {
        get{ return _progress >= Rarity._requirement;}
    }

    public override bool DailyMissionAvailable()
    {
        if(BuildingManager.Instance.GetBuildingLevel(BuildingRequiredType) >= BuildingRequiredLevel){
            return true;
        }

        return false;
    }

    public override void AddConsumableUsed(PowerupType powerup, int count)
    {
        if(!_visible){
            return;
        }

        // LAST_ITEM accepts any powerup; otherwise only the configured one counts. Example: using
        // 2 of a matching powerup adds 2.
        if(Consumable == PowerupType.LAST_ITEM || Consumable == powerup){
            _modified = true;
            _progress += count;
        }
    } 
} // UseConsumable
