/*
 * Shows a leader's health, damage and speed in three labels, computed from the unit's base stats
 * plus upgrade levels. Refresh picks the current leader, or LEADER_WALKER_LE_PLANC when none is
 * set, and runs Init once to find the parent's LeaderStatsBase and take a seven-slot snapshot of
 * point values from LeaderManager. It then takes the talent path when talents is set, otherwise
 * the shop path when shop is set. The talent path combines stored and pending points and turns
 * changed values green, while the shop path reads points straight from LeaderManager. TalentBonus
 * maps a stat index to its upgrade formula.
 */
using UnityEngine;

public class LeaderStatsIndicator : MonoBehaviour
{
    #region Variables

    private Transform cachedTrans;
    private GameObject cachedGO;

    /// <summary>
    /// Set true by the first Init call, after which Init returns at once, so the LeaderManager
    /// snapshot below is taken only once.
    /// </summary>
    private bool needInit;

    /// <summary>
    /// Seven point counts in the order hitpoints, damage, movement, active1, active2, passive1,
    /// passive2; slots 0-2 line up with the three labels and unitValues, slots 5 and 6 feed the
    /// passive talents.
    /// </summary>
    private int[] values;
    /// <summary>
    /// Pending points added on top of values, in the same seven-slot layout; a non-zero slot makes
    /// that stat's label green.
    /// </summary>
    private int[] additionalValues;

    /// <summary>
    /// Base max hitpoints, damage and walk speed of the shown unit, in label order.
    /// </summary>
    private float[] unitValues = new float[3];

    private UpgradeType[] upgradeTypes = new UpgradeType[3];

    private LeaderStatsBase leaderStats;

    public GameObject background;

    private UnitStat unitStats;

    public UILabel healthLabel;
    public UILabel damageLabel;
    public UILabel speedLabel;

    public LeaderShopLeaderTab shop;
    /// <summary>
    /// Refresh checks talents before shop, so when both are set only the talent path runs.
    /// </summary>
    public LeaderTalents talents;
    #endregion

    #region Properties

    /// <summary>
    /// Gets a cached <see cref="Transform">Transform</see> component.
    /// </summary>
    /// <value>A <see cref="Transform"/> component.</value>
    public Transform cachedTransform
    {
        get
        {
            // Unity's overloaded bool test treats a destroyed Transform as false, so the cache is
            // refilled in that case too.
            if (!this.cachedTrans)
            {
                this.cachedTrans = base.transform;
            }
            return this.cachedTrans;
        }
    }

    /// <summary>
    /// Gets a cached <see cref="GameObject"/>.
    /// </summary>
    /// <value>A <see cref="GameObject"/>.</value>
    public GameObject cachedGameObject
    {
        get
        {
            if (!this.cachedGO)
            {
                this.cachedGO = base.gameObject;
            }
            return this.cachedGO;
        }
    }

    #endregion


    #region Methods

    #region MonoBehaviour

    private void Start()
    {
        this.Refresh();
    }

    #endregion

    private void Init()
    {
        if (this.needInit)
        {
            return;
        }
        this.needInit = true;

        // The indicator is expected to sit directly under the object holding LeaderStatsBase;
        // TalentRefresh reads that component without a null check.
        this.leaderStats = this.cachedTransform.parent.GetComponent<LeaderStatsBase>();

        if (this.background != null)
        {
            LeaderShopLeaderTab leaderShopLeaderTab = this.cachedTransform.parent.GetComponent<LeaderShopLeaderTab>();

            if (leaderShopLeaderTab == null)
            {
                NGUITools.SetActive(this.background, false);
            }
            else
            {
                UnityEngine.Debug.LogWarning("LeaderShopLeaderTab was null for: " + leaderShopLeaderTab.name);
            }
        }
        else
        {
            UnityEngine.Debug.LogWarning("LeaderStatsBackground was null for: " + this.cachedTransform.parent.name);
        }

        this.values = new[]
		{
			LeaderManager.Instance.Leader_Points_Hitpoints,
			LeaderManager.Instance.Leader_Points_Damage,
			LeaderManager.Instance.Leader_Points_Movement,
			LeaderManager.Instance.Leader_Points_Active1,
			LeaderManager.Instance.Leader_Points_Active2,
			LeaderManager.Instance.Leader_Points_Passive1,
			LeaderManager.Instance.Leader_Points_Passive2
		};
        // Starts as all zeros, so until the parent supplies pending points every label shows
        // stored points only, in white.
        this.additionalValues = new int[7];
    }

    public void Refresh()
    {
        if (LeaderManager.Instance.Leader != UnitTypes.NONE)
        {
            this.Refresh(LeaderManager.Instance.Leader);
        }
        else
        {
            this.Refresh(UnitTypes.LEADER_WALKER_LE_PLANC);
        }
    }

    public void Refresh(UnitTypes unitType)
    {
        // Init must run before either path because TalentRefresh indexes values and
        // additionalValues and reads leaderStats.
        this.Init();

        if (this.talents != null)
        {
            this.TalentRefresh(unitType);
        }
        else if (this.shop != null)
        {
            this.ShopRefresh(unitType);
        }
    }

    private void TalentRefresh(UnitTypes unitType)
    {
        // The parent's arrays win when present; otherwise the snapshot taken in Init stays in use.
        if (this.leaderStats.originalValues != null)
        {
            this.values = this.leaderStats.originalValues;
        }
        else
        {
            UnityEngine.Debug.Log("original values was null");
        }
        if (this.leaderStats.additionalValues != null)
        {
            this.additionalValues = this.leaderStats.additionalValues;
        }

        this.unitStats = UnitManager.Instance.GetUnitStats(unitType);
        this.unitValues = new[]
		{
			this.unitStats.maxHitpoints,
			this.unitStats.damage,
			this.unitStats.walkSpeed
		};

        bool[] compare = new bool[3];
        float[] talentBoni = new float[3] { 1f, 1f, 1f };

        // A talent's level is its total points minus one, so one point means level 0 and zero
        // points skips the lookup, leaving the multiplier at 1. For example values[6] = 2 and
        // additionalValues[6] = 1 looks up level 2.
        int index;
        // SNIPER
        if (unitType == UnitTypes.LEADER_WALKER_LE_PLANC)
        {
            index = 6;
            if ((this.values[index] + this.additionalValues[index]) != 0)
            {
                talentBoni[1] = LeaderManager.Instance.GetTalentByLevel(TalentTypes.SNIPER, unitType, this.values[index] + this.additionalValues[index] - 1)[SkillModifierType.BASEDAMAGE_PERCENT];
                if (this.additionalValues[index] != 0)
                {
                    compare[1] = true;
                }
            }
        }
        // LEADER_WEAPONTRAINING
        else if (unitType == UnitTypes.LEADER_CAPTAIN_JACK_BARREL)
        {
            index = 5;
            if ((this.values[index] + this.additionalValues[index]) != 0)
            {
                talentBoni[1] = LeaderManager.Instance.GetTalentByLevel(TalentTypes.WEAPON_TRAINING, unitType, this.values[index] + this.additionalValues[index] - 1)[SkillModifierType.BASEDAMAGE_PERCENT];
                if (this.additionalValues[index] != 0)
                {
                    compare[1] = true;
                }
            }
        }
        else if (unitType == UnitTypes.LEADER_MAXWELL)
        {
            // BOMBSUIT
            index = 6;
            // For this leader two talents apply: slot 6 scales hitpoints through talentBoni[0] and
            // slot 5 scales damage through talentBoni[1].
            if ((this.values[index] + this.additionalValues[index]) != 0)
            {
                talentBoni[0] = LeaderManager.Instance.GetTalentByLevel(TalentTypes.BOMBSUIT, unitType, this.values[index] + this.additionalValues[index] - 1)[SkillModifierType.HITPOINTS_PERCENT];
                if (this.additionalValues[index] != 0)
                {
                    compare[0] = true;
                }
            }
            // LEADER_GUNPOWDER
            index = 5;
            if ((this.values[index] + this.additionalValues[index]) != 0)
            {
                talentBoni[1] = LeaderManager.Instance.GetTalentByLevel(TalentTypes.GUNPOWDER, unitType, this.values[index] + this.additionalValues[index] - 1)[SkillModifierType.BASEDAMAGE_PERCENT];
                if (this.additionalValues[index] != 0)
                {
                    compare[1] = true;
                }
            }
        }

        UILabel label;
        // Labels are gathered in stat order so one loop can pair each with values[i],
        // unitValues[i] and talentBoni[i]; a null label is skipped.
        UILabel[] labels = new UILabel[3];
        labels[0] = this.healthLabel;
        labels[1] = this.damageLabel;
        labels[2] = this.speedLabel;

        for (int i = 0; i < labels.Length; i++)
        {
            label = labels[i];
            if (label == null)
            {
                continue;
            }
            // With at least one point, TalentBonus applies the upgrade at level points-1 and the
            // talent multiplier scales the result; e.g. one stored and one pending damage point
            // uses damage upgrade level 1. The label is green when it has pending points or its
            // talent level included pending points.
            if (this.values[i] + this.additionalValues[i] > 0)
            {
                label.text = (this.TalentBonus(i, unitType, this.unitValues[i], this.values[i] + this.additionalValues[i] - 1) * talentBoni[i]).ToString();
                label.color = this.additionalValues[i] == 0 && !compare[i] ? UnityEngine.Color.white : UnityEngine.Color.green;
            }
            else
            {
                // With no points the base value is only scaled by the talent multiplier, still
                // green if a pending talent point changed it.
                label.text = (this.unitValues[i] * talentBoni[i]).ToString();
                label.color = !compare[i] ? UnityEngine.Color.white : UnityEngine.Color.green;
            }
        }
    }

    /// <summary>
    /// Reads point counts directly from LeaderManager, so pending points and label colors play no
    /// part here, and all three labels are dereferenced without null checks.
    /// </summary>
    private void ShopRefresh(UnitTypes unitType)
    {
        this.unitStats = UnitManager.Instance.GetUnitStats(unitType);
        this.unitValues = new[]
		{
			this.unitStats.maxHitpoints, this.unitStats.damage, this.unitStats.walkSpeed
		};

        // Zero points shows the base value times the leader buff factor; otherwise the upgrade for
        // level points-1 is added first, e.g. 3 hitpoint points adds GetHitpointsUpgrade(unitType,
        // 2, false) before multiplying.
        if (LeaderManager.Instance.GetHealthPoints(unitType) == 0)
        {
            this.healthLabel.text = (this.unitValues[0] * LeaderManager.Instance.GetLeaderHitpointsBuffPercents(unitType)).ToString();
        }
        else
        {
            this.healthLabel.text = ((this.unitValues[0] + LeaderManager.Instance.GetHitpointsUpgrade(unitType, LeaderManager.Instance.GetHealthPoints(unitType) - 1, false)) * LeaderManager.Instance.GetLeaderHitpointsBuffPercents(unitType)).ToString();
        }

        if (LeaderManager.Instance.GetDamagePoints(unitType) == 0)
        {
            this.damageLabel.text = (this.unitValues[1] * LeaderManager.Instance.GetLeaderDamageBuffPercents(unitType)).ToString();
        }
        else
        {
            this.damageLabel.text = ((this.unitValues[1] + LeaderManager.Instance.GetDamageUpgrade(unitType, LeaderManager.Instance.GetDamagePoints(unitType) - 1, false)) * LeaderManager.Instance.GetLeaderDamageBuffPercents(unitType)).ToString();
        }

        if (LeaderManager.Instance.GetSpeedPoints(unitType) == 0)
        {
            this.speedLabel.text = (this.unitValues[2] * LeaderManager.Instance.GetLeaderSpeedBuffPercents(unitType)).ToString();
        }
        else
        {
            // The speed upgrade is a percentage: an upgrade of 10 turns a base of 4 into 4 × 1.1 =
            // 4.4 before the buff factor.
            this.speedLabel.text = (this.unitValues[2] * (1f + 0.01f * LeaderManager.Instance.GetSpeedUpgrade(unitType, LeaderManager.Instance.GetSpeedPoints(unitType) - 1, false)) * LeaderManager.Instance.GetLeaderSpeedBuffPercents(unitType)).ToString();
        }
    }

    /// <summary>
    /// Index 0 and 1 add a flat upgrade for the given level, index 2 applies a percentage, and any
    /// other index returns the value unchanged.
    /// </summary>
    private float TalentBonus(int index, UnitTypes unitType, float value, int level)
    {
        if (index == 0)
        {
            return value + LeaderManager.Instance.GetHitpointsUpgrade(unitType, level, false);
        }
        if (index == 1)
        {
            return value + LeaderManager.Instance.GetDamageUpgrade(unitType, level, false);
        }
        if (index == 2)
        {
            // For example speed 5 with an upgrade of 20 gives 5 × 1.2 = 6.
            return value * (1f + 0.01f * LeaderManager.Instance.GetSpeedUpgrade(unitType, level, false));
        }
        return value;
    }

    #endregion
}
