using UnityEngine;

/// <summary>
/// The leader talent page. Its points per stat and talent come from LeaderStatsBase
/// (originalValues saved, additionalValues spent but not yet saved; indexes 0 to 2 are hitpoints,
/// damage and movement, 3 to 6 the two active and two passive talents). Selecting a talent slot
/// shows that talent's name and description.
/// </summary>
public class LeaderTalents : LeaderStatsBase
{
	public enum LeaderTalentGroup
	{
		ACTIVE1,
		ACTIVE2,
		PASSIVE1,
		PASSIVE2
	}

	public UILabel talentName;
	public UILabel talentDescription;

	private LeaderTalentGroup selectedGroup;
	private TalentTypes selectedTalent = TalentTypes.NULL;

	/// <summary>
	/// Shows the talent under the same text keys as the leader tooltip: TXT_TALENT_ for the three
	/// base stats, TXT_LEADER_TALENT_ for the others, with _DESC for the description.
	/// </summary>
	public void ShowTalent(LeaderTalentGroup group, TalentTypes talent)
	{
		selectedGroup = group;
		selectedTalent = talent;
		string key;
		if (talent == TalentTypes.HEALTH || talent == TalentTypes.DAMAGE || talent == TalentTypes.SPEED)
		{
			key = "TXT_TALENT_" + talent;
		}
		else
		{
			key = "TXT_LEADER_TALENT_" + talent;
		}
		if (talentName != null)
		{
			talentName.text = Language.Get(key, "Leader").ToUpper();
		}
		if (talentDescription != null)
		{
			talentDescription.text = Language.Get(key + "_DESC", "Leader");
		}
	}
}
