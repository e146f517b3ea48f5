// Stands in for the UI widget plug-in's UITweener: the base of the tweens, which move a value from 'from' to 'to' over 'duration' seconds in the frame loop and then run onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		/// <summary>Play once, then stop and run onFinished.</summary>
		Once,
		/// <summary>Start over from the beginning each time the end is reached.</summary>
		Loop,
		/// <summary>Play forward, then back, and so on.</summary>
		PingPong,
	}

	/// <summary>The tween whose onFinished list is running.</summary>
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;

	/// <summary>Shapes the eased factor (0..1 in, value out); straight by default.</summary>
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

	/// <summary>Seconds to wait before the tween starts moving.</summary>
	public float delay = 0f;

	/// <summary>Seconds from 'from' to 'to'.</summary>
	public float duration = 1f;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor = 0f;
	int mDirection = 1;
	bool mStarted = false;
	float mDelayLeft = 0f;

	/// <summary>One frame: waits out the delay, then moves by Time.deltaTime / duration.</summary>
	protected void Update()
	{
		float dt = Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f) return;
			dt = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor += (duration > 0f ? dt / duration : 1f) * mDirection;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = Mathf.Max(0f, 2f - mFactor);
				mDirection = -1;
			}
			else if (mFactor < 0f)
			{
				mFactor = Mathf.Min(1f, -mFactor);
				mDirection = 1;
			}
		}

		if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onFinished);
			}
			finally
			{
				current = previous;
			}
			return;
		}

		Sample(mFactor, false);
	}

	/// <summary>Applies the value at 'factor' after easing and the curve.</summary>
	void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - Mathf.Cos(val * Mathf.PI * 0.5f);
				break;
			case Method.EaseOut:
				val = Mathf.Sin(val * Mathf.PI * 0.5f);
				break;
			case Method.EaseInOut:
				val = val - Mathf.Sin(val * Mathf.PI * 2f) / (Mathf.PI * 2f);
				break;
			case Method.BounceIn:
				val = 1f - Bounce(1f - val);
				break;
			case Method.BounceOut:
				val = Bounce(val);
				break;
		}
		if (animationCurve != null) val = animationCurve.Evaluate(val);
		OnUpdate(val, isFinished);
	}

	/// <summary>A ball dropped on the end value: reaches 1 early, then bounces lower and lower.</summary>
	static float Bounce(float t)
	{
		const float n = 7.5625f;
		const float d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d)
		{
			t -= 1.5f / d;
			return n * t * t + 0.75f;
		}
		if (t < 2.5f / d)
		{
			t -= 2.25f / d;
			return n * t * t + 0.9375f;
		}
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}

	/// <summary>Plays towards 'to' from where the tween is now.</summary>
	public void PlayForward()
	{
		Play(true);
	}

	/// <summary>Plays back towards 'from' from where the tween is now.</summary>
	public void PlayReverse()
	{
		Play(false);
	}

	void Play(bool forward)
	{
		mDirection = forward ? 1 : -1;
		enabled = true;
	}

	/// <summary>Goes back to the start of the current direction (and waits out the delay again).</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0 ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>Applies the eased value 'factor' (0 = from, 1 = to; may overshoot).</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>
	/// The tween T on the object (added if missing), set to play once from its start over
	/// 'duration' seconds with no delay.
	/// </summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1;
		comp.duration = duration;
		comp.delay = 0f;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	/// <summary>Ends a tween begun with no duration: it jumps to its end at once.</summary>
	protected void FinishAtOnce()
	{
		mFactor = 1f;
		Sample(1f, true);
		enabled = false;
	}
}
