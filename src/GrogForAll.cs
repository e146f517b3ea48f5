/*
 * Leader talent that attaches an effect to the owner and, while the caster lives, heals nearby
 * player soldiers once per second. ActualAction stores the owner and values and confirms
 * leadership through the base class. It then looks up the caster's BaseSoldierAI, parents the VFX
 * at the owner's origin and starts CoStartHealing, which reads those stored fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GrogForAll : TalentEffectBase
{
    private BaseSoldierAI casterSAI = null;
    private Vector3 targetPos = Vector3.zero;
    private LeaderTalentValues values = new LeaderTalentValues();
    private List<BaseSoldierAI> allies = BaseSoldierAI.PlayerInstances;

    public override void ActualAction(GameObject owner, Vector3 target, LeaderTalentValues _values)
    {
        _leaderGametObject = owner;
        values = _values;

        // A failed leader check skips the caster lookup, the VFX and all healing.
        if (!m_SetMemberAndCheckIfLeader()) return;

        casterSAI = owner.GetComponent<BaseSoldierAI>();
        if (casterSAI == null)
            return;

        Object abilityVFXPrefab = Resources.Load(BLHashStrings.hash_enum_356fadfc2b1e4fbdafcffc7eb673646a_key);
        if (abilityVFXPrefab)
        {
            GameObject effectInstance = Instantiate(abilityVFXPrefab, _leaderGametObject.transform.position, Quaternion.identity) as GameObject;
            if (effectInstance)
            {
                effectInstance.transform.parent = owner.transform;
                effectInstance.transform.localPosition = Vector3.zero;
                effectInstance.transform.localScale = Vector3.one;
                effectInstance.transform.localRotation = Quaternion.identity;
            }
            else
                Debug.LogError(BLHashStrings.hash_enum_33b700c8c03440a8890f36b450a3d9d2_key);
        }

        StartCoroutine(CoStartHealing());
    }

    IEnumerator CoStartHealing()
    {
        // Comparing squared values avoids a square root: a range of 5 gives 25.
        float sqrDist = values.range * values.range; // for a faster distance check
        float healValue = 0.0f;
        // The list is checked only once: if it is empty at the start, the coroutine ends and never
        // heals.
        if (allies.Count > 0)
        {
            // There is no time limit; the loop runs until the caster's isAlive turns false.
            while (casterSAI.isAlive)
            {
                for (int i = 0; i < allies.Count; i++)
                {
                    // The caster itself is excluded from the heal.
                    if (ToolKit.SqrDistance2D(_leaderGametObject.transform.position, allies[i].transform.position) <= sqrDist && allies[i] != casterSAI)
                    {
                        // heal is a fraction of max hitpoints, truncated by the int cast: 0.05 of
                        // 200 gives 10, but 0.01 of 50 gives 0.
                        healValue = values.heal * allies[i].maxHitpoints;
                        allies[i].AddHitpoints((int)healValue, false);
                    }
                }
                yield return new WaitForSeconds(1.0f);
            }
        }
    }
}
