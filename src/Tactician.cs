/*
 * When the caster leads its squad and has a BaseSoldierAI, this effect attaches a smoke effect to
 * it and starts a loop that runs once per second while the leader lives. Each pass gives every
 * player unit within range of the leader a damage mitigation and resets all the others. Distances
 * are measured on the 2D plane.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tactician : TalentEffectBase
{
  BaseSoldierAI lider;
  Vector3 dynamicReceivedDamageTalent = Vector3.zero;
  LeaderTalentValues m_TalentValues = new LeaderTalentValues();
  List<BaseSoldierAI> playerUnits = BaseSoldierAI.PlayerInstances;

  public override void ActualAction(GameObject CasterGameObject, Vector3 source, LeaderTalentValues TalentValues)
  {
    _leaderGametObject = CasterGameObject;
    m_TalentValues = TalentValues;

    if (m_SetMemberAndCheckIfLeader() == true)
    {
      // emit smoke VFX
      lider = CasterGameObject.GetComponent<BaseSoldierAI>();
      if (lider == null)
        return;

      // Parenting to the caster makes the smoke follow the leader. Resetting the local transform
      // centres it on the leader's origin.
      Object vfxprefab = Resources.Load("_GameAssets/VFX/Abilities/Tactics/vfx_tatic");
      if (vfxprefab)
      {
        var vfx = Object.Instantiate(vfxprefab, _leaderGametObject.transform.position, Quaternion.identity) as GameObject;
        if (vfx)
        {
          vfx.transform.parent = CasterGameObject.transform;
          vfx.transform.localPosition = Vector3.zero;
          vfx.transform.localScale = Vector3.one;
          vfx.transform.localRotation = Quaternion.identity;
        }
        else
          Debug.LogError("Instantiate prefab failed");
      }

      // The coroutine runs on this component, so it stops if this component's object is disabled
      // or destroyed.
      StartCoroutine(Process());
    }
    
  }


  #region Helper Functions
  IEnumerator Process()
  {
    // every 1 sec see if one of the units around is reachable
    float sqrRange = m_TalentValues.range * m_TalentValues.range;
    // The count is checked only once, so if the list is empty at start no loop ever runs.
    if (playerUnits.Count > 0)
    {
      while (lider.isAlive == true)
      {
        for (int i = 0; i < playerUnits.Count; ++i )
        {
          // The leader itself is excluded. Units out of range are reset to 1 with false on every
          // pass, so leaving range ends the bonus within a second.
          if (ToolKit.SqrDistance2D(_leaderGametObject.transform.position, playerUnits[i].transform.position) <= sqrRange && playerUnits[i] != lider)
          {
            playerUnits[i].SetMitigate(m_TalentValues.receivedDamage, true);
          }
          else
          {
            playerUnits[i].SetMitigate(1, false);
          }
        }
        yield return new WaitForSeconds(1.0f);
      }
    }
  }

  #endregion Helper Functions
}
