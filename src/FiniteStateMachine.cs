using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State machine of an owner (a squad soldier): holds the registered states by their StateID, the
/// current and the previous state. ChangeState called from outside switches at once (Exit of the
/// old state, then Enter of the new one). A ChangeState called while a state's Enter, Execute or
/// Exit is running is kept and done as soon as that call returns, so the state finishes what it
/// was doing first; when several are asked for in one call, the last one is done. Asking for the
/// state that is already current changes nothing.
/// </summary>
public class FiniteStateMachine<TOwner, TState> where TOwner : class where TState : struct
{
	// Transitions done in one go before the machine stops following states that bounce at once.
	private const int MaxChainedTransitions = 16;

	private TOwner m_Owner;
	private Dictionary<TState, FSMState<TOwner, TState>> m_States = new Dictionary<TState, FSMState<TOwner, TState>>();
	private FSMState<TOwner, TState> m_CurrentState;
	private FSMState<TOwner, TState> m_PreviousState;

	private bool m_InStateCall;
	private bool m_HasPendingState;
	private TState m_PendingState;

	public FiniteStateMachine(TOwner owner)
	{
		m_Owner = owner;
	}

	public TOwner Owner
	{
		get { return m_Owner; }
	}

	/// <summary>
	/// Adds a state under its StateID and gives it the owner; a second state with the same id
	/// replaces the first.
	/// </summary>
	public void RegisterState(FSMState<TOwner, TState> state)
	{
		if (state == null)
		{
			return;
		}
		state.det = m_Owner;
		m_States[state.StateID] = state;
	}

	/// <summary>
	/// The current state's id; the default id (the first enum value) before any state was entered.
	/// </summary>
	public TState GetCurrentState()
	{
		if (m_CurrentState == null)
		{
			return default(TState);
		}
		return m_CurrentState.StateID;
	}

	/// <summary>
	/// The id of the state that was current before the current one; the default id when there was
	/// none.
	/// </summary>
	public TState GetPreviousState()
	{
		if (m_PreviousState == null)
		{
			return default(TState);
		}
		return m_PreviousState.StateID;
	}

	public void ChangeState(TState stateID)
	{
		if (!m_States.ContainsKey(stateID))
		{
			Debug.LogWarning("FiniteStateMachine: state " + stateID + " is not registered.");
			return;
		}

		if (m_InStateCall)
		{
			m_PendingState = stateID;
			m_HasPendingState = true;
			return;
		}

		m_PendingState = stateID;
		m_HasPendingState = true;
		ApplyPendingState();
	}

	/// <summary>
	/// Goes back to the state that was current before the current one, if there was one.
	/// </summary>
	public void RevertToPreviousState()
	{
		if (m_PreviousState == null)
		{
			return;
		}
		ChangeState(m_PreviousState.StateID);
	}

	/// <summary>
	/// Runs the current state's Execute, then any change of state it asked for.
	/// </summary>
	public void Update(float dt)
	{
		if (m_InStateCall)
		{
			return;
		}

		if (m_CurrentState != null)
		{
			m_InStateCall = true;
			try
			{
				m_CurrentState.Execute(dt);
			}
			finally
			{
				m_InStateCall = false;
			}
		}

		ApplyPendingState();
	}

	private void ApplyPendingState()
	{
		int transitions = 0;
		while (m_HasPendingState)
		{
			m_HasPendingState = false;
			FSMState<TOwner, TState> next;
			if (!m_States.TryGetValue(m_PendingState, out next))
			{
				return;
			}

			if (next == m_CurrentState)
			{
				continue;
			}

			if (++transitions > MaxChainedTransitions)
			{
				Debug.LogWarning("FiniteStateMachine: too many state changes at once; staying in " + GetCurrentState() + ".");
				return;
			}

			m_InStateCall = true;
			try
			{
				if (m_CurrentState != null)
				{
					m_CurrentState.Exit();
				}
				m_PreviousState = m_CurrentState;
				m_CurrentState = next;
				m_CurrentState.Enter();
			}
			finally
			{
				m_InStateCall = false;
			}
		}
	}
}
