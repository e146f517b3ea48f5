using UnityEngine;

/// <summary>
/// Fires the attack actions (damage, projectile, effect) of the object it sits on when the
/// soldier's animation passes eventTime seconds into animationName (the soldier's attack animation
/// when empty); SoldierAnimations calls DoAction each frame. Where the soldier has no animation to
/// follow, pending damage and shots are fired at once, so hits still land.
/// </summary>
public class AnimEvent : MonoBehaviour
{
	public string animationName = string.Empty;
	public float eventTime = 0f;

	private ActionDoDamage[] m_DamageActions = new ActionDoDamage[0];
	private ActionFireProjectile[] m_ProjectileActions = new ActionFireProjectile[0];
	private ActionSpawnParticle[] m_ParticleActions = new ActionSpawnParticle[0];

	private SoldierAnimations m_Animations;
	private float m_LastTime = -1f;

	/// <summary>
	/// Looks again for the actions on this object.
	/// </summary>
	public void RecheckActions()
	{
		m_DamageActions = GetComponents<ActionDoDamage>();
		m_ProjectileActions = GetComponents<ActionFireProjectile>();
		m_ParticleActions = GetComponents<ActionSpawnParticle>();
		m_Animations = GetComponentInParent<SoldierAnimations>();
		m_LastTime = -1f;
	}

	public void DoAction(float elapsedTime)
	{
		Animation anim = m_Animations != null ? m_Animations.anim : null;
		string clip = !string.IsNullOrEmpty(animationName) ? animationName : (m_Animations != null ? m_Animations.attack : null);

		if (anim == null || string.IsNullOrEmpty(clip) || anim.GetClip(clip) == null)
		{
			FirePending();
			return;
		}

		if (!anim.IsPlaying(clip))
		{
			m_LastTime = -1f;
			return;
		}

		AnimationState state = anim[clip];
		float length = state.length;
		float time = length > 0f ? state.time % length : 0f;
		if (time < 0f)
		{
			time += length;
		}

		bool passed;
		if (m_LastTime < 0f)
		{
			// The clip just started: the event fires if its time was reached this frame.
			passed = eventTime <= time;
		}
		else if (time >= m_LastTime)
		{
			passed = m_LastTime < eventTime && eventTime <= time;
		}
		else
		{
			// The looping clip wrapped around since the last frame.
			passed = eventTime > m_LastTime || eventTime <= time;
		}
		m_LastTime = time;

		if (passed)
		{
			FireAll();
		}
	}

	private void FireAll()
	{
		for (int i = 0; i < m_ParticleActions.Length; i++)
		{
			if (m_ParticleActions[i])
			{
				m_ParticleActions[i].Spawn();
			}
		}
		FirePending();
	}

	private void FirePending()
	{
		for (int i = 0; i < m_DamageActions.Length; i++)
		{
			if (m_DamageActions[i] && m_DamageActions[i].HasPendingDamage)
			{
				m_DamageActions[i].DoDamage();
			}
		}
		for (int i = 0; i < m_ProjectileActions.Length; i++)
		{
			if (m_ProjectileActions[i] && m_ProjectileActions[i].HasPendingShot)
			{
				m_ProjectileActions[i].Fire();
			}
		}
	}
}
