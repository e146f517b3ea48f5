using System.Collections;
using UnityEngine;

/// <summary>
/// Building that guards its ground: while it stands it keeps watching for the player's units
/// (TriggerLoop) and, when one comes within its range, is triggered against it (Trigger). Soldiers
/// do not pick it as a target and see through it. What it spawns and how it wakes is up to the
/// subclass (SpawnDefenders, RemoveDefenders, Trigger).
/// </summary>
public class DefensiveBuilding : Building
{
	// Seconds between two looks for a player unit in range.
	protected const float kTriggerCheckInterval = 0.5f;

	private bool m_WatchRunning;

	protected override void Update()
	{
		base.Update();
		// The watch is started again whenever it ended (after a trigger, or when the defenders
		// were spawned again).
		if (!m_WatchRunning && !Destroyed && isActiveAndEnabled)
		{
			StartCoroutine(Watch());
		}
	}

	private IEnumerator Watch()
	{
		m_WatchRunning = true;
		yield return StartCoroutine(TriggerLoop());
		yield return new WaitForSeconds(kTriggerCheckInterval);
		m_WatchRunning = false;
	}

	/// <summary>
	/// Looks every half second for the closest player unit within range and triggers the building
	/// against the first one found.
	/// </summary>
	protected virtual IEnumerator TriggerLoop()
	{
		while (!Destroyed)
		{
			float range = GetRange();
			if (range > 0f && SquadManager.Instance != null)
			{
				SquadMemberAI unit = SquadManager.Instance.GetClosestPlayerUnitFromPosition(position, range * range) as SquadMemberAI;
				if (unit != null)
				{
					Trigger(unit);
					yield break;
				}
			}
			yield return new WaitForSeconds(kTriggerCheckInterval);
		}
	}

	/// <summary>
	/// A player unit came within range. A building without defenders only notes it.
	/// </summary>
	public virtual void Trigger(SquadMemberAI target)
	{
		if (target != null)
		{
			Debug.Log(name + " triggered by " + target.name);
		}
	}
}
