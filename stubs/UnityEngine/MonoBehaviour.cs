// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts, with coroutines and
// Invoke/InvokeRepeating run by the engine stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal List<InvokeEntry> invokes = new List<InvokeEntry>();

		internal class InvokeEntry
		{
			public string method;
			public float due, repeat;
		}

		/// <summary>
		/// False until set here; in Unity it starts as true.
		/// </summary>
		public bool useGUILayout { get; set; }

		internal void ResetScheduling()
		{
			coroutines = new List<Coroutine>();
			invokes = new List<InvokeEntry>();
		}

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new ArgumentNullException(nameof(routine));
			if (owner == null || !owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + (owner != null ? owner.name : "") + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine, null);
			coroutines.Add(co);
			co.Advance();
			return co;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = EngineLoop.Invoke(this, methodName, value, true);
			if (!(result is IEnumerator routine)) return null;
			var co = StartCoroutine(routine);
			if (co != null) co.methodName = methodName;
			return co;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var co in coroutines.ToArray()) if (co.routine == routine) co.Stop();
		}

		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }

		public void StopCoroutine(string methodName)
		{
			foreach (var co in coroutines.ToArray()) if (co.methodName == methodName) co.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (var co in coroutines.ToArray()) co.Stop();
		}

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new InvokeEntry { method = methodName, due = Time.time + Math.Max(0f, time), repeat = -1f });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			// A rate of 0 or below is kept as 0, which RunInvokes repeats every frame; Unity calls
			// the method once for a rate of 0, like Invoke, and throws for a negative rate.
			invokes.Add(new InvokeEntry { method = methodName, due = Time.time + Math.Max(0f, time), repeat = Math.Max(0f, repeatRate) });
		}

		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
		public bool IsInvoking() { return invokes.Count > 0; }
		public bool IsInvoking(string methodName) { return invokes.Exists(i => i.method == methodName); }

		/// <summary>Calls the invokes that are due this frame.</summary>
		internal void RunInvokes()
		{
			foreach (var entry in invokes.ToArray())
			{
				if (destroyed) return;
				if (entry.due > Time.time || !invokes.Contains(entry)) continue;
				if (entry.repeat > 0f) entry.due += entry.repeat;
				else if (entry.repeat == 0f) entry.due = Time.time + Time.deltaTime;
				else invokes.Remove(entry);
				EngineLoop.Invoke(this, entry.method, null, false);
			}
		}
	}
}
