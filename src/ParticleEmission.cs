/*
 * Emits single particles from the attached ParticleSystem at a fixed rate, starting in Start.
 * StartEmission launches a coroutine loop, and EndEmission stops it by clearing the flag the loop
 * checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticleEmission: MonoBehaviour
{	
	public int ParticlesPerSecond = 3;
	
	private bool canspawn = false;
	private ParticleSystem particulsystem;
	private Coroutine emission;

	// Use this for initialization
	void Start ()
	{
		StartEmission();
	}
	
	public void StartEmission()
	{
		// A repeated call while emission is running is ignored.
		if (canspawn == true)
			return;
		
		canspawn = true;
		particulsystem = GetComponent<ParticleSystem>();
		if (emission != null)
			StopCoroutine(emission);
		emission = StartCoroutine(SpawnParticle());
	}
	
	public void EndEmission()
	{
		canspawn = false;		
	}
	
	private IEnumerator SpawnParticle()
	{
		// The delay is computed once per loop start, so 3 per second gives about 0.33 s; changing
		// ParticlesPerSecond takes effect only after the next StartEmission.
		WaitForSeconds delay = new WaitForSeconds(1f / ParticlesPerSecond);
		
		while(canspawn)
		{
			particulsystem.Emit(1);
			yield return delay;
		}
	}
}
