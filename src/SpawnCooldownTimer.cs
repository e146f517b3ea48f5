using UnityEngine;

/// <summary>
/// Spawn gate driven by a cooldown held as a percentage from 0 to 100.
/// </summary>
public class SpawnCooldownTimer 
{
	//how many seconds to take to fully recover
	public float decreaseRate = 20f; //20 sec
	
	//properties
	private float cooldown;
	private bool canSpawn = true;
	
	//measures in percent
	public float CooldownValue
	{
		get {return cooldown;}
		set
		{
			cooldown = value;
			
			// Readiness only changes at the ends: at 0 or below spawning opens, at 100 or above it
			// closes, and values in between keep the last state.
			if(cooldown <= 0)
			{
				cooldown = 0.0f;
				canSpawn = true;
			}
			
			if(cooldown >= 100)
			{
				cooldown = 100.0f;
				canSpawn = false;
			}
		}
	}//CooldownValue
	
	public bool CanSpawn { get { return canSpawn; } }
}
