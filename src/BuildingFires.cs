/*
 * Toggles a building's fire particle effects and keeps a running count of lit fires. On Start it
 * registers itself with the parent Building, if there is one, and stops every assigned fire, so
 * fires show only after StartFires.
 */
using UnityEngine;

public class BuildingFires : MonoBehaviour {
	public ParticleSystem[] buildingFireParticles = null;
	public int activeFires;
	private Building parentBuilding;

	private void Start()
	{
		parentBuilding = gameObject.GetComponentInParent<Building>();

		if (parentBuilding != null)
		{
			parentBuilding.BuildingFires = this;
		}

		StopFires();
	}

	public void StartFires(bool singleFire)
	{
		foreach (ParticleSystem fire in buildingFireParticles)
		{
			if (fire != null)
			{
				fire.gameObject.SetActive(true);
				fire.Play();
				activeFires++;

				// With singleFire set, only the first non-null entry is lit.
				if (singleFire)
				{
					break;
				}
			}
		}
	}

	public void StopFires()
	{
		foreach (ParticleSystem fire in buildingFireParticles)
		{
			if (fire != null)
			{
				fire.Stop();
				fire.gameObject.SetActive(false);
				activeFires--;
			}
		}

		// Each non-null fire lowers the count whether it was lit or not, so the count is clamped
		// at zero.
		if (activeFires < 0)
		{
			activeFires = 0;
		}
	}

	public bool HasMultipleFires()
	{
		return buildingFireParticles.Length > 1;
	}
}
