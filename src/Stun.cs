/*
 * Stun talent effect. ActualAction records the caster and talent values and checks that the caster
 * is the leader. On success it faces the given point and starts DoDamage. DoDamage stuns units
 * through UnitManager and stuns listed tower types within the talent range around the leader,
 * attaching stun effects to them. It then adds head and boost effects and a sound to the leader,
 * and after one second ends the leader's special attack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stun : TalentEffectBase
{
    public System.Collections.Generic.List<eBuildingType> AffectsBuildings = new System.Collections.Generic.List<eBuildingType>();

    private LeaderTalentValues _talent;
    private Vector3 _casterTargetPosition = Vector3.zero;

    private float _stunDuration;

    private GameObject _leader;

    public override void ActualAction(GameObject caster, Vector3 v, LeaderTalentValues values)
    {
        _leaderGametObject = caster;
        _talent = values;
        _stunDuration = values.duration;

        // When the leader check fails, the leader's special attack is ended here so it does not
        // stay active.
        if(!base.m_SetMemberAndCheckIfLeader())
        {
            if(_leaderSquadMemberAI)
            {
                _leaderSquadMemberAI.StopSpecialAttack();
            }
            return;
        }

        // A zero vector means no aim point, so the effect keeps its current facing.
        if(v != Vector3.zero)
        {
            cachedTransform.LookAt(v);
            _casterTargetPosition = v;
        }
        _leader = caster;
        StartCoroutine(DoDamage());
    }

    private IEnumerator DoDamage()
    {
        AffectsBuildings.Add(eBuildingType.ARCHER_TOWER);
        AffectsBuildings.Add(eBuildingType.ANTI_AIR_TOWER);
        AffectsBuildings.Add(eBuildingType.CANNON_TOWER);
        AffectsBuildings.Add(eBuildingType.DUAL_PISTOL_TOWER);
        AffectsBuildings.Add(eBuildingType.HARPOON_TOWER);
        AffectsBuildings.Add(eBuildingType.MORTAR_TOWER);
        AffectsBuildings.Add(eBuildingType.RIFLE_TOWER);

        List<SquadMemberAI> stunnedUnits = UnitManager.Instance.Stun(_stunDuration, _leaderGametObject.transform.position, _talent.range, true);

        // Loaded once and reused for every stunned building.
        Object prefab = Resources.Load("Prefab/FX_StunBuilding");
        foreach(Building building in Building.AllInstances)
        {
            // Uses full 3D distance from the leader's position, unlike the 2D checks in the
            // movement states.
            if(AffectsBuildings.Contains(building.buildingType) && Vector3.Distance(building.transform.position, _leaderGametObject.transform.position) <= _talent.range)
            {
                building.Stun(_stunDuration);
                if (prefab)
                {
                    GameObject VFX;
                    VFX = Instantiate(prefab) as GameObject;
                    VFX.transform.parent = building.transform;
                    VFX.transform.localPosition = Vector3.zero;
                    if (VFX)
                    {
                        // Effects live for twice the stun duration: a 5 s stun removes them after
                        // 10 s.
                        Destroy(VFX, _stunDuration * 2.0f);
                    }
                    else
                    {
                        Debug.LogError("Instance for " + "Prefab/FX_StunBuilding" + ".prefab not spawned.");
                    }
                }
            }
        }


        // FindChild looks only at direct children. If there is no head, the special attack ends
        // early without leader effects or sound, but units and buildings are already stunned.
        Transform headTransform = _leaderGametObject.transform.FindChild("head");
        if (headTransform == null)
        {
            Debug.LogError("Leader has no head!?");
            if(_leaderSquadMemberAI)
            {
                _leaderSquadMemberAI.StopSpecialAttack();
            }
            yield break;
        }

        Object vfxStunned_h = Resources.Load("Prefab/VFX_Stun_H");
        if (vfxStunned_h)
        {
            GameObject vfxStunned_instance;
            vfxStunned_instance = Instantiate(vfxStunned_h) as GameObject;
            if (vfxStunned_instance)
            {
                vfxStunned_instance.transform.parent = headTransform;
                vfxStunned_instance.transform.localPosition = Vector3.zero;
                Destroy(vfxStunned_instance, _stunDuration * 2.0f);
            }
            else
            {
                Debug.LogError("Instance for " + "Prefab/VFX_Stun_H" + ".prefab not spawned.");
            }
        }


        Object vfxStuned_boost = Resources.Load("Prefab/VFX_Stun_boost");
        if (vfxStuned_boost)
        {
            GameObject vfxStunned_instance;
            vfxStunned_instance = Instantiate(vfxStuned_boost, _leaderGametObject.transform.position, Quaternion.identity) as GameObject;
            if (vfxStunned_instance)
            {
                vfxStunned_instance.transform.parent = _leaderGametObject.transform;
                vfxStunned_instance.transform.localPosition = Vector3.zero;
                Destroy(vfxStunned_instance, _stunDuration * 2.0f);
            }
            else
            {
                Debug.LogError("Instance for " + "Prefab/VFX_Stun_H" + ".prefab not spawned.");
            }
        }

        AudioManager.sharedInstance.PlaySound("FX_Commando_Ability", true);

        // The special attack ends one second after the effect starts, independent of the stun
        // duration.
        yield return new WaitForSeconds(1.0f);

        if(_leaderSquadMemberAI)
        {
            _leaderSquadMemberAI.StopSpecialAttack();
        }
    }
}
