/*
 * Movement state for a squad member. On entry it resumes any existing nav path. Each Execute first
 * checks that the unit is alive and has an enabled agent with a path and a valid target. It then
 * switches to Attack, WaitForOrders or FindPath when the unit is in range or has arrived, re-plans
 * the destination every RepathInterval seconds, and finally checks whether the unit has stopped
 * moving. targetPos is shared by UpdatePath, Enter and ReachedTarget, so arrival is judged against
 * the point last chosen by UpdatePath or taken over in Enter.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StateMove : FSMState<SquadMemberAI, SquadMemberAI.States>
{

    /// <summary>
    /// Destination of the current move; ReachedTarget counts the unit as arrived within 1.0 of this
    /// point.
    /// </summary>
    Vector3 targetPos;
    [System.NonSerialized]
    private float _nextRepathTime = -1f;
    [System.NonSerialized]
    public float RepathInterval = 0.5f;

    /// <summary>
    /// _lastCheckTime and _lastCheckPosition hold the time and place of the last stuck check. The
    /// infinite x makes the first check measure an infinite move, so that check can never report
    /// the unit as stuck.
    /// </summary>
    private float _lastCheckTime = -1f;
    private Vector3 _lastCheckPosition = new Vector3(float.PositiveInfinity,0,0);

    public override SquadMemberAI.States StateID{
        get
        {
            return SquadMemberAI.States.Move;
        }
    }

    private bool UpdatePath()
    {
        // Scheduled before any early return, so even a failed attempt waits a full interval before
        // the next try.
        _nextRepathTime = Time.time + RepathInterval;

        Squad squad = det.GetSquad();
        if(!squad)
        {
            return false;
        }

        UnityEngine.NavMeshAgent navAgent = det.GetNavAgent();
        if(!navAgent)
        {
            return false;
        }

        // While the agent is still computing a previous path, that path is kept and the attempt is
        // retried next interval.
        if(navAgent.pathPending)
        {
            return false;
        }
        
        Squad.TargetObjective target = squad.GetTarget();

        if(target==null)
        {
            return false;
        }

        // Starts from the objective's raw position; the branches below may replace it with a
        // reachable point.
        targetPos = target.TargetPosition;
        if(target.TargetObjectiveType == Squad.TargetObjective.ObjectiveType.Transform)
        {
            //special offmeshlinks
            OffMeshLink link = target.TargetGameObject.GetComponent<OffMeshLink>();
            // An activated off-mesh link objective is approached at its closest link end; if no
            // link end is found, control goes to FindPath.
            if(link && link.activated)
            {
                Transform closestLink = OffMeshLinkExtension.GetClosestLink(link, det.cachedTransform.position);
                if(closestLink)
                {
                    targetPos = closestLink.position;
                    return det.SetDestination(targetPos, true);
                }else
                {
                    det.ChangeState(SquadMemberAI.States.FindPath);
                    return false;
                }
            }
            else
            {
                Squad.TargetObjective go = target;
                // GetClosestPositionOnNavMesh writes the found point into targetPos through ref,
                // so the success branches are empty. The first try allows 80% of the squad attack
                // range (range 10 gives 8). If it fails, a second try uses zero distance and a
                // false flag, and if both fail, FindPath takes over.
                float maxDistance = squad.AttackRange * 0.8f;
                if(go.GetClosestPositionOnNavMesh(det.cachedTransform.position, ref targetPos, 0.25f, maxDistance))
                {
                    
                }else if(target.GetClosestPositionOnNavMesh(det.cachedTransform.position, ref targetPos, 0.25f, 0.0f, false))
                {

                }else
                {
                    det.ChangeState(SquadMemberAI.States.FindPath);
                    return false;
                }
            }
        }

        // A position order must lie within 0.5 of the nav mesh on the layer that includes walls;
        // otherwise FindPath takes over.
        if(target.TargetObjectiveType == Squad.TargetObjective.ObjectiveType.Position)
        {
            UnityEngine.NavMeshHit hit;
            if(!UnityEngine.NavMesh.SamplePosition(targetPos,out hit, 0.5f, BaseSoldierAI.m_NavMeshLayerWithWalls))
            {
                det.ChangeState(SquadMemberAI.States.FindPath);
                return false;
            }

            // Shifts the sampled point by up to ±1 on x and z and resamples within 1.0. If that
            // resample fails, targetPos keeps the raw order position rather than the first hit.
            var p = hit.position;
            var p2 = new Vector3(p.x + Random.Range(-1.0f, 1.0f), hit.position.y, hit.position.z + Random.Range(-1.0f, 1.0f));
            if(UnityEngine.NavMesh.SamplePosition(p2, out hit, 1.0f, BaseSoldierAI.m_NavMeshLayerWithWalls)){
                targetPos = hit.position;
            }
        }

        // True only when the agent accepted the destination; Execute uses true to skip the stuck
        // check for this frame.
        var result = det.SetDestination(targetPos, true);
        return result;
    }

    public override void Enter()
    {
        if(!det)
        {
            Debug.LogWarning("No FSM");
            return;
        }

        // Exit calls ResetObstacleAvoidance to undo this avoidance change.
        det.UseBetterObstacleAvoidance();
        det.IgnoreWalls(false);

        UnityEngine.NavMeshAgent navAgent = det.GetNavAgent();
        // Continues an existing path and takes over its destination, so ReachedTarget has a point
        // to compare against before the first repath.
        if(navAgent && navAgent.hasPath)
        {
            navAgent.Resume();

            targetPos = navAgent.destination;
        }

        det.PlayWalk();

        // The extra 0 to 0.5 s spreads out the first repaths of units that enter together. With
        // RepathInterval 0.5 and entry at t=10, the first repath falls between 10.5 and 11.0.
        _nextRepathTime = Time.time + RepathInterval + Random.Range(0.0f, 0.5f);
        // Resetting the stuck tracking makes the next HandleStuck only record a starting position.
        _lastCheckTime = -1.0f;
        _lastCheckPosition = new Vector3(float.PositiveInfinity,0,0);
    }

    public override void Execute(float execute2)
    {
        if(!det.isAlive)
        {
            return;
        }
        UnityEngine.NavMeshAgent navAgent = det.GetNavAgent();
        if(navAgent==null || !navAgent.enabled)
        {
            return;
        }

        // Each failure below hands control to FindPath, which picks a new route or target.
        if(!navAgent.hasPath)
        {
            det.ChangeState(SquadMemberAI.States.FindPath);
            return;
        }

        if(!det.IsTargetValid())
        {
            det.ChangeState(SquadMemberAI.States.FindPath);
            return;
        }


        Squad squad = det.GetSquad();
        Squad.TargetObjective target = squad.GetTarget();

        //go to Attack State if in attack range of a target object
        if(ShouldAttack())
        {
            det.ChangeState(SquadMemberAI.States.Attack);
            return;
        }

        // Arrival is checked after attack range, so a Transform objective already in range goes to
        // Attack even when the unit is within 1.0 of targetPos. Arriving at a Position order waits
        // for orders; any other arrival looks for a new path.
        if(ReachedTarget())
        {
            if(target!=null && target.TargetObjectiveType == Squad.TargetObjective.ObjectiveType.Position)
            {
                det.ChangeState(SquadMemberAI.States.WaitForOrders);
            }else
            {
                det.ChangeState(SquadMemberAI.States.FindPath);
            }

            return;
        }


        // A successful repath ends this frame. A repath that was not yet due or that failed still
        // lets the stuck check run.
        if(_nextRepathTime < Time.time)
        {
            if(UpdatePath())
            {
                return;
            }
        }

        //if stuck, attack a building ahead, warp to the street or find a new path
        if(HandleStuck())
        {
            return;
        }
    }

    /// <summary>
    /// True only when det reports attack range and the objective is a Transform; Position orders
    /// never switch to Attack here.
    /// </summary>
    private bool ShouldAttack()
    {
        if(!det.IsInAttackRange())
        {
            return false;
        }

        Squad squad = det.GetSquad();
        Squad.TargetObjective target = squad.GetTarget();

        if(target != null && target.TargetObjectiveType == Squad.TargetObjective.ObjectiveType.Transform)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Measures against the 1.0 radius around targetPos, which may be a nav mesh or link point
    /// rather than the objective itself.
    /// </summary>
    private bool ReachedTarget()
    {
        if(!det.NearTarget(targetPos, 1.0f))
        {
            return false;
        }

        return true;
    }

    private bool HandleStuck()
    {
        UnityEngine.NavMeshAgent navAgent = det.GetNavAgent();
        if(!navAgent)
        {
            return false;
        }

        // Runs at most once per second; between checks it reports the unit as not stuck.
        if(Time.time - _lastCheckTime < 1.0f)
        {
            return false;
        }

        Vector3 currentPosition = det.cachedTransform.position;

        float distMoved = ToolKit.Distance2D(det.cachedTransform.position, _lastCheckPosition);
        // Position and time are stored before the speed and distance tests, so the next check
        // measures movement since this one.
        _lastCheckPosition = currentPosition;
        _lastCheckTime = Time.time;

        // Zero agent speed is not treated as stuck.
        if(navAgent.speed == 0.0f)
        {
            return false;
        }

        // Moving more than 0.02 in the XZ plane since the last check counts as progress.
        if(distMoved > 0.02f)
        {
            return false;
        }

        Building foundAttackTarget = null;
        int i;

        float closestsqrDistance = float.MaxValue;

        // The search radius reaches the agent's current steering point but is never less than 1. A
        // steering point 0.4 away still searches 1.0; one 3.0 away searches 3.0.
        float maxRange = Mathf.Max(1f, (navAgent.steeringTarget - currentPosition).magnitude);

        List<Building> results;
        if(Building.GetBuildingsInRange(out results, currentPosition, maxRange))
        {
            for(i=0; i<results.Count; i++)
            {
                Building building = results[i];
                if(!building.Attackable())
                {
                    continue;
                }

                float sqrDist;
                Vector3 dir = (building.cachedTransform.position - currentPosition).NormalizeXZ(out sqrDist);
                if(sqrDist < closestsqrDistance)
                {
                    // Only closer buildings get the facing test, and buildings behind the unit
                    // (negative dot with forward) are skipped. The result is therefore the nearest
                    // attackable building in front of the unit.
                    float dot = Vector3.Dot(det.cachedTransform.forward, dir);
                    if(dot < 0.0f)
                    {
                        continue;
                    }
                    foundAttackTarget = building;
                    closestsqrDistance = sqrDist;
                }
            }
        }

        if(foundAttackTarget!=null)
        {
            Squad squad = det.GetSquad();
            // An existing override target is kept; only an empty one is filled with the blocking
            // building before replanning.
            if(squad && squad.overrideTarget == null)
            {
                squad.SetOverrideTarget(foundAttackTarget.cachedGameObject);
            }

            det.ChangeState(SquadMemberAI.States.FindPath);

            return true;
        }

        UnityEngine.NavMeshHit streetHit;
        // Looks for walkable ground on the wall-free layer within 20. A nearest point more than
        // 0.01 away in XZ becomes the warp destination.
        if(UnityEngine.NavMesh.SamplePosition(currentPosition, out streetHit, 20.0f, BaseSoldierAI.m_NavMeshLayer))
        {
            var streetDist = ToolKit.Distance2D(streetHit.position, currentPosition);
            if(streetDist > 0.01f)
            {
                //there is a street in range

                Debug.LogWarning("Stuck; Warping to street!", det);
                navAgent.Warp(streetHit.position);
                return true;
            }
        }

        // With no building found and no warp done, replanning is the last resort. Every path after
        // the movement checks returns true, so Execute stops here.
        Debug.LogWarning("Stuck; Finding new target!");

        det.ChangeState(SquadMemberAI.States.FindPath);

        return true;
    }

    public override void Exit()
    {
        // Undoes the UseBetterObstacleAvoidance call made in Enter.
        if(det)
        {
            det.ResetObstacleAvoidance();
        }
    }
}
