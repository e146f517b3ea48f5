/*
 * Carries out a leader's smash talent. ActualAction records the acting unit and the talent values,
 * and if the base check does not confirm a leader it ends the special attack straight away.
 * Otherwise the DoHit coroutine turns the unit toward its squad's target, spawns an explosion
 * effect, attaches a hit effect at the unit's Pivot child and plays a sound. It then waits one
 * second and applies finalDamage to the target. Every path through the coroutine that passes its
 * first check ends the special attack, including the path taken when Pivot is missing.
 */
using System.Collections;
using UnityEngine;

public class Smash : TalentEffectBase
{
    private Vector3 origPlayerAILocalPosition = Vector3.zero;
    /// <summary>
    /// Replaced on each ActualAction call, and read by DoHit only after its one-second wait.
    /// </summary>
    private LeaderTalentValues talentValues = new LeaderTalentValues();

    public override void ActualAction(GameObject skipUnit, Vector3 p, LeaderTalentValues inTalentValues)
    {
        _leaderGametObject = skipUnit;
        talentValues = inTalentValues;
        // When the check fails, the special attack is ended here and no effect runs.
        if (!m_SetMemberAndCheckIfLeader())
        {
            if (_leaderSquadMemberAI)
            {
                _leaderSquadMemberAI.StopSpecialAttack();
            }
            return;
        }

        StartCoroutine(DoHit());
    }

    private IEnumerator DoHit()
    {
        if (!_leaderSquadMemberAI || !_leaderGametObject)
        {
            yield break;
        }

        bool CancelAction = false;
        // The target is captured once, before the wait, so the damage goes to this object even if
        // the squad's target changes in the meantime. If the object is destroyed during the wait,
        // Unity's null check skips the damage.
        Squad.TargetObjective CurrentTargetObj = _leaderSquadMemberAI.GetSquad().GetTarget();
        GameObject CurrentTarget = CurrentTargetObj == null ? null : CurrentTargetObj.TargetGameObject;

        // Rotate toward Target
        if (CurrentTarget)
            _leaderGametObject.transform.LookAt(CurrentTarget.transform.position);

        // Spawn Particle FX at target
        Object go = Resources.Load("Prefab/TalentEffects/Prefab_TE_Smash_Particle_Explosion");
        if (go)
        {
            // The explosion starts at the unit, not at the target, faces the target when there is
            // one, and is destroyed after two seconds.
            GameObject go2 = GameObject.Instantiate(go, _leaderGametObject.transform.position, Quaternion.identity) as GameObject;
            if (CurrentTarget)
                go2.transform.LookAt(CurrentTarget.transform);
            if (go2)
                GameObject.Destroy(go2, 2f);
        }

        Transform goPivot = _leaderGametObject.transform.FindChild("Pivot");

        if (goPivot == null)
        {
            Debug.LogError("Pivot does not exist");
            if (_leaderSquadMemberAI)
            {
                _leaderSquadMemberAI.StopSpecialAttack();
            }
            CancelAction = true;
        }

        if (!CancelAction)
        {
            // Spawn Hit FX at target
            Object targetHit = Resources.Load("Prefab/TalentEffects/Prefab_TE_WP_Unit_Hit");
            if (targetHit)
            {
                GameObject hitFX = GameObject.Instantiate(targetHit, goPivot.transform.position, Quaternion.identity) as GameObject;

                // Parented to Pivot at zero offset, the hit effect follows the unit for its
                // two-second life.
                hitFX.transform.parent = goPivot.transform;
                hitFX.transform.localPosition = Vector3.zero;

                if (hitFX)
                    GameObject.Destroy(hitFX, 2f);
                else
                    Debug.LogError("Unable to Instantiate crash_particle_hit Prefab");
            }

            AudioManager.sharedInstance.PlaySound("TalentEffects/DESTRUCTION_GOD_suicidebomb_EXPLOSION", true);
            // Wait for Particle FX to hit Target

            yield return new WaitForSeconds(1.0f);

            // A squad member and a building found under the target each take finalDamage, so a
            // target that holds both is hit twice.
            if (CurrentTarget)
            {
                // Damage Target SquadMember If they have member close by

                BaseSoldierAI TargetSquadMember = CurrentTarget.GetComponentInChildren<SquadMemberAI>();
                if (TargetSquadMember)
                {
                    Debug.LogWarning("Hit For TalentEffect Damage: " + talentValues.finalDamage);
                    TargetSquadMember.Takehit(talentValues.finalDamage, eWeaponTypes.NONE, null, 0f, false);
                }

                //Or Damage Target Building
                Building TargetBuilding = CurrentTarget.GetComponentInChildren<Building>();
                if (TargetBuilding)
                {
                    Debug.LogWarning("Hit For TalentEffect Damage: " + talentValues.finalDamage);
                    TargetBuilding.Takehit(talentValues.finalDamage, null, eWeaponTypes.NONE, false);
                }
            }

            // Ends the special attack after the damage, with the same call used on the early
            // exits.
            if (_leaderSquadMemberAI)
            {
                _leaderSquadMemberAI.StopSpecialAttack();
            }
        }
    }
}
