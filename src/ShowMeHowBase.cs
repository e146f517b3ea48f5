/*
 * Keeps the shared step counter, start-delay gate and abort flag for walkthroughs. PrepareRun must
 * be called before Run: it zeroes the step and sets the earliest run time to 0.6 seconds from now.
 */
using UnityEngine;

public abstract class ShowMeHowBase
{
	protected float _allowRunFromTime;
	// How long to wait before showing this.
	protected float _startDelay;
	protected int _step;
	//What to highlight.
	protected TutorialElementDescriptor _toHighlight;
	public bool _shouldAbort;
	
	public ShowMeHowBase()
	{
		_step = 0;
		_toHighlight = new TutorialElementDescriptor();
	}

	/// <summary>
	/// Adds _startDelay to the given time, so _startDelay must be set first, as PrepareRun does.
	/// </summary>
	protected float StartTime{
		set{_allowRunFromTime = value + _startDelay;}
	}
	
	protected void ClearHighlights()
	{
		_toHighlight.Clear();
		if(TutorialsManager.Instance)
		{
			TutorialsManager.Instance.ClearHighlights();
		}
	}

	protected void AdvanceStep()
	{
		AdvanceStep(1);
	}

	protected void AdvanceStep(int count)
	{
		_step+=count;
	}
	
	protected void BacktrackStep()
	{
		BacktrackStep(1);
	}

	protected void BacktrackStep(int count)
	{
		_step-=count;
		// Clamped at zero, so backtracking 3 from step 1 gives step 0.
		if(_step < 0)
		{
			_step = 0;
		}
	}
	
	protected virtual void Abort()
	{
		ClearHighlights();
		_shouldAbort = true;
	}
	
	public abstract ShowMeHowManager.ShowMeHow GetShowMeHowType();
	public abstract bool ShouldAbort();
	public abstract void Run();

	public void PrepareRun()
	{
		_startDelay = 0.6f;
		StartTime = Time.time;
		_shouldAbort = false;
		_step = 0;
	}

	public T AbortIfNull<T>(T target) where T:Object
	{
		// Unity's equality also treats destroyed objects as null. The target is still returned
		// after aborting, so callers must check it or _shouldAbort.
		if(target == null)
		{
			Abort();
		}
		return target;
	}
}
