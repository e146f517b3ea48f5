using UnityEngine;
using System.Collections;

/// <summary>
/// Leader talent that shortens the leader's skill cooldown for each unit death. ActualAction checks
/// that the executor is the leader and has a BaseSoldierAI, subscribes to the static UnitDied
/// event, attaches a particle effect to the executor and starts a coroutine. The event handler only
/// counts deaths; the coroutine turns the count into cooldown reduction each frame while the leader
/// is alive.
/// </summary>
public class FeastOfSouls : TalentEffectBase
{
	public LeaderSkillUseButton skillButton;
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
		
		// UnitDied is static, so every unit death raised through it is counted; the handler stays
		// attached until OnDestroy.
		BaseSoldierAI.UnitDied += OnUnitDied;
		
		UnityEngine.Object soulTile = Resources.Load("_GUI/Prefabs/Talent_skills/FeastOfSouls_tile");
		if(soulTile)
		{
			soulEffect = Instantiate(soulTile, this._leaderGametObject.transform.position, Quaternion.identity) as GameObject;
			if(soulEffect)
			{
				// Parented with local position zero and unit scale so the effect follows the
				// leader.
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
		float interval = values.cooldown;
		
		while(aliveSoldier.isAlive)
		{
			if(killedSoldiers > 0)
			{
				// Each counted death is worth one full cooldown value; with cooldown 2 and three
				// deaths in a frame, the button's cooldown drops by 6.
				skillButton.ReduceCooldown( interval * killedSoldiers );
				// Reset after applying so deaths are never counted twice.
				killedSoldiers = 0;
			}
			yield return null;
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
