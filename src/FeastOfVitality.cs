using UnityEngine;
using System.Collections;

/// <summary>
/// Leader talent that heals the leader for each unit death. Setup matches FeastOfSouls: leader and
/// BaseSoldierAI checks, a subscription to the static UnitDied event, the same particle effect and
/// a coroutine. The handler counts deaths, and once a second the coroutine converts the count into
/// hitpoints while the leader is alive.
/// </summary>
public class FeastOfVitality : TalentEffectBase
{
	private BaseSoldierAI aliveSoldier;
	
	private int killedSoldiers;
	private GameObject soulEffect;
	private LeaderTalentValues values = new LeaderTalentValues();
	
	private Vector3 expectedPosition = Vector3.zero;
	
	public override void ActualAction(GameObject executor, Vector3 maestroPosition, LeaderTalentValues values)
	{
		this._leaderGametObject = executor;
		this.values = values;
		
		if(m_SetMemberAndCheckIfLeader()==false)
		{
		    return;
		}
		
		aliveSoldier = executor.GetComponent<BaseSoldierAI>();
		
		if(aliveSoldier == null)
		{
		   return;
		}
		
		BaseSoldierAI.UnitDied += OnUnitDied;
		
		UnityEngine.Object soulTile = Resources.Load("_GUI/Prefabs/Talent_skills/FeastOfSouls_tile");
		if(soulTile)
		{
			soulEffect = Instantiate(soulTile, this._leaderGametObject.transform.position, Quaternion.identity) as GameObject;
			if(soulEffect)
			{
				soulEffect.transform.parent = executor.transform;
				soulEffect.transform.localPosition = Vector3.zero;
				soulEffect.transform.localScale = Vector3.one;
				soulEffect.transform.localRotation = Quaternion.identity;
				
			}
			else
			{
				Debug.LogError("[SKILL ERROR] - unable to instanciate Soul Particle for \"FeastOfSouls\"");
			}
		}

		StartCoroutine( checkForAliveUnit() );
	}
	
	private IEnumerator checkForAliveUnit()
	{
		// Computed once at coroutine start from the heal fraction; with heal 0.05 and 400 max
		// hitpoints each death is worth 20.
		float regenValue = values.heal * aliveSoldier.maxHitpoints;
		
		while(aliveSoldier.isAlive)
		{
			if(killedSoldiers > 0)
			{
				// The cast truncates: heal 0.03 on 150 max hitpoints gives 4.5, so one death adds
				// 4 hitpoints.
				aliveSoldier.AddHitpoints( (int)(regenValue * killedSoldiers), false );
				killedSoldiers = 0;
			}
			// Deaths collected during the one-second wait are applied together on the next pass.
			yield return new WaitForSeconds(1f);
		}
	}

	private void OnDestroy()
	{
		BaseSoldierAI.UnitDied -= OnUnitDied;
	}
	
	private void OnUnitDied( BaseSoldierAI soldier )
	{
		killedSoldiers++;
	}

}
