/*
 * Base for step-driven tutorials. Subclasses report readiness, completion and priority, and their
 * Run is called repeatedly to act on CurrentTutorialStep. The step setter keeps a displayed-step
 * counter one behind after each change. A Run pass that sees CurrentDisplayedStep below
 * CurrentTutorialStep does that step's one-time setup and then sets the two equal. The step
 * helpers also clear the manager's highlights and clicked elements, and StartTime with StartDelay
 * decides from when Run may act.
 */
using UnityEngine;

public abstract class TutorialBase
{
	/// <summary>
	/// Text keys of the tutorial speakers' lines and names, and the group and action names of the
	/// first-time-experience events; each key is the constant's own name.
	/// </summary>
	public const string CreepyName = nameof(CreepyName);
	public const string CreepyPiratesSpeak1 = nameof(CreepyPiratesSpeak1);
	public const string CreepyPiratesSpeak1_1 = nameof(CreepyPiratesSpeak1_1);
	public const string CreepyPiratesSpeak2 = nameof(CreepyPiratesSpeak2);
	public const string CreepyPiratesSpeak3 = nameof(CreepyPiratesSpeak3);
	public const string CreepyPiratesSpeak4_1 = nameof(CreepyPiratesSpeak4_1);
	public const string CreepyPiratesSpeak6 = nameof(CreepyPiratesSpeak6);
	public const string CreepyPiratesSpeak6_2 = nameof(CreepyPiratesSpeak6_2);
	public const string EvilPirateName = nameof(EvilPirateName);
	public const string EvilPirateSpeak1 = nameof(EvilPirateSpeak1);
	public const string EvilPirateSpeak3 = nameof(EvilPirateSpeak3);
	public const string EvilPirateSpeak5 = nameof(EvilPirateSpeak5);
	public const string NamePlayer = nameof(NamePlayer);
	public const string PatrickName = nameof(PatrickName);
	public const string PatrickSpeak1 = nameof(PatrickSpeak1);
	public const string PatrickSpeak2 = nameof(PatrickSpeak2);
	public const string PatrickSpeak3 = nameof(PatrickSpeak3);
	public const string PlaceTowerInitial = nameof(PlaceTowerInitial);
	public const string PlaceTowerNext = nameof(PlaceTowerNext);
	public const string PlaceTowerUpgrade = nameof(PlaceTowerUpgrade);
	public const string PlunderTutorial = nameof(PlunderTutorial);

	public abstract TutorialsManager.Tutorial GetTutorialType();
	
	public abstract bool IsReadyToStart();
	public abstract bool IsComplete();
	
	public abstract int GetPriority();
	
	public abstract void PrepareFirstRun();
	public abstract void Run();
	
	private bool _shouldAbort;
	private int _currentTutorialStep;
	private int _currentDisplayedStep;
	
	public WaitForSeconds CheckForTutorialCompletionWait;
	protected bool BacktrackedStep;
	protected float StartDelay;
	
	private float _storedStartTime;
	protected float AllowRunFromTime;
	
	protected TutorialElementDescriptor toCheckAdvancement;
	protected TutorialElementDescriptor toCheckBackTrack;
	protected TutorialElementDescriptor toHighlight;
	
	public TutorialBase()
	{
		CheckForTutorialCompletionWait = new WaitForSeconds(0.2f);
		_currentTutorialStep = 0;
		_currentDisplayedStep = 0;
		toCheckAdvancement = new TutorialElementDescriptor();
		toCheckBackTrack = new TutorialElementDescriptor();
		toHighlight = new TutorialElementDescriptor();
	}
	
	public bool ShouldAbort { get { return _shouldAbort; } set { _shouldAbort = value; } }

	public int CurrentDisplayedStep { get { return _currentDisplayedStep; } set { _currentDisplayedStep = value; } }
	public int CurrentTutorialStep
	{
		get
		{
			return _currentTutorialStep;
		}
		// Setting the current value again changes nothing. From step 3, setting 5 gives displayed
		// 4 and BacktrackedStep false. From 5, setting 2 gives displayed 1 and BacktrackedStep
		// true. Any value at or below zero resets both counters to 0.
		set
		{
			if(value <= 0)
			{
				_currentTutorialStep = 0;
				_currentDisplayedStep = 0;
				BacktrackedStep = false;
			}
			else if(value > _currentTutorialStep)
			{
				_currentTutorialStep = value;
				_currentDisplayedStep = _currentTutorialStep - 1;
				BacktrackedStep = false;
			}
			else if(value < _currentTutorialStep)
			{
				_currentTutorialStep = value;
				_currentDisplayedStep = _currentTutorialStep - 1;
				BacktrackedStep = true;
			}
		}
	}
	
	/// <summary>
	/// Besides raising the flag, all three descriptors are emptied so no old target is left to
	/// check or highlight.
	/// </summary>
	protected void Abort()
	{
		_shouldAbort = true;
		toCheckAdvancement.Clear();
		toCheckBackTrack.Clear();
		toHighlight.Clear();
	}
	
	protected void AdvanceStep()
	{
		AdvanceStep(1);
	}
	
	/// <summary>
	/// Without a TutorialsManager instance the step does not change at all.
	/// </summary>
	protected void AdvanceStep(int amount)
	{
		if(TutorialsManager.Instance != null)
		{
			CurrentTutorialStep += amount;
			TutorialsManager.Instance.ClearHighlights();
			TutorialsManager.Instance.ClearClickedElements();
		}
	}
	
	protected void JumpToStep(int toStep)
	{
		if(TutorialsManager.Instance != null)
		{
			// Goes through the step setter, so a lower target counts as a backtrack and a higher
			// one as an advance.
			CurrentTutorialStep = toStep;
			TutorialsManager.Instance.ClearHighlights();
			TutorialsManager.Instance.ClearClickedElements();
		}
	}
	
	protected void BacktrackStep()
	{
		BacktrackStep(1);
	}
	
	protected void BacktrackStep(int amount)
	{
		// A backtrack that would go below zero is ignored rather than clamped. For example, from
		// step 1, BacktrackStep(2) leaves the step at 1.
		if(TutorialsManager.Instance != null && _currentTutorialStep - amount >= 0)
		{
			CurrentTutorialStep -= amount;
			TutorialsManager.Instance.ClearHighlights();
			TutorialsManager.Instance.ClearClickedElements();
		}
	}
	
	public float StartTime
	{
		get
		{
			return _storedStartTime;
		}
		// StartDelay must be set before StartTime, because the allowed-run time is computed only
		// here. A later change to StartDelay has no effect until StartTime is set again.
		set
		{
			_storedStartTime = value;
			AllowRunFromTime = _storedStartTime + StartDelay;
		}
	}
	
	public virtual void CheckForAbort() { }
	public virtual void OnComplete() { }
}
