/*
 * Path-finding state of a squad soldier. Enter stops any path, plays idle, turns obstacle
 * avoidance on and ignores walls. Execute switches to Attack once the target is in range.
 * Otherwise, when the agent has no path, it asks StartMoveToRandomTarget for a destination near
 * the squad's target. It hands over to Move once a path is ready, unless CheckForOffMeshLink first
 * redirects the squad to an off-mesh link. Attack and Idle both return here.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

//State where the soldier is finding a path, either to a structure, building or a random target
[Serializable]
public class StateFindPath : FSMState<SquadMemberAI, SquadMemberAI.States>
{
	public override SquadMemberAI.States StateID
	{
		get
		{
			return SquadMemberAI.States.FindPath;
		}
	}

	public override void Enter()
	{
		if (!det)
		{
			Debug.LogWarning("OWNER MISSING!");
			return;
		}

		// Called with false here and with true in StateAttack.Enter; both states call
		// ResetObstacleAvoidance on exit.
		det.DisableObstacleAvoidance(false);

		det.StopCurrentPath(true);
		det.PlayIdle();
		det.IgnoreWalls(true);
	}

	/// <summary>
	/// Returns false when the owner, an agent on the navmesh, the squad or its target is missing,
	/// or when no reachable point is found; Execute then tries again on the next frame.
	/// </summary>
	private bool StartMoveToRandomTarget()
	{
		if (det == null)
		{
			return false;
		}

		// Make sure we have a valid nav agent.
		NavMeshAgent navAgent = det.GetNavAgent();
		if (navAgent == null || !navAgent.isOnNavMesh)
		{
			return false;
		}

		Squad squad = det.GetSquad();
		if (squad == null)
		{
			return false;
		}

		Squad.TargetObjective targetObjective = squad.GetTarget();

		if (targetObjective == null)
		{
			return false;
		}

		Vector3 unsortedPos = targetObjective.TargetPosition;

		if (targetObjective.TargetObjectiveType == Squad.TargetObjective.ObjectiveType.Transform)
		{
			OffMeshLink offMeshLink = targetObjective.TargetGameObject.GetComponent<OffMeshLink>();

			if (offMeshLink == null)
			{
				// Since the building has a navmesh agent component, the buildings navigation position might
				// be inside of its collider so the the unit has no path to get to the building.
				// Raise the max distance from the buildings position, just in case the buildings position
				// is unreachable.
				// Try to find positions near the buildings position (we want the soldier to be within attack range)
				if (targetObjective.GetClosestPositionOnNavMesh(det.cachedTransform.position, ref unsortedPos, 0.25f, squad.AttackRange * 0.8f, true) == false)
				{
					if (targetObjective.GetClosestPositionOnNavMesh(det.cachedTransform.position, ref unsortedPos, 0.25f, 0f, false) == false)
					{
						// If we did not get a valid position then abort.
						return false;
					}
				}
			}
			else
			{
				// The target is an off-mesh link, we have to measure the shortest distance to it from both ends to make
				// sure we move at the closest end since we have no way to determine which end the agent is on.
				Vector3 newPos = Vector3.zero;
				float distance = 0.0f;
				// Heads for whichever end of the link is nearer in 2D; the method returns here
				// without the navmesh sampling below.
				GetDistanceToOffMeshLink(offMeshLink, det.cachedTransform.position, out newPos, out distance);

				// The second argument is true only when the previous state was Move.
				return det.SetDestination(newPos, (det.GetPreviousState() == SquadMemberAI.States.Move));
			}
		}
		else if (targetObjective.TargetObjectiveType == Squad.TargetObjective.ObjectiveType.Position)
		{
			// Get a random nav mesh position close to the target to send the unit out to.
			const float randomTargetDistance = 1f;

			NavMeshHit newPos;

			// First check if current location is on the navmesh.
			if (NavMesh.SamplePosition(unsortedPos, out newPos, 0.5f, BaseSoldierAI.m_NavMeshLayerWithWalls) == false)
			{ 
				return false;
			}

			unsortedPos.x = newPos.position.x + UnityEngine.Random.Range(-randomTargetDistance, randomTargetDistance);
			unsortedPos.z = newPos.position.z + UnityEngine.Random.Range(-randomTargetDistance, randomTargetDistance);

			// Now verify the local target is also on the navmesh.
			if (NavMesh.SamplePosition(unsortedPos, out newPos, randomTargetDistance, BaseSoldierAI.m_NavMeshLayerWithWalls) == false)
			{
				return false;
			}

			unsortedPos = newPos.position;
		}

		bool success = det.SetDestination(unsortedPos, (det.GetPreviousState() == SquadMemberAI.States.Move));

		return success;
	}

	/// <summary>
	/// Calculates the distance to an off-mesh link.
	/// </summary>
	/// <returns>False if not a valid off-mesh link, otherwise true.</returns>
	/// <param name="offMeshLink">Off mesh link.</param>
	/// <param name="sourcePos">Source position.</param>
	/// <param name="destination">Destination.</param>
	/// <param name="distance">Distance.</param>
	public bool GetDistanceToOffMeshLink(OffMeshLink offMeshLink, Vector3 sourcePos, out Vector3 destination, out float distance)
	{
		if (offMeshLink == null)
		{
			destination = Vector3.zero;
			distance = float.MaxValue;
			return false;
		}

		float distanceToStart = ToolKit.Distance2D(offMeshLink.startTransform.position, sourcePos);
		float distanceToEnd = ToolKit.Distance2D(offMeshLink.endTransform.position, sourcePos);

		// Distances ignore height because they use ToolKit.Distance2D. On a tie the end transform
		// is chosen, because the comparison is strict; for example, start 3 and end 4 gives the
		// start position and a distance of 3.
		destination = (distanceToStart < distanceToEnd ? offMeshLink.startTransform.position : offMeshLink.endTransform.position);
		distance = (distanceToStart < distanceToEnd ? distanceToStart : distanceToEnd);

		return true;
	}

	public override void Execute(float timedelta)
	{
		if (!det)
		{
			Debug.LogError("OWNER MISSING!");
			return;
		}

		// The order matters: cheering and an invalid target pause the state, and the range check
		// comes before any path work, so a soldier already in range attacks at once.
		if (det.IsCheering())
		{
			return;
		}

		if (!det.IsTargetValid())
		{
			return;
		}

		if (det.IsInAttackRange())
		{
			det.ChangeState(SquadMemberAI.States.Attack);
			return;
		}

		NavMeshAgent agent = det.GetNavAgent();
		if (agent == null)
		{
			return;
		}

		// A path is requested only when none exists or is pending; the checks below then return
		// each frame until the agent has a finished path.
		if (agent.hasPath == false && agent.pathPending == false)
		{
			// If our agent doesnt have an active path or a pending path then find a new random path.
			bool pathFoundSuccess = StartMoveToRandomTarget();
			if (pathFoundSuccess == false)
			{
				return;
			}
		}

		if (agent.hasPath == false)
		{
			return;
		}

		if (agent.pathPending == true)
		{
			return;
		}

		// Check if our target is behind an off-mesh link.
		// If we already have a target in mind just leave it alone.
		if (CheckForOffMeshLink())
		{
			return;
		}

		det.ChangeState(SquadMemberAI.States.Move);
	}

	private bool CheckForOffMeshLink()
	{
		// Make sure we have a valid nav agent.
		NavMeshAgent navAgent = det.GetNavAgent();
		if (navAgent == null)
		{
			return false;
		}

		Squad squad = det.GetSquad();
		Squad.TargetObjective targetObjective = squad.GetTarget();

		if (targetObjective == null)
		{
			return false;
		}

		Squad.TargetObjective overrideTarget = squad.overrideTarget;
		if (overrideTarget == null)
		{				
			// Uses the link currently being crossed if there is one, otherwise the next link on
			// the path.
			OffMeshLinkData linkData = (navAgent.currentOffMeshLinkData.valid == false ? navAgent.nextOffMeshLinkData : navAgent.currentOffMeshLinkData);
			if (linkData.valid == true && linkData.offMeshLink != null)
			{
				// Find which end of the off-mesh link is closest to us and measure the distance to it.
				Vector3 destination = Vector3.zero;
				float distance = float.MaxValue;
				GetDistanceToOffMeshLink(linkData.offMeshLink, det.cachedTransform.position, out destination, out distance);
				
				// Check if our distance to the target is greater than 90% of our attack range..
				float dist = targetObjective.GetSqrDistanceToTarget(destination);
				// Squared distances are compared: an attack range of 10 gives 9, so the threshold
				// is 81, and a link end 10 units from the target (100) triggers the override.
				float range = squad.AttackRange * 0.9f;
				float dest = (range * range);
				
				if (dist > dest)
				{
					// The path is cleared and the link becomes the squad's override target, and
					// returning true keeps Execute in FindPath; the overrideTarget check above
					// prevents this while an override is set.
					navAgent.ResetPath();
					navAgent.Stop();
					squad.SetOverrideTarget(linkData.offMeshLink.gameObject);
					return true;
				}
			}
		}

		return false;
	}

	public override void Exit()
	{
		if (det)
		{
			det.ResetObstacleAvoidance();
		}
	}
}
