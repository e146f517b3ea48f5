using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Leader talent: the leader's own units within range (not the leader) take only receivedDamage
/// of the damage dealt to them for the talent's duration; then their damage is back to full.
/// </summary>
public class ShieldOthers : TalentEffectBase
{
	private LeaderTalentValues m_Values = new LeaderTalentValues();
	private List<BaseSoldierAI> m_Shielded = new List<BaseSoldierAI>();

	public override void ActualAction(GameObject CasterGameObject, Vector3 source, LeaderTalentValues TalentValues)
	{
		// A new cast replaces a shield still up.
		StopAllCoroutines();
		RemoveShield();

		_leaderGametObject = CasterGameObject;
		m_Values = TalentValues;

		if (!m_SetMemberAndCheckIfLeader())
		{
			if (_leaderSquadMemberAI != null)
			{
				_leaderSquadMemberAI.StopSpecialAttack();
			}
			Destroy(gameObject);
			return;
		}

		StartCoroutine(Shield());
	}

	private IEnumerator Shield()
	{
		BaseSoldierAI leader = _leaderSquadMemberAI;
		List<BaseSoldierAI> units = leader.IsEnemy() ? BaseSoldierAI.EnemyInstances : BaseSoldierAI.PlayerInstances;
		float rangeSqr = m_Values.range * m_Values.range;
		Vector3 center = leader.cachedTransform.position;

		for (int i = 0; i < units.Count; i++)
		{
			BaseSoldierAI unit = units[i];
			if (unit == null || unit == leader || !unit.isAlive)
			{
				continue;
			}
			Vector3 d = unit.cachedTransform.position - center;
			if (d.x * d.x + d.z * d.z <= rangeSqr)
			{
				unit.SetMitigate(m_Values.receivedDamage, true);
				m_Shielded.Add(unit);
			}
		}

		// The cast itself is instant.
		_leaderSquadMemberAI.StopSpecialAttack();

		yield return new WaitForSeconds(m_Values.duration);

		RemoveShield();
		Destroy(gameObject);
	}

	private void RemoveShield()
	{
		for (int i = 0; i < m_Shielded.Count; i++)
		{
			if (m_Shielded[i] != null)
			{
				m_Shielded[i].SetMitigate(1f, false);
			}
		}
		m_Shielded.Clear();
	}

	void OnDestroy()
	{
		RemoveShield();
	}
}
