/// <summary>
/// The values a leader talent is used with, taken from the leader's talent level.
/// </summary>
public class LeaderTalentValues
{
	public TalentTypes talent;
	public int amount;
	public float area;
	public float baseDamage;
	public float cooldown;
	public float damage;
	public float duration;
	public int finalDamage;
	public float heal;
	public int hitpoints;
	public float range;
	public float receivedDamage;
	public float speedUp;
}
