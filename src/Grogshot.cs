/*
 * Leader talent that buffs and heals player soldiers near the owner for values.duration seconds.
 * ActualAction confirms leadership and stores the values. It attaches a timed buff effect to each
 * ally in range at cast time, attaches a timed effect to the owner, plays a sound and starts
 * CoStartHealing. It then ends the squad member's special attack. The coroutine checks range again
 * on every pass, so allies who enter range later are healed but get no buff effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grogshot : TalentEffectBase
{
    private Vector3 targetPos = Vector3.zero;
    private LeaderTalentValues values = new LeaderTalentValues();
    private List<BaseSoldierAI> allies = BaseSoldierAI.PlayerInstances;

    public override void ActualAction(GameObject owner, Vector3 target, LeaderTalentValues _values)
    {
        _leaderGametObject = owner;

        // StopSpecialAttack is called on this failure path as well as after a successful cast.
        if (!m_SetMemberAndCheckIfLeader())
        {
            if (_leaderSquadMemberAI != null)
                _leaderSquadMemberAI.StopSpecialAttack();
            return;
        }

        // The values are assigned only after the leader check; both the range loop and the
        // coroutine read them.
        values = _values;

        // buff VFX on allies in range
        if (allies.Count > 0)
        {
            // The buff prefab is loaded once: if loading fails, the buffVFX test below skips every
            // ally.
            Object buffVFX = Resources.Load(BLHashStrings.hash_enum_7c294964e1124d2b834d3aad4b3fb1af_key);
            for (int i = 0; i < allies.Count; i++)
            {
                BaseSoldierAI allyAI = allies[i];
                float sqrDist = values.range * values.range; // for a faster distance check
                // Range is judged from positions at cast time only.
                if (ToolKit.SqrDistance2D(_leaderGametObject.transform.position, allyAI.transform.position) <= sqrDist && buffVFX)
                {
                    GameObject buffInstance = Instantiate(buffVFX, allyAI.transform.position, Quaternion.identity) as GameObject;
                    buffInstance.transform.parent = allyAI.transform;
                    buffInstance.transform.position = Vector3.zero;

                    if (buffInstance)
                    {
                        buffInstance.transform.parent = allies[i].transform;
                        buffInstance.transform.localPosition = Vector3.zero;
                        buffInstance.transform.localScale = Vector3.one;
                        buffInstance.transform.localRotation = Quaternion.identity;
                        // The buff lives values.duration seconds, the same span as the healing
                        // window.
                        Destroy(buffInstance, values.duration);
                    }
                    else
                        Debug.LogError(BLHashStrings.hash_enum_82b96ab491f947c0ad4c1e8342246448_key);
                }
            }
        }

        // VFX
        Object abilityVFXPrefab = Resources.Load(BLHashStrings.hash_enum_336f458d49ce47bf815bc9b82892a129_key);
        if (abilityVFXPrefab)
        {
            GameObject effectInstance = Instantiate(abilityVFXPrefab, _leaderGametObject.transform.position, Quaternion.identity) as GameObject;
            if (effectInstance)
            {
                effectInstance.transform.parent = owner.transform;
                // The owner effect keeps its spawn offset, since its local transform is not reset,
                // and is removed after the duration.
                Destroy(effectInstance, values.duration);
            }
            else
                Debug.LogError(BLHashStrings.hash_enum_33b700c8c03440a8890f36b450a3d9d2_key);
        }

        // SFX
        AudioManager.sharedInstance.PlaySound(BLHashStrings.hash_enum_dd9a1783f1ad492c87626ddb3351bec6_key, true);

        // The coroutine keeps running on its own after ActualAction returns and the special attack
        // stops.
        StartCoroutine(CoStartHealing());

        if (_leaderSquadMemberAI != null)
            _leaderSquadMemberAI.StopSpecialAttack();
    }

    IEnumerator CoStartHealing()
    {
        // The end uses scaled game time: with a duration of 5, passes run at 0, 1, 2, 3 and 4
        // seconds, which gives five heals.
        float endTime = Time.time + values.duration;
        float sqrDist = values.range * values.range; // for a faster distance check

        float healValue = 0.0f;
        if (allies.Count > 0)
        {
            while (Time.time < endTime)
            {
                for (int i = 0; i < allies.Count; i++)
                {
                    // Nothing here excludes the caster, so if the owner is in the list it is
                    // healed too.
                    if (ToolKit.SqrDistance2D(_leaderGametObject.transform.position, allies[i].transform.position) <= sqrDist)
                    {
                        // A fraction of max hitpoints, truncated when cast to int: 0.1 of 150
                        // gives 15.
                        healValue = values.heal * allies[i].maxHitpoints;
                        Debug.Log(BLHashStrings.hash_enum_52b0468f422942e595f2551488cc79dd_key + healValue);
                        allies[i].AddHitpoints((int)healValue, false);
                    }
                }
                yield return new WaitForSeconds(1.0f);
            }
        }
    }
}
