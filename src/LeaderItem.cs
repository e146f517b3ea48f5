/*
 * Base data for buyable hero items: an ID, a currency and price, requirements, and a buy state
 * that unlocks lazily.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class LeaderItem
{
    public enum CurrencyType
    {
        GOLD,
        RUM,
        SKULLS,
        GOLUM_DUST
    }
    public int ID;
    private BuyStates itemStatus_ = BuyStates.LOCKED;
    public UnitTypes leaderTypeRequirement;
    public int leaderLevelRequirement;
    public BaseMission missionRequirement;
    public CurrencyType currency;
    public int price;
    public string ItemName = "Item";

    public BuyStates itemStatus
    {
        get
        {
            // While the state is LOCKED, each read rechecks the mission requirement and switches
            // to UNLOCKED once the mission passes. Any other state is returned unchanged, and the
            // setter skips the check.
            if( itemStatus_ == BuyStates.LOCKED ) {
                checkPreReqs(ID);
            }
            return itemStatus_;
        }
        set
        {
            itemStatus_ = value;
        }
    }

    private void checkPreReqs(int ID)
    {
        // Mission checks
        if( missionRequirement.CheckMission() ) {
            itemStatus_ = BuyStates.UNLOCKED;
        }
    }
}
