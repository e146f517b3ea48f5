using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns registered building animations off while their object is off screen and back on when it
/// comes into view. Checked a few times a second, not every frame.
/// </summary>
public class AnimationCulling : MonoBehaviour
{
	private static AnimationCulling _sharedInstance;
	private static bool _applicationIsQuitting;

	/// <summary>
	/// Share of the screen size added on each side before an object counts as off screen.
	/// </summary>
	public float screenMargin = 0.1f;
	public float checkInterval = 0.25f;

	private readonly List<Animation> _animations = new List<Animation>();
	private float _nextCheck;

	public static AnimationCulling sharedInstance
	{
		get
		{
			if (_sharedInstance == null && !_applicationIsQuitting)
			{
				_sharedInstance = new GameObject("AnimationCulling").AddComponent<AnimationCulling>();
			}
			return _sharedInstance;
		}
	}

	private void Awake()
	{
		if (_sharedInstance != null && _sharedInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		_sharedInstance = this;
	}

	private void OnApplicationQuit()
	{
		_applicationIsQuitting = true;
	}

	public void Add(Animation anim)
	{
		if (anim != null && !_animations.Contains(anim))
		{
			_animations.Add(anim);
		}
	}

	/// <summary>
	/// Stops culling the animation and leaves it enabled.
	/// </summary>
	public void Remove(Animation anim)
	{
		if (_animations.Remove(anim) && anim != null)
		{
			anim.enabled = true;
		}
	}

	private void Update()
	{
		if (Time.time < _nextCheck)
		{
			return;
		}
		_nextCheck = Time.time + checkInterval;
		Camera camera = Camera.main;
		for (int i = _animations.Count - 1; i >= 0; i--)
		{
			Animation anim = _animations[i];
			// Destroyed animations are dropped.
			if (anim == null)
			{
				_animations.RemoveAt(i);
				continue;
			}
			anim.enabled = camera == null || IsOnScreen(camera, anim.transform.position);
		}
	}

	private bool IsOnScreen(Camera camera, Vector3 position)
	{
		Vector3 screen = camera.WorldToScreenPoint(position);
		if (screen.z < 0f)
		{
			return false;
		}
		float marginX = Screen.width * screenMargin;
		float marginY = Screen.height * screenMargin;
		return screen.x >= -marginX && screen.x <= Screen.width + marginX && screen.y >= -marginY && screen.y <= Screen.height + marginY;
	}
}
