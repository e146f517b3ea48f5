// Stand-in for UnityEngine's coroutine types: Coroutine, YieldInstruction and the waits the scripts
// yield (WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, AsyncOperation).
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	/// <summary>A running routine: the frame loop resumes it when what it yielded is over.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal string methodName;
		internal bool done;
		object waitingOn;
		float resumeAt;
		int yieldFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		/// <summary>Runs the routine to its next yield and records what it waits for.</summary>
		internal void Advance()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || done) { Stop(); return; }
			object y = routine.Current;
			yieldFrame = Time.frameCount;
			if (y is IEnumerator nested && !(y is CustomYieldInstruction))
				y = owner.StartCoroutine(nested) ?? (object)null;
			if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
			waitingOn = y;
		}

		internal bool WaitsForEndOfFrame { get { return waitingOn is WaitForEndOfFrame; } }

		/// <summary>True when the thing yielded is over, in the part of the frame given.</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			switch (waitingOn)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time >= resumeAt;
				case Coroutine c: return !endOfFrame && c.done;
				case CustomYieldInstruction cy: return !endOfFrame && !cy.keepWaiting;
				case AsyncOperation op: return !endOfFrame && op.isDone;
				default: return !endOfFrame && Time.frameCount > yieldFrame;
			}
		}
	}
}
