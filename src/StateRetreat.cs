/*
 * Retreat state: on entry the unit heads for a retreat point supplied by SpawnZone. Execute then
 * marks it ReadyForExtraction when it comes within about 1.4 units of that point, when a 17 to 20
 * second deadline passes, or when it dies. Enemies and a missing SpawnZone are marked ready at
 * once. Without an agent, only the walk animation and an optional replay event are produced.
 */
using UnityEngine;

[System.Serializable]
public class StateRetreat : FSMState<SquadMemberAI, SquadMemberAI.States>
{
    private Vector3 _targetPosition;

    private float _retreatTime = -1.0f;

    public override SquadMemberAI.States StateID{
        get
        {
            return SquadMemberAI.States.Retreat;
        }
    }

    public override void Enter()
    {
        // Set before the early returns, so every path through Enter leaves a deadline.
        _retreatTime = Time.time + Random.Range(17.0f, 20.0f);

        if(!det)
        {
            Debug.LogWarning("No FSM");
            return;
        }

        if (det.IsEnemy())
        {
            det.ReadyForExtraction = true;
            det.Idle();
            return;
        }

        det.UseBetterObstacleAvoidance();

        if( SpawnZone.instance == null )
        {
            det.ReadyForExtraction = true;
            det.Idle();
            return;
        }

        UnityEngine.NavMeshAgent navAgent = det.GetNavAgent();
        if(!navAgent)
        {
            //headlessmode
            det.PlayWalk();

            if(ReplayManager.Instance.IsRecording())
            {
                Vector3 pos = (Vector3) SpawnZone.instance.GetRetreatTargetPoint(det.cachedTransform.position);
                // The replay height is raised by 4 and clamped to 12..20: y 3 gives 12, y 10 gives
                // 14, y 18 gives 20.
                pos.y = Mathf.Min(20, Mathf.Max(12.0f, pos.y + 4.0f) );

                ReplayManager.Instance.AddEvent(new MoveToUnitEvent(det.gameObject, pos, true));
            }
            return;
        }

        _targetPosition = (Vector3)SpawnZone.instance.GetRetreatTargetPoint(det.cachedTransform.position);
        UnityEngine.NavMeshHit navMeshHit;
        // Snaps the retreat point to the nav mesh, first within 0.5, then within 4.0.
        if(UnityEngine.NavMesh.SamplePosition(_targetPosition,out navMeshHit, 0.5f, BaseSoldierAI.m_NavMeshLayer))
        {
            _targetPosition = navMeshHit.position;
        }else if(UnityEngine.NavMesh.SamplePosition(_targetPosition, out navMeshHit, 4.0f, BaseSoldierAI.m_NavMeshLayer))
        {
            _targetPosition = navMeshHit.position;
        }else
        {
            _retreatTime = 0.0f; // no way to retreat found
        }

        // The destination is still set when sampling failed; the zero deadline then ends the
        // retreat on the next Execute.
        det.SetDestination(_targetPosition, true);

        navAgent.Resume();
        det.PlayWalk();
    }

    public override void Execute(float a)
    {
        if(!det)
        {
            Debug.LogWarning("No FSM");
            return;
        }

        if(det.ReadyForExtraction)
        {
            return;
        }

        if(_retreatTime < Time.time)
        {
            det.DisableObstacleAvoidance(true);

            det.ReadyForExtraction = true;
            det.Idle();
            return;
        }

        if(!det.isAlive)
        {
            det.ReadyForExtraction = true;
            return;
        }

        if(!det.ReadyForExtraction)
        {
            float dist = ToolKit.SqrDistance2D(det.cachedTransform.position, _targetPosition);

            // dist is squared, so the 2.0 threshold means roughly 1.41 units in XZ.
            if(dist < 2.0f)
            {
                det.DisableObstacleAvoidance(true);

                det.ReadyForExtraction = true;
                det.Idle();
            }else if(SpawnZone.instance && SpawnZone.instance.IsPointInside(det.cachedTransform.position))
            {
                // Inside the spawn zone, the deadline moves ten times fixedDeltaTime closer per
                // call, e.g. 0.2 s per call at 0.02.
                _retreatTime -= Time.fixedDeltaTime * 10.0f;
            }
        }
    }

    public override void Exit()
    {
        // Logs an error when the squad is retreating but this member leaves the state without
        // being ready for extraction.
        if(det.GetSquad().IsRetreating)
        {
            if(!det.ReadyForExtraction)
            {
                Debug.LogError("Squad is retreating but still in field.");
            }
        }
    }
}
