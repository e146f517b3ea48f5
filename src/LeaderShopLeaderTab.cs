using UnityEngine;

/// <summary>
/// The leader tab of the leader shop: it shows one leader at a time. originalValues hold the
/// shown leader's saved talent points (the current leader's; none for a leader not hired) and
/// additionalValues stay empty, since points are only spent in the talent view.
/// </summary>
public class LeaderShopLeaderTab : LeaderStatsBase
{
	public UnitTypes selectedLeader = UnitTypes.NONE;
	public UILabel leaderNameLabel;
	public UISprite leaderIcon;

	private void Start()
	{
		UnitTypes leader = LeaderManager.Instance != null ? LeaderManager.Instance.Leader : UnitTypes.NONE;
		// With no leader hired the first leader is shown.
		SelectLeader(leader != UnitTypes.NONE ? leader : UnitTypes.LEADER_WALKER_LE_PLANC);
	}

	/// <summary>
	/// Shows the given leader and refreshes the stat indicators under the tab.
	/// </summary>
	public void SelectLeader(UnitTypes leader)
	{
		selectedLeader = leader;
		bool current = LeaderManager.Instance != null && LeaderManager.Instance.Leader == leader;
		if (current)
		{
			originalValues = new[]
			{
				LeaderManager.Instance.Leader_Points_Hitpoints,
				LeaderManager.Instance.Leader_Points_Damage,
				LeaderManager.Instance.Leader_Points_Movement,
				LeaderManager.Instance.Leader_Points_Active1,
				LeaderManager.Instance.Leader_Points_Active2,
				LeaderManager.Instance.Leader_Points_Passive1,
				LeaderManager.Instance.Leader_Points_Passive2
			};
		}
		else
		{
			originalValues = new int[7];
		}
		additionalValues = new int[7];
		if (leaderNameLabel != null)
		{
			leaderNameLabel.text = Language.Get(leader.ToString());
		}
		if (leaderIcon != null && UnitManager.Instance != null)
		{
			leaderIcon.spriteName = UnitManager.Instance.GetUnitIconByType(leader);
		}
		foreach (LeaderStatsIndicator indicator in GetComponentsInChildren<LeaderStatsIndicator>())
		{
			indicator.Refresh(leader);
		}
	}
}
