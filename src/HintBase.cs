/// <summary>
/// A hint the TutorialsManager runs once its IsReadyToStart holds: Start highlights the hint's
/// element, Run is called while it runs, and a click on the element completes it (the manager
/// then stores it as done). Subclasses are named "HintManager" followed by the hint's name.
/// </summary>
public abstract class HintBase
{
	private bool _running;
	private bool _complete;

	public bool IsRunning
	{
		get { return _running; }
	}

	public bool IsComplete
	{
		get { return _complete; }
	}

	public abstract TutorialsManager.Hint GetHintType();

	public abstract bool IsReadyToStart();

	public virtual void Start()
	{
		_running = true;
		if (TutorialsManager.Instance != null)
		{
			TutorialsManager.Instance.HighlightHint(GetHintType());
		}
	}

	public virtual void Run()
	{
	}

	public virtual void OnHintClicked(TutorialsManager.Hint hint)
	{
		if (_running && hint == GetHintType())
		{
			Complete();
		}
	}

	/// <summary>
	/// Whether an element of this hint is shown (a HintElement of the hint, active in the scene).
	/// </summary>
	protected bool ElementShown()
	{
		foreach (HintElement element in UnityEngine.Object.FindObjectsOfType<HintElement>())
		{
			if (element.AssosiatedHint == GetHintType() && element.gameObject.activeInHierarchy)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Ends the hint and takes its highlight away.
	/// </summary>
	protected void Complete()
	{
		_complete = true;
		if (TutorialsManager.Instance != null)
		{
			TutorialsManager.Instance.RemoveHintHighlight(GetHintType());
		}
	}
}
