/*
 * Spawns a spinning treasure-chest pickup whose model size is chosen at start. When collected, it
 * credits its gold and rum to the raid, the mission stats and the rewards, then plays feedback
 * effects. During replay playback, collection does nothing; while recording, each collection is
 * logged as an event.
 */
using UnityEngine;

public class TreasurePickup : Pickup
{
	public GameObject m_TreasureChestSmall;

	public GameObject m_TreasureChestMedium;

	public GameObject m_TreasureChestBig;

	public GameObject m_SpawnParticleResource;

	public override void Start()
	{
		base.Start();
		base.m_OtherAmount = GameManager.Instance.ChestLootMin;
		// The integer Random.Range excludes its upper bound, so the level is 1, 2 or 3, choosing
		// the small, medium or big chest.
		m_ItemLevel = Random.Range(1, 4);
		m_ItemPrefab = m_TreasureChestSmall;
		if (m_ItemLevel == 2)
		{
			m_ItemPrefab = m_TreasureChestMedium;
		}
		else if (m_ItemLevel == 3)
		{
			m_ItemPrefab = m_TreasureChestBig;
		}
		GameObject obj = Object.Instantiate(m_ItemPrefab);
		obj.transform.parent = base.transform;
		obj.transform.localPosition = Vector3.up;
		obj.transform.localRotation = Quaternion.identity;
		if ((bool)m_SpawnParticleResource)
		{
			// The spawn effect appears two units above the pickup and is destroyed after 2
			// seconds.
			GameObject gameObject = Object.Instantiate(m_SpawnParticleResource, base.transform.position + Vector3.up + Vector3.up, Quaternion.identity) as GameObject;
			Object.Destroy(gameObject, 2f);
		}
	}

	private void Update()
	{
		if (base.gameObject != null)
		{
			// Spins 90 degrees per second about the vertical axis, one full turn every 4 seconds.
			base.gameObject.transform.Rotate(0f, 90f * Time.deltaTime, 0f);
		}
	}

	protected override void Collect(TouchableObject to)
	{
		if (ReplayManager.Instance.IsPlayingPlayback())
		{
			return;
		}
		if (ReplayManager.Instance.IsRecording())
		{
			ReplayManager.Instance.AddEvent(new CollectPickupEvent(base.gameObject, m_GoldAmount, base.m_OtherAmount));
		}
		if (m_GoldAmount > 0)
		{
			if ((bool)RaidManager.Instance)
			{
				RaidManager.Instance.CollectGold(m_GoldAmount);
			}
			if ((bool)MissionManager.Instance)
			{
				MissionManager.Instance.IncStat(MissionManager.StatsTypes.GOLD_COLLECTED, m_GoldAmount);
				DailyMissionManager.Instance.IncStat(DailyMissionManager.StatsTypes.GOLD_COLLECTED, m_GoldAmount);
			}
		}
		// The non-gold amount is credited as rum, and the raid is saved straight afterwards.
		if (base.m_OtherAmount > 0)
		{
			GameManager.Instance.OnRewardEvent(RewardEventTypes.CHEST, base.m_OtherAmount);
			RaidManager.Instance.CollectRum(base.m_OtherAmount);
			RaidManager.Instance.SaveRaid();
		}
		CollectFX(m_GoldAmount, base.m_OtherAmount);
		SquadManager.Instance.IgnoreClick();
	}

	public override void CollectFX(int gold, int rum)
	{
		if ((bool)AudioManager.sharedInstance)
		{
			AudioManager.sharedInstance.PlaySound(m_CollectSfx, true);
		}
		if ((bool)m_CollectParticleResource)
		{
			GameObject gameObject = Object.Instantiate(m_CollectParticleResource, base.transform.position + Vector3.up + Vector3.up, Quaternion.identity) as GameObject;
			Object.Destroy(gameObject, 2f);
		}
		if (GUIManager.Instance == null)
		{
			return;
		}
		Vector2 mouseCursorPositionForCollectText = GUIManager.Instance.CalcLastTouchPosition();
		if (ReplayManager.Instance.IsPlayingPlayback())
		{
			// Playback has no real touch, so the text is anchored at the chest's screen position.
			mouseCursorPositionForCollectText = ToolKit.GetPositionOnScreen(base.transform.position);
		}
		if (gold > 0)
		{
			GUIManager.Instance.ShowCollectMessage2D(gold, "IconGold", mouseCursorPositionForCollectText, string.Empty, true);
			// When both amounts are shown, the rum text sits 60 units below the gold text.
			mouseCursorPositionForCollectText.y -= 60f;
		}
		if (rum > 0)
		{
			GUIManager.Instance.ShowCollectMessage2D(rum, "IconRum", mouseCursorPositionForCollectText, string.Empty, true);
		}
		base.CollectFX(gold, rum);
	}

	public override void ConfigureFromBuildingLevel(BuildingLevel bl)
	{
		base.ConfigureFromBuildingLevel(bl);
		// Building levels up to 3 give item level 1, levels 4 to 7 give 2, and 8 and above give 3;
		// for example, level 5 gives 2.
		m_ItemLevel = ((bl.level > 3) ? ((bl.level > 7) ? 3 : 2) : 1);
	}
}
