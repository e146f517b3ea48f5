/*
 * A leader talent that, 1.1 s after activation, marks every living unit in
 * BaseSoldierAI.PlayerInstances within range of the cast point. Each marked unit gets a status
 * with the talent's damage, received-damage and speed values for its duration, plus a strike
 * effect. A cloud effect is then spawned at the cast point, a sound plays, and the leader's
 * special attack is stopped. If CanEffectApply refuses, the special attack stops at once and
 * nothing else happens.
 */
using System.Collections.Generic;using System;
using System.Collections;
using UnityEngine;

public class ZombiePowder : TalentEffectBase
{
	private Vector3 m_position = Vector3.zero;
	private LeaderTalentValues m_Values = new LeaderTalentValues();

	/// <summary>
	/// Holds the list object that BaseSoldierAI.PlayerInstances gives when this component is
	/// created.
	/// </summary>
	private List<BaseSoldierAI> m_TargetsAI = BaseSoldierAI.PlayerInstances;
    /// <summary>
    /// Units are only ever added here, so each Fire appends every unit it hits.
    /// </summary>
    private List<BaseSoldierAI> m_AffectedUnits = new List<BaseSoldierAI>();

	public override void ActualAction (GameObject source, Vector3 position, LeaderTalentValues values)
	{
		m_Values = values;
		m_position = position;

		_leaderGametObject = source;

		if(!m_SetMemberAndCheckIfLeader())
		{
		    if (_leaderSquadMemberAI)
		    {
                _leaderSquadMemberAI.StopSpecialAttack();    
		    }
			return;
		}

		// The values and position stored above are read later by the coroutine, so a second cast
		// before it runs replaces them.
		StartCoroutine(Fire());
	}

	private IEnumerator Fire()
	{
		yield return new WaitForSeconds(1.1f);

		if (m_TargetsAI.Count > 0)
		{
			UnityEngine.Object pPartsAsset = Resources.Load("fx_zombie_powder_strike");

			for (int i = 0; i < m_TargetsAI.Count; i++)
			{
				BaseSoldierAI currentTargetAI = m_TargetsAI[i];

				// Squared distances avoid a square root. For example, range 5 gives 25, so a unit
				// at 2D distance 4 (16) is hit and one at 6 (36) is not.
				float radiusSqr = m_Values.range * m_Values.range;

				if (m_TargetsAI[i] != null && m_TargetsAI[i].isAlive)
				{
                    if (ToolKit.SqrDistance2D(m_position, currentTargetAI.transform.position) <= radiusSqr)
					{
						if (pPartsAsset)
						{
							GameObject fxInstance = GameObject.Instantiate(pPartsAsset, currentTargetAI.transform.position, Quaternion.identity) as GameObject;
							fxInstance.transform.parent = currentTargetAI.transform;
                            fxInstance.transform.position = Vector3.zero;

							if(fxInstance)
							{
								// The strike effect is attached to the target with a reset local
								// transform, so it follows the unit, and it is destroyed after the
								// talent's duration.
								fxInstance.transform.parent = m_TargetsAI[i].transform;
								fxInstance.transform.localPosition = Vector3.zero;
								fxInstance.transform.localScale = Vector3.one;
								fxInstance.transform.localRotation = Quaternion.identity;
								
								GameObject.Destroy(fxInstance, m_Values.duration);
							}
							else
							{
                                Debug.LogError("WTF? fx_zombie_powder_strike has been destroyed when loaded?");
							}   
						}

                        // Status values come straight from the LeaderTalentValues passed to
                        // ActualAction.
                        m_TargetsAI[i].OnApplyBuff(m_Values.baseDamage, m_Values.receivedDamage, m_Values.speedUp, m_Values.duration);
                        m_AffectedUnits.Add(m_TargetsAI[i]);
					}

				}
			}
		}

		UnityEngine.Object pCloudPrefab = Resources.Load("fx_zombie_powder_cloud");

		if (pCloudPrefab)
		{
			GameObject gCloudInstance =
				GameObject.Instantiate(pCloudPrefab, m_position, Quaternion.identity) as GameObject;

			if(gCloudInstance)
			{
				// The cloud is created at the cast point but parented to the leader, so it moves
				// with the leader for its lifetime.
				gCloudInstance.transform.parent = _leaderGametObject.transform;
			
				GameObject.Destroy(gCloudInstance, m_Values.duration);
			}
			else
			{
                Debug.LogError("WTF? Shot missing...");
			}
		}

        AudioManager.sharedInstance.PlaySound("Leader_011_zombie_powder", true);
        
		// Ends the leader's special attack after the effects have been applied.
		if(_leaderSquadMemberAI)
			_leaderSquadMemberAI.StopSpecialAttack();
	}
}
