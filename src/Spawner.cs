/*
 * Turns a released tap on terrain into a squad spawned at the edge of the spawn zone. Awake
 * subscribes to the level-load, touch-release, camera-move and visit-to-attack events, and the
 * level type decides whether the component is enabled. OnClick gates the tap, then the public
 * SpawnCrewToTarget picks a target position and snaps it to the zone edge. The private overload
 * places each planned unit from the SquadBuilder, records replay events, gathers the members into
 * one squad and hands it to SquadManager. CreateUnit allows a leader only once and other units
 * only while stock remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawner : MonoBehaviour
{
    /// <summary>
    /// Set by the camera-move event and reset in LateUpdate, so a release in the same frame as a
    /// camera move does not spawn.
    /// </summary>
    private bool ignoreClick = false;
    private bool disabledSpawn = false;
    /// <summary>
    /// Reset on each attack-level load and on the visit-to-attack switch, which is what allows one
    /// leader per attack.
    /// </summary>
    private bool hasLeaderBeenSpawned = false;
    private SquadBuilder builder;

    void Awake()
    {
        GameManager.Instance.OnLevelLoaded += OnLevelLoaded;
        TouchManager.onRelease += OnClick;
        TouchManager.onTouchMovesCamera += IgnoreClick;
        GameManager.onChangedFromVisitToAttack += EnableOnVisitToAttack;
    }

	void OnDestroy()
	{
        // The instance event is removed only when the instance exists; the other three events are
        // static.
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnLevelLoaded -= OnLevelLoaded;
        }
		TouchManager.onRelease -= OnClick;
		TouchManager.onTouchMovesCamera -= IgnoreClick;
        GameManager.onChangedFromVisitToAttack -= EnableOnVisitToAttack;
    }

    void EnableOnVisitToAttack()
    {
        enabled = true;
        hasLeaderBeenSpawned = false;
    }

    public void DisableSpawn(bool value)
    {
        disabledSpawn = value;
    }

    public void IgnoreClick()
    {
        ignoreClick = true;
    }

    void LateUpdate()
    {
        ignoreClick = false;
    }

    /// <summary>
    /// STRONGHOLD, FRIEND_STRONGHOLD, MAP and REPLAY disable spawning. ENEMY_STRONGHOLD, COLONY and
    /// EVIL_PIRATE_CAMP enable it and allow a new leader. Any other level type leaves enabled
    /// unchanged.
    /// </summary>
    public void OnLevelLoaded(LevelData data)
    {
        if (data.LevelType == LevelType.STRONGHOLD)
        {
            enabled = false;
        }
        else if (data.LevelType == LevelType.FRIEND_STRONGHOLD)
        {
            enabled = false;
        }
        else if (data.LevelType == LevelType.MAP)
        {
            enabled = false;
        }
		else if (data.LevelType == LevelType.REPLAY)
		{
			enabled = false;
		}
        else if (data.LevelType == LevelType.ENEMY_STRONGHOLD)
        {
            enabled = true;
            hasLeaderBeenSpawned = false;
        }
        else if (data.LevelType == LevelType.COLONY)
        {
            enabled = true;
            hasLeaderBeenSpawned = false;
        }
        else if (data.LevelType == LevelType.EVIL_PIRATE_CAMP)
        {
            enabled = true;
            hasLeaderBeenSpawned = false;
        }
    }

    void OnClick(GameObject touched)
    {
        if (!Camera.main)
        {
            return;
        }

        // Unity does not run LateUpdate while the component is disabled, so the flag is cleared
        // here instead.
        if (!enabled)
        {
            ignoreClick = false;
            return;
        }

        if (ignoreClick || disabledSpawn)
        {
            return;
        }

        Vector3 position = TouchManager.Instance.MousePosOnRelease;

        Ray ray = Camera.main.ScreenPointToRay(position);
        // The raycast only confirms that the tap landed on the Terrain layer; the target point
        // itself comes from TouchManager.HitData later.
        int layerMask = 0;
        layerMask = 1 << LayerMask.NameToLayer("Terrain");

        RaycastHit hitInfo;
        if (!Physics.Raycast(ray, out hitInfo, Mathf.Infinity, layerMask))
        {
            return;
        }

        // The builder is fetched from BattleControl on first need and then kept, so taps are
        // ignored while no BattleControl exists.
        if (builder == null)
        {
            builder = BattleControl.Instance ? BattleControl.Instance.builder : null;
        }
        if (builder != null)
        {
            SpawnCrewToTarget(builder, touched);
        }
    }

    public Squad SpawnCrewToTarget(SquadBuilder builder, GameObject target)
    {
        if (SpawnZone.instance == null)
        {
            return null;
        }

        if (disabledSpawn)
        {
            return null;
        }

        Vector3 targetPosition = TouchManager.Instance.HitData.point;
        // A tapped building or soldier replaces the touch point with its own position, so the
        // squad enters at the edge nearest that target.
        Building targetBuilding = (target != null) ? target.GetComponent<Building>() : null;
        BaseSoldierAI baseSoldier = (target != null) ? target.GetComponent<BaseSoldierAI>() : null;
        if (targetBuilding != null)
        {
            targetPosition = targetBuilding.cachedTransform.position;
        }
        else if (baseSoldier != null)
        {
            targetPosition = baseSoldier.cachedTransform.position;
        }

        Vector3 hitPoint = SpawnZone.instance.PointOnEdge(targetPosition);
        // A result equal to Vector3.zero is treated as no edge point and replaced by the zone's
        // own position.
        if (hitPoint.Compare(Vector3.zero))
        {
            hitPoint = SpawnZone.instance.cachedTransform.position;
        }

        return SpawnCrewToTarget(builder, hitPoint);
    }

    Squad SpawnCrewToTarget(SquadBuilder builder, Vector3 hitPoint)
    {
        // No new squads are spawned once a retreat order has been given.
        if (SquadManager.Instance != null && SquadManager.Instance.RetreatOrderGiven)
        {
            return null;
        }
        if (disabledSpawn)
        {
            return null;
        }

        this.builder = builder;

        if (this.builder != null)
        {
            // An empty plan spawns nothing and leaves the builder unchanged.
            if (this.builder.m_SquadPlanDict.Count < 1)
            {
                return null;
            }

            if (!SquadManager.Instance.CanSpawnSquad())
            {
                string message = Language.Get("FORMATION_MAX_SQUADS");
                GUIManager.Instance.ShowImportantMessage(ref message);
                return null;
            }

            // The builder's pending squad, if it has one, receives the members; otherwise a squad
            // is created for the first unit that has a SquadMemberAI.
            Squad squad = builder.m_Squad;

            UnitTypes targetUnit;
            Debug.Log("validUnitsCreated " + builder.m_SquadPlanDict.Count);

            // this is the same as dictionary.ToLookup() if that existed in .NET 3.5. 
            // Counts the number of each unit so we can remove them based on that count later
            var unitsCreated = new Dictionary<UnitTypes,int>();

            // Each key is a GameObject prepared by the builder and each value is its unit type.
            // Here the object is moved, turned and activated, or destroyed when CreateUnit refuses
            // it.
            foreach (var pair in builder.m_SquadPlanDict)
            {
                targetUnit = pair.Value;

                // CreateUnit reads the type from UnitManager.SelectedUnit, so that value must be
                // set before the call.
                UnitManager.Instance.SelectedUnit = targetUnit;

                // A unit is skipped, and not counted, when the leader was already spawned or the
                // stock is empty.
                if (!CreateUnit())
                {
                    Destroy(pair.Key);
                    continue;
                }

                // The counts are taken from stock in one RemoveUnits call after the loop; three
                // units of one type and one of another give counts of 3 and 1.
                if(unitsCreated.ContainsKey(targetUnit))
                {
                    unitsCreated[targetUnit] = unitsCreated[targetUnit] + 1;
                }
                else
                {
                    unitsCreated.Add(targetUnit, 1);
                }

                GameObject instPrefab = pair.Key;
                Vector3 offsetPoint = Vector3.zero;
                Vector3 finalPos = hitPoint;

                // Zeppelins and saboteurs start 4 units up and step sideways until a sphere of
                // radius 1.5 is free. The x offset tries 1.6, -1.6, 3.2, -3.2 and so on for up to
                // 50 rounds, and if none is free the last offset tried is used.
                if(targetUnit == UnitTypes.ZEPPELIN ||
                    targetUnit == UnitTypes.SAPPER)
                {
                    int tries = 50;

                    offsetPoint.y = 4f;
                    while(tries > 0 &&
                        Physics.CheckSphere(hitPoint + offsetPoint, 1.5f))
                    {
                        offsetPoint.x = Mathf.Abs(offsetPoint.x) + 1.6f;

                        if(Physics.CheckSphere(hitPoint + offsetPoint, 1.5f))
                        {
                            offsetPoint.x *= -1;
                        }
                        else
                        {
                            // unit can be spawned here so quit in all loops
                            break;
                        }
                        tries--;
                    }

                    finalPos = hitPoint + offsetPoint;
                }
                else
                {
                    // Other units get up to 1.5 of random offset on x and z, and an offset point
                    // outside the zone is pulled back onto its nearest edge.
                    offsetPoint.x = UnityEngine.Random.Range(-1.5f, 1.5f);
                    offsetPoint.z = UnityEngine.Random.Range(-1.5f, 1.5f);
                    finalPos = hitPoint + offsetPoint;
                    if (!SpawnZone.instance.IsPointInside(finalPos))
                    {
                        finalPos = SpawnZone.instance.PointOnEdge(finalPos);
                        if (finalPos.Compare(Vector3.zero))
                        {
                            finalPos = SpawnZone.instance.cachedTransform.position;
                        }
                    }
                }

                instPrefab.transform.position = finalPos;
                // Each spawned unit is turned 180 degrees around y from the rotation the builder
                // gave it.
                instPrefab.transform.Rotate(0f, 180f, 0f);

                // Save unit spawned event
                if(ReplayManager.Instance.IsRecording())
                {
                    // These defaults match SpawnUnitEvent.Load, so normal units record a speed of
                    // 2.5 and 400 hitpoints, while leaders record LeaderManager's values.
                    var upgradePoints_hitpoints = 0;
                    var upgradePoints_damage = 0;
                    var speed = 2.5f;
                    var hitpoints = 400; // initial hitpoints of units: see SquadMemberAI.Initialize

                    // normal unit
                    if (!LeaderManager.Instance.UnitIsLeader(targetUnit))
                    {
                        var playerUpgrades = UnitManager.Instance.PlayerUpgrades;

                        // Upgrade points stay 0 when the player's table has no entry for the type
                        // or for that upgrade.
                        if (playerUpgrades != null && playerUpgrades.ContainsKey(targetUnit))
                        {
                            if (playerUpgrades[targetUnit].ContainsKey(UpgradeType.Damage))
                            {
                                upgradePoints_damage = playerUpgrades[targetUnit][UpgradeType.Damage];
                            }
                            if (playerUpgrades[targetUnit].ContainsKey(UpgradeType.Hitpoints))
                            {
                                upgradePoints_hitpoints = playerUpgrades[targetUnit][UpgradeType.Hitpoints];
                            }
                        }
                    }
                    // leader
                    else
                    {
                        upgradePoints_damage = LeaderManager.Instance.Leader_Points_Damage;
                        upgradePoints_hitpoints = LeaderManager.Instance.Leader_Points_Hitpoints;
                        speed = LeaderManager.Instance.Leader_Speed;
                        hitpoints = LeaderManager.Instance.Leader_Hitpoints;
                    }

                    // save event
                    ReplayManager.Instance.AddEvent(new SpawnUnitEvent(instPrefab, targetUnit, true, upgradePoints_hitpoints, upgradePoints_damage,
                        speed,
                        hitpoints,
                        instPrefab.transform.position,
                        instPrefab.transform.rotation));
                }

                instPrefab.SetActive(true);

                if (instPrefab != null)
                {
                    SquadMemberAI memberAI = instPrefab.GetComponent<SquadMemberAI>();
                    if (memberAI != null)
                    {
                        if (squad == null)
                        {
                            var squadGameObj = new GameObject("Squad");
                            squad = squadGameObj.AddComponent<Squad>();
                            squad.CreateButton();
                        }
                        squad.AddMember(memberAI);
                    }
                }
            }

            // Stock is reduced only by the units that passed CreateUnit; the skipped ones were
            // destroyed above and are not counted.
            UnitManager.Instance.RemoveUnits(unitsCreated);

            // register the newly created squad
            if (squad != null)
            {
                if (squad.GetMemberCount() > 0)
                {
                    SquadManager.Instance.ClearSelection();
                    SquadManager.Instance.AddSquad(squad); // this will also merge the squad with any other squad
                    // Clearing builder.m_Squad makes the next spawn start a new squad instead of
                    // adding to the one just registered.
                    this.builder.m_Squad = null;
                    squad.OnSpawn();
                    squad.MergeChildren();
                }
            }

            if (this.builder != null)
            {
                // reset the builder after we have successfully spawned formations
                this.builder.Reset(false);
            }

            SquadManager.Instance.IgnoreClick();

            return squad;
        }
        else
        {
            Debug.LogWarning("Warning: sourceSquad is null in 'SpawnCrewToTarget()'");
        }

        return null; 
    }

    bool CreateUnit()
    {
        UnitTypes selectedUnitType = UnitManager.Instance.SelectedUnit;
        // A leader type with a leader chosen passes only once, until hasLeaderBeenSpawned is
        // reset. A leader type with no leader chosen passes without a stock check. Other types
        // need a stock count above 0, and this method does not lower that count.
        if (LeaderManager.IsLeader(selectedUnitType))
        {
            if (LeaderManager.Instance.Leader != UnitTypes.NONE)
            {
                selectedUnitType = LeaderManager.Instance.Leader;
                if (hasLeaderBeenSpawned)
                {
                    return false;
                }
                hasLeaderBeenSpawned = true;
            }
        }
        else
        {
            if (UnitManager.Instance.GetUnitCountByType(selectedUnitType) <= 0)
            {
                return false;
            }
        }

        // RaidManager receives the resolved type, which for leader units is the chosen leader's
        // type.
        RaidManager.Instance.UnitCreated(selectedUnitType);

        return true;
    }
}
