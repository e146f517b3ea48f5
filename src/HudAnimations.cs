using UnityEngine;

/// <summary>
/// Plays named animations on a HUD layer and goes back to the idle one once an animation ends.
/// </summary>
public class HudAnimations : MonoBehaviour
{
	private string _idleAnim = string.Empty;
	private string _current = string.Empty;
	private Animation _animation;

	/// <summary>
	/// The animation played whenever no other one runs.
	/// </summary>
	public string IdleAnim
	{
		get { return _idleAnim; }
		set { _idleAnim = value ?? string.Empty; }
	}

	private Animation Anim
	{
		get
		{
			if (_animation == null)
			{
				_animation = GetComponentInChildren<Animation>();
			}
			return _animation;
		}
	}

	public void PlayAnimation(string animName)
	{
		Animation anim = Anim;
		if (anim == null || string.IsNullOrEmpty(animName) || anim.GetClip(animName) == null)
		{
			return;
		}
		_current = animName;
		anim.Play(animName);
	}

	private void Update()
	{
		Animation anim = Anim;
		if (anim == null || string.IsNullOrEmpty(_idleAnim) || _current == _idleAnim)
		{
			return;
		}
		if (!string.IsNullOrEmpty(_current) && !anim.IsPlaying(_current))
		{
			PlayAnimation(_idleAnim);
		}
	}
}
