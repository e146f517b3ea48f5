using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picks and plays a soldier's animation clips by name and drives the AnimEvent children each
/// frame.
/// </summary>
public class SoldierAnimations : MonoBehaviour {
	
	public float AttackSpeed = 1.0f;	// For adjusting attack animation speed
	
	// Imported name of the animation file
	public string walk;
	public string idle;
	public string attack;
	public string special_attack;
	public string cheer;
	
	public List <AnimEvent> AnimationStructList = new List<AnimEvent>();
	
	public SquadMemberAI squadMemberAI;
	
	public bool bAutoFill;
	
	public Animation anim;
	
	// Use this for initialization
	void Start () {
		// Start needs SquadMemberAI on this object, because IsLeader is called on it without a
		// null check.
		squadMemberAI = GetComponent<SquadMemberAI>();
		
		if(walk == string.Empty)
			walk = "Walk";
		
		if(idle == string.Empty)
			idle = "Idle03";
		
		if(attack == string.Empty)
			attack = "AttackPose";
		
		// Special attacks depending on leader active talent
		if(squadMemberAI.IsLeader())
			special_attack = GetSpecialAttack();
		else
			special_attack = "AttackPose";
		
		if(cheer == string.Empty)
			cheer = "Cheer";
		
		// The Animation is looked up on this object, then its parent, then its children; when none
		// is found every play and query method does nothing or returns false.
		anim = GetComponent<Animation>();
		
		if(anim == null && transform.parent != null)
			anim = transform.parent.GetComponent<Animation>();
		
		if(anim == null)
			anim = GetComponentInChildren<Animation>();
		
		if(anim != null)
		{
			anim.wrapMode = WrapMode.Loop;
			anim.Play(idle);
		}
		
		// Populate AnimationStructList with all child objects
		// that have AnimEvent component
		foreach(Transform t in transform)
		{
			AnimEvent animEvent = t.GetComponent(typeof(AnimEvent)) as AnimEvent;
			
			if(animEvent != null)
			{
				AnimationStructList.Add(animEvent);
				animEvent.RecheckActions();
			}
		}
	}
	
	void Update () 
	{
		float elapsedTime = Time.deltaTime;
		
		// Trigger actions on animation events
		for(int i = 0, iend = AnimationStructList.Count; i < iend; ++i)
		{
			AnimEvent animStruct = AnimationStructList[i];
			
			if(animStruct)
			{
				animStruct.DoAction(elapsedTime);
			}
		}
	}
	
	public void PlayIdle()
	{
		PlayAnimation(idle, WrapMode.Loop, 0.3f, true);
	}
	
	public void PlayWalk()
	{
		PlayAnimation(walk, WrapMode.Loop, 0.3f, true);
	}
	
	public void PlayAttack()
	{
		if(anim == null)
			return;
		
		if(anim.GetClip(attack))
			anim[attack].speed = AttackSpeed;
		
		PlayAnimation(attack, WrapMode.Loop, 0.3f, false);
	}
	
	public void PlaySpecialAttack()
	{
		PlayAnimation(special_attack, WrapMode.Once, 0.3f, false);
	}
	
	public void PlayCheer()
	{
		bool animPlayed = false;
		
		if(!string.IsNullOrEmpty(cheer))
		{
			animPlayed = PlayAnimation(cheer, WrapMode.Loop, 0.3f, true);
		}
		
		// If there is no cheer animation, play idle
		if(!animPlayed)
		{
			PlayIdle();
		}
	}
	
	private bool PlayAnimation(string animName, WrapMode wrapMode, float transition, bool isRandomized)
	{
		if(string.IsNullOrEmpty(animName))
			return false;
		
		if(anim == null)
			return false;
		
		if(anim.GetClip(animName) == null)
		{
			Debug.LogWarning("Animation Name: "
				+ animName + " not found!", this);
			return false;
		}
		
		// Terminate attack anim if player wants to change to other stance
		if(animName != attack && anim.IsPlaying(attack))
		{
			transition = 0;
			anim.Stop(attack);
		}
		
		anim.wrapMode = wrapMode;
		
		AnimationState state = anim[animName];
		
		// Randomize time (used for idle anim)
		// so that soldiers don't move simultaneously
		if(isRandomized)
		{
			// Starting at a random point, for example 0.7s into a 2s clip, keeps soldiers from
			// moving in step.
			state.time = Random.Range(0.0f, state.length);
		}
		
		// If transition is greater than half of anim clip length,
		// set transition to half of anim clip length to allow
		// good state transition and remain flexible to whatever
		// we want/need it to be.
		if(transition >= state.length * 0.5f)
			transition = state.length * 0.5f;
		
		// Cross-fade anim for large anim transitions
		if(transition > 0.05f)
		{
			anim.CrossFade(animName, transition, PlayMode.StopAll);
		}
		else // Otherwise, play it immediately
		{
			anim.Play(animName, PlayMode.StopAll);
		}
		
		return true;
	}
	
	//==============================================================================================//
	
	public bool IsIdle()
	{
		return anim != null ? anim.IsPlaying(idle) : false;
	}
	
	public bool IsWalk()
	{
		return anim != null ? anim.IsPlaying(walk) : false;
	}
	
	public bool IsAttack()
	{
		return anim != null ? anim.IsPlaying(attack) : false;
	}
	
	public bool IsSpecialAttack()
	{
		return anim != null ? anim.IsPlaying(special_attack) : false;
	}
	
	public bool IsCheering()
	{
		return anim != null ? anim.IsPlaying(cheer) : false;
	}
	
	// Leader skills
	private string GetSpecialAttack()
	{
		if(squadMemberAI != null)
		{
			if(LeaderManager.LeaderTypeToIndex(squadMemberAI.unitType) >= 0)
			{
				switch(LeaderManager.Instance.Active_Talent)
				{
				// These strings must match clip names on the leader's Animation; a missing one
				// only logs a warning and nothing plays.
				case TalentTypes.BUCKSHOT:
					return "Shoot Up";
					
				case TalentTypes.TRUE_SHOT:
					return "Epic Shoot";
					
				case TalentTypes.SMASH:
					return "Hammer Smash";
					
				case TalentTypes.STUN:
					return "Aim Shoot";
					
				case TalentTypes.GROGSHOT:
					return "Drink Shoot";
					
				case TalentTypes.SHIELD_OTHERS:
					return "Carrots Shoot";
					
				case TalentTypes.CURSED_SOIL:
					return "Hat Gun";
					
				case TalentTypes.ZOMBIE_POWDER:
					return "Flask Throw";
					
				case TalentTypes.FRUIT_BASKET:
					return "Jolly Shoot";
				} // end switch(LeaderManager.Instance.Active_Talent)
			}
		}
		
		// Non-leaders, and leaders whose talent has no case above, fall back to the basic attack
		// pose.
		return "AttackPose";
	}
}
