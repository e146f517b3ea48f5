/*
 * Holds a min–max range and can return a random value in it, interpolate across it by a fraction,
 * or step an internal timer toward a duration and map that timer onto the range.
 */
using System;
using UnityEngine;

[Serializable]
public class Interval
{
	public Single max;
	public Single min;
	private Single timer;
	public Single random
	{
		get
		{
			return UnityEngine.Random.Range(this.min, this.max);
		}
	}
	public Interval(Single a, Single b)
	{
		this.min = a;
		this.max = b;
	}
	public Interval() : this(0f, 0f)
	{
	}
	public Single Lerp(Single a)
	{
		return Mathf.Lerp(this.min, this.max, a);
	}
	/// <summary>
	/// The timer moves up by a when f &gt; 0 and down otherwise, clamped to [0, b]; for example,
	/// min 0, max 10, b 2 and a timer of 1 give 5.
	/// </summary>
	public Single Lerp(Single a, Single b, Int32 f)
	{
		this.timer += (f <= 0) ? -a : a;
		if (this.timer >= b)
		{
			this.timer = b;
			return this.max;
		}
		if (this.timer <= 0f)
		{
			this.timer = 0f;
			return this.min;
		}
		return Mathf.Lerp(this.min, this.max, this.timer / b);
	}
}
