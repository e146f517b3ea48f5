/*
 * Holds a talent type and eight upgrade-level tables of modifier values. The constructor gives
 * each level an empty dictionary so no slot is null.
 */
using System.Collections.Generic;

/// <summary>
/// Talent Datastructure
/// </summary>
public class TalentBase
{
  // Talent type
  public TalentTypes talentType;
  static int upgradeCount = 8;
  public Dictionary<SkillModifierType, float> []skillLevels = new Dictionary<SkillModifierType, float>[upgradeCount];
  public TalentBase()
  {
    for (int i = 0; i < upgradeCount; ++i)
    {
      skillLevels[i] = new Dictionary<SkillModifierType,float>();
    }
  }
  
}
