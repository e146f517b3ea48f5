using UnityEngine;
/// <summary>
/// Units can be upgraded only while this blacksmith is not itself upgrading.
/// </summary>
public class BuildingBlacksmith : Building {

	public BuildingBlacksmith() {}
	
	/// <summary>
	/// Checks whether units can be upgraded to a higher level
	/// </summary>
	/// <remarks>
	/// This method is designed to prevent units from being upgraded when blacksmith is already upgrading
	/// </remarks>
	/// <returns>True if units can be upgraded</returns>
	public override bool CanUpgradeUnits() { return !m_bUpgrading; }

	public override void PlayInstaFinishParticles()
	{
		// Skips the effect when no prefab is assigned.
		if (this.ConstructionFinishedEffect) 
		{
			ObjectPoolManager.CreatePooledParticle(this.ConstructionFinishedEffect, cachedTransform.position, Quaternion.identity, 1f);
		}
	}
}
