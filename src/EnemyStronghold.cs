using UnityEngine;

/// <summary>
/// The raid part of the battle HUD: the widgets that show the target, the loot taken (gold, rum,
/// notoriety, brawl points), the raid's progress and stars, the raid time and the leader's health.
/// The HUD panel fills them.
/// </summary>
public class EnemyStronghold : MonoBehaviour
{
	public UILabel attackTargetLabel;
	public UISprite leaderHealthbar;

	public GameObject lootGold;
	public UISprite lootGoldBar;
	public UILabel lootGoldLabel;

	public UISprite lootRumBar;
	public UILabel lootRumLabel;

	public GameObject lootNotoriety;
	public UILabel lootNotorietyLabel;

	public UISprite lootBrawlBar;
	public UILabel lootBrawlLabel;

	public GameObject progressAward;
	public UISprite raidProgressBarEmpty;
	public UISprite raidProgressBarFilled;
	public UILabel raidProgressLabel;
	public GameObject[] raidStars;

	public UILabel raidTime;
}
