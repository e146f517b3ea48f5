// Stands in for UnityEngine.Animation: the legacy animation player; it keeps one state per clip and advances the playing ones each frame (nothing moves on screen).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> m_States = new List<AnimationState>();
		private List<string> m_Queue = new List<string>();
		// The instance whose states these are; a copy made by Instantiate takes its own on first use.
		private int m_Owner;
		private WrapMode m_WrapMode = WrapMode.Default;

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}

		private void Own()
		{
			if (m_Owner == GetInstanceID())
			{
				return;
			}
			m_Owner = GetInstanceID();
			List<AnimationState> states = new List<AnimationState>(m_States.Count);
			foreach (AnimationState state in m_States)
			{
				states.Add(state.Copy());
			}
			m_States = states;
			m_Queue = new List<string>(m_Queue);
		}

		public AnimationState this[string name]
		{
			get { return FindState(name); }
		}

		/// <summary>Adds a clip under a name (a new state), replacing a state of that name.</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			Own();
			AnimationState old = FindState(newName);
			if (old != null)
			{
				m_States.Remove(old);
			}
			m_States.Add(new AnimationState(newName, clip));
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = FindState(name);
			return state != null ? state.clip : null;
		}

		public int GetClipCount()
		{
			Own();
			return m_States.Count;
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = FindState(name);
			return state != null && state.enabled;
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		/// <summary>Starts the state from its beginning, stopping the others of its layer (or all); false when there is no such state.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = FindState(animation);
			if (state == null)
			{
				return false;
			}
			foreach (AnimationState other in m_States)
			{
				if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer))
				{
					other.enabled = false;
				}
			}
			state.time = 0f;
			state.enabled = true;
			return true;
		}

		/// <summary>Without pose blending, a cross-fade is a Play.</summary>
		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation, mode);
		}

		/// <summary>Plays the state now, or once the playing states have ended (CompleteOthers).</summary>
		public void CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers)
		{
			if (FindState(animation) == null)
			{
				return;
			}
			if (queue == QueueMode.PlayNow || !AnyPlaying())
			{
				Play(animation, PlayMode.StopSameLayer);
			}
			else
			{
				Own();
				m_Queue.Add(animation);
			}
		}

		/// <summary>Stops every state and rewinds it; queued ones are dropped.</summary>
		public void Stop()
		{
			Own();
			foreach (AnimationState state in m_States)
			{
				state.enabled = false;
				state.time = 0f;
			}
			m_Queue.Clear();
		}

		public void Stop(string name)
		{
			AnimationState state = FindState(name);
			if (state != null)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public IEnumerator GetEnumerator()
		{
			Own();
			return new List<AnimationState>(m_States).GetEnumerator();
		}

		/// <summary>Advances the playing states by the frame's time times their speed; a state that does not loop stops at its end, then a queued one starts.</summary>
		private void Update()
		{
			Own();
			float dt = Time.deltaTime;
			foreach (AnimationState state in m_States)
			{
				if (!state.enabled)
				{
					continue;
				}
				state.time += dt * state.speed;
				WrapMode mode = state.wrapMode != WrapMode.Default ? state.wrapMode : m_WrapMode;
				if (mode == WrapMode.Loop)
				{
					if (state.length > 0f && state.time >= state.length)
					{
						state.time %= state.length;
					}
				}
				else if (state.time >= state.length)
				{
					state.enabled = false;
					state.time = 0f;
				}
			}
			if (m_Queue.Count > 0 && !AnyPlaying())
			{
				string next = m_Queue[0];
				m_Queue.RemoveAt(0);
				Play(next, PlayMode.StopSameLayer);
			}
		}

		private bool AnyPlaying()
		{
			Own();
			foreach (AnimationState state in m_States)
			{
				if (state.enabled)
				{
					return true;
				}
			}
			return false;
		}

		private AnimationState FindState(string name)
		{
			Own();
			foreach (AnimationState state in m_States)
			{
				if (state.name == name)
				{
					return state;
				}
			}
			return null;
		}
	}
}
