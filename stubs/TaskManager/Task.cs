// Stand-in for the TaskManager coroutine helper's Task: a coroutine that runs on a hidden object, so
// that it does not need a MonoBehaviour of the caller, and that can be stopped from outside.
using System.Collections;
using UnityEngine;

public class Task
{
	static TaskRunner runner;

	readonly IEnumerator routine;
	bool stopped;

	/// <summary>True while the coroutine has been started and has neither finished nor been stopped.</summary>
	public bool Running { get; private set; }

	public Task(IEnumerator c, bool autoStart = true)
	{
		routine = c;
		if (autoStart)
			Start();
	}

	public void Start()
	{
		if (Running)
			return;
		Running = true;
		if (!runner)
		{
			GameObject go = new GameObject("TaskManager");
			go.hideFlags = HideFlags.HideAndDontSave;
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<TaskRunner>();
		}
		runner.StartCoroutine(Wrap());
	}

	/// <summary>Ends the coroutine before its next step.</summary>
	public void Stop()
	{
		stopped = true;
		Running = false;
	}

	IEnumerator Wrap()
	{
		while (!stopped && routine.MoveNext())
		{
			yield return routine.Current;
		}
		Running = false;
	}

	class TaskRunner : MonoBehaviour
	{
	}
}
