using UnityEngine;

/// <summary>
/// Burning bottle thrown in an arc (see BallisticProjectile). Where it lands it deals its damage
/// in SplashRadius at once and then, for burnDuration seconds, the same damage spread over each
/// second, to player units when DamagePlayerUnits is set, else to enemy units, and to buildings
/// when DamageBuildings is set.
/// </summary>
public class Molotov : BallisticProjectile
{
	public float burnDuration = 0f;
	// Seconds between two burns.
	public float burnInterval = 1f;

	private bool exploded;

	protected override void Explode()
	{
		if (exploded)
		{
			return;
		}
		exploded = true;

		Vector3 position = cachedTransform.position;
		position.y = finalTargetPosition.y;
		new ExplosiveDamage(Instigator, position, splashRadius, damage, null, 1f, "SFX/explosion_0", 1f, !damagePlayerUnits, damageBuildings, -1f, true);

		if (burnDuration > 0f)
		{
			// The flames stay where the bottle broke, after the bottle is gone.
			GameObject fire = new GameObject("MolotovFire");
			fire.transform.position = position;
			MolotovFire burn = fire.AddComponent<MolotovFire>();
			burn.Init(Instigator, position, splashRadius, damage, burnDuration, burnInterval, !damagePlayerUnits, damageBuildings);
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// The fire a molotov leaves: burns what stands in it once per interval until it goes out.
	/// </summary>
	public class MolotovFire : MonoBehaviour
	{
		private GameObject instigator;
		private Vector3 position;
		private float radius;
		private int damagePerBurn;
		private float interval;
		private float endTime;
		private float nextBurn;
		private bool damageUnits;
		private bool damageBuildings;

		public void Init(GameObject inInstigator, Vector3 inPosition, float inRadius, int inDamage, float duration, float inInterval, bool inDamageUnits, bool inDamageBuildings)
		{
			instigator = inInstigator;
			position = inPosition;
			radius = inRadius;
			interval = Mathf.Max(0.1f, inInterval);
			// The damage is spread over the burns, at least 1 each.
			int burns = Mathf.Max(1, Mathf.RoundToInt(duration / interval));
			damagePerBurn = Mathf.Max(1, inDamage / burns);
			endTime = Time.time + duration;
			nextBurn = Time.time + interval;
			damageUnits = inDamageUnits;
			damageBuildings = inDamageBuildings;
		}

		void Update()
		{
			if (Time.time > endTime)
			{
				Destroy(gameObject);
				return;
			}
			if (Time.time >= nextBurn)
			{
				nextBurn += interval;
				Burn();
			}
		}

		// Same sides as ExplosiveDamage: damageUnits picks the enemy units, else the player's.
		private void Burn()
		{
			float radiusSqr = radius * radius;
			System.Collections.Generic.List<BaseSoldierAI> units = damageUnits ? BaseSoldierAI.EnemyInstances : BaseSoldierAI.PlayerInstances;
			for (int i = units.Count - 1; i >= 0; i--)
			{
				BaseSoldierAI unit = units[i];
				if (unit == null || !unit.isAlive)
				{
					continue;
				}
				Vector3 d = unit.cachedTransform.position - position;
				if (d.x * d.x + d.z * d.z < radiusSqr)
				{
					unit.Takehit(damagePerBurn, eWeaponTypes.NONE, instigator ? instigator : null, 0f, false);
				}
			}

			if (damageBuildings)
			{
				System.Collections.Generic.List<Building> buildings;
				Building.GetBuildingsInRange(out buildings, position, radius);
				for (int i = buildings.Count - 1; i >= 0; i--)
				{
					Building building = buildings[i];
					if (building && building.Attackable())
					{
						building.Takehit(damagePerBurn, instigator ? instigator : null, eWeaponTypes.NONE, false);
					}
				}
			}
		}
	}
}
