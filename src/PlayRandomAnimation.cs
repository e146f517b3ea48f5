using UnityEngine;

/// <summary>
/// Keeps playing animations picked at random from a list on the object's Animation (its own or a
/// child's), cross-fading over CrossFade seconds; OverrideOneTime plays one given animation once
/// before the random ones go on.
/// </summary>
public class PlayRandomAnimation : MonoBehaviour
{
	public float CrossFade = 0.3f;

	private string[] m_Animations = new string[0];
	private string m_Override;
	private string m_Current;
	private Animation m_Animation;

	public void Initialize(string[] animations)
	{
		m_Animations = animations != null ? animations : new string[0];
		m_Animation = GetComponent<Animation>();
		if (m_Animation == null)
		{
			m_Animation = GetComponentInChildren<Animation>();
		}
		PlayNext();
	}

	/// <summary>
	/// Plays this animation once at once; the random ones follow when it is over.
	/// </summary>
	public void OverrideOneTime(string animation)
	{
		if (string.IsNullOrEmpty(animation))
		{
			return;
		}
		m_Override = animation;
		PlayNext();
	}

	void Update()
	{
		if (m_Animation == null || string.IsNullOrEmpty(m_Current))
		{
			return;
		}
		AnimationState state = m_Animation[m_Current];
		// The next one starts when the current one is about to end, so the fade overlaps it.
		if (state == null || !m_Animation.IsPlaying(m_Current) || state.time >= state.length - CrossFade)
		{
			PlayNext();
		}
	}

	private void PlayNext()
	{
		string next = null;
		if (!string.IsNullOrEmpty(m_Override))
		{
			next = m_Override;
			m_Override = null;
		}
		else if (m_Animations.Length > 0)
		{
			next = m_Animations[Random.Range(0, m_Animations.Length)];
		}

		m_Current = next;
		if (m_Animation == null || string.IsNullOrEmpty(next) || m_Animation.GetClip(next) == null)
		{
			return;
		}
		AnimationState state = m_Animation[next];
		state.wrapMode = WrapMode.Once;
		state.time = 0f;
		if (CrossFade > 0f)
		{
			m_Animation.CrossFade(next, CrossFade, PlayMode.StopAll);
		}
		else
		{
			m_Animation.Play(next, PlayMode.StopAll);
		}
	}
}
