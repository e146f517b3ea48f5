/*
 * Per-hero stat tables: base hit points, damage and speed, ten upgrade entries for each, an unlock
 * price and four skills. Level 0 returns the base value, and level n adds the entry at n - 1, so
 * each entry is that level's whole bonus. The Increase methods subtract adjacent values.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class LeaderBaseData
{
    private static int UpgradeLevelsCount = 10;

    public UnitTypes leaderType;

    //  Max HP:
    public ObscuredInt baseHitpoints;
    public ObscuredInt[] hitpointsUpgrades = new ObscuredInt[ UpgradeLevelsCount ];

    // Damage:
    public ObscuredInt baseDamage;
    public ObscuredInt[] damageUpgrades = new ObscuredInt[ UpgradeLevelsCount ];

    //  Speed Multiplier
    public ObscuredFloat baseSpeed;
    public ObscuredFloat[] speedUpgrades = new ObscuredFloat[ UpgradeLevelsCount ];

    // Currency Spent:
    public ObscuredInt unlockPrice;
    public TalentBase[] skills = new TalentBase[4];

    public Dictionary<SkillModifierType, float> GetTalentDataForLevel(TalentTypes forTalent, int level)
    {
        // The first skill whose type matches wins; the method returns null when no skill matches.
        foreach (TalentBase talent in skills)
        {
            if (talent.talentType == forTalent)
            {
                return talent.skillLevels[level];
            }
        }

        return null;
    }

    public Dictionary<SkillModifierType, float> GetTalentDataIncreaseForLevel(TalentTypes forTalent, int level)
    {
        foreach (TalentBase talent in skills)
        {
            if (talent.talentType == forTalent)
            {
                List<SkillModifierType> key = new List<SkillModifierType>(talent.skillLevels[level].Keys);
                Dictionary<SkillModifierType, float> result = new Dictionary<SkillModifierType, float>();
                foreach (var mod in key)
                {
                    // Each key at level is also looked up at level + 1, so level + 1 must exist in
                    // skillLevels and hold the same modifier keys.
                    result.Add(mod, talent.skillLevels[level + 1][mod] - talent.skillLevels[level][mod]);
                }
                return result;
            }
        }

        return null;
    }

    public int GetHitpointsForLevel( int level )
    {
        if ( level == 0 ) return baseHitpoints;

        return baseHitpoints + hitpointsUpgrades[ level - 1 ];
    }

    public int GetDamageForLevel( int level )
    {
        if ( level == 0 ) return baseDamage;

        return baseDamage + damageUpgrades[ level - 1 ];
    }

    public float GetSpeedForLevel( int level )
    {
        if ( level == 0 ) return baseSpeed;

        // Speed upgrades are percentages: a base of 2.0 with an entry of 10 gives 2.0 * 1.10 =
        // 2.2.
        return baseSpeed * ( 1 + 0.01f * speedUpgrades[ level - 1 ] );
    }

    public int GetHitpointsIncreaseForLevel( int level )
    {
        // The increase is the difference between the totals at level + 1 and level, so level must
        // be 0 to 9 for ten entries.
        return GetHitpointsForLevel( level + 1 ) - GetHitpointsForLevel( level );
    }

    public int GetDamageIncreaseForLevel( int level )
    {
        return GetDamageForLevel( level + 1 ) - GetDamageForLevel( level );
    }

    public float GetSpeedIncreaseForLevel( int level )
    {
        // Speed entries are percentages, so the increase is taken between entries, with 0 before
        // the first.
        return speedUpgrades[ level ] - ( level > 0 ? (float)speedUpgrades[ level - 1 ] : 0f );
    }
}
