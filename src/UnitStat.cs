/*
 * Holds per-unit-type stats and computes training cost. The base price is compounded by a
 * percentage once per purchased hitpoint, damage or movement-speed upgrade, and each step's
 * increase is rounded up to a multiple of ten. The remaining fields are data only and are read by
 * ToString.
 */
using System.ComponentModel;
using System.Text;
using UnityEngine;

public class UnitStat
{

    /// <summary>
    /// Write-only through price. The base is read only inside this class, by GetCost and ToString.
    /// </summary>
    private int _price = 10;
    [DefaultValue(10)]
    public int price
    {
        set { _price = value; }
    }

    /// <summary>
    /// A whole-number percent added per upgrade step, so 20 means +20%.
    /// </summary>
    public int price_percentage_increase;

    public UnitTypes types;

    public int GetUnitCost(bool isInProductionQueue = false)
    {
        int numUpgrades = 0;
        // Upgrade levels are keyed by unit type, then by upgrade type. Absent entries count as
        // zero.
        var dicts = UnitManager.Instance.PlayerUpgrades;
        if (dicts != null)
        {
            if (dicts.ContainsKey(types))
            {
                if (dicts[types].ContainsKey(UpgradeType.Hitpoints))
                {
                    numUpgrades += dicts[types][UpgradeType.Hitpoints];
                }
                if (dicts[types].ContainsKey(UpgradeType.Damage))
                {
                    numUpgrades += dicts[types][UpgradeType.Damage];
                }
                if (dicts[types].ContainsKey(UpgradeType.MovementSpeed))
                {
                    numUpgrades += dicts[types][UpgradeType.MovementSpeed];
                }
            }
        }
        // Adds one level to the count, so the result is the cost one upgrade step above the
        // current one.
        if (isInProductionQueue)
        {
            numUpgrades++;
        }

        return GetCost(numUpgrades);
    }

    private int GetCost(int num_upgrades)
    {
        int cost = _price;

        // Zero upgrades return the base price unchanged, and negative counts also skip the loop.
        for (int i = 0; i < num_upgrades; ++i)
        {
            // Each step adds ceil(cost/10 × pct/100) × 10. For price 10 and 25%: 1 × 0.25 rounds
            // up to 1, so the cost becomes 20. The next step gives 2 × 0.25 = 0.5, which rounds up
            // to 1, so the cost becomes 30.
            cost = Mathf.CeilToInt((cost / 10f) * price_percentage_increase / 100f) * 10 + cost;
        }

        return cost;
    }

    public int GetUnitCostForLevels(int hp, int mov, int dam, bool adding = false)
    {
        // Uses the same formula on explicit level counts, without reading the player's upgrades.
        return GetCost(hp + mov + dam + (adding ? 1 : 0));
    }

    #region useless attributes

    public float attackRange = 1.0f;
    public int maxHitpoints = 100;
    public int damage = 1;
    public float attackSpeed = 1.0f;
    public float walkSpeed = 1.0f;
    public float militaryMul = 1.0f;
    public float economyMul = 1.0f;
    public float defensiveMul = 1.0f;
    public float wallMul = 1.0f;
    public float constructionMul = 1.0f;
    public float importantMul = 1.0f;
    public float crewValue = 2.0f;
    public int populationRequirement = 1;
    public float area = 3.0f;
    public float duration = 3.0f;
    public float trainingTime = 1.0f;

    public override string ToString()
    {
        var sb = new StringBuilder("UnitStat{\n\t");
        sb.Append("price: ");
        sb.Append(_price.ToString());
        sb.Append("\n price_percentage_increase: ");
        sb.Append(price_percentage_increase.ToString());
        sb.Append("\n attackRange: ");
        sb.Append(attackRange.ToString());
        sb.Append("\n maxHitpoints: ");
        sb.Append(maxHitpoints.ToString());
        sb.Append("\n damage: ");
        sb.Append(damage.ToString());
        sb.Append("\n attackSpeed: ");
        sb.Append(attackSpeed.ToString());
        sb.Append("\n walkSpeed: ");
        sb.Append(walkSpeed.ToString());
        sb.Append("\n militaryMul: ");
        sb.Append(militaryMul.ToString());
        sb.Append("\n economyMul: ");
        sb.Append(economyMul.ToString());
        sb.Append("\n defensiveMul: ");
        sb.Append(defensiveMul.ToString());
        sb.Append("\n wallMul: ");
        sb.Append(wallMul.ToString());
        sb.Append("\n constructionMul: ");
        sb.Append(constructionMul.ToString());
        sb.Append("\n importantMul: ");
        sb.Append(importantMul.ToString());
        sb.Append("\n crewValue: ");
        sb.Append(crewValue.ToString());
        sb.Append("\n populationRequirement: ");
        sb.Append(populationRequirement.ToString());
        sb.Append("\n trainingTime: ");
        sb.Append(trainingTime.ToString());
        sb.Append("\n types: ");
        sb.Append(types.ToString());
        return sb.ToString();
    }

    #endregion
}
