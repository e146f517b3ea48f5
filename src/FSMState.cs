using System;

/// <summary>
/// One state of a FiniteStateMachine. The machine sets det to the owner when the state is
/// registered; Enter runs when the state becomes current, Execute on each machine update while it
/// is current, and Exit when the machine leaves it.
/// </summary>
[Serializable]
public abstract class FSMState<TOwner, TState> where TOwner : class where TState : struct
{
	[NonSerialized]
	public TOwner det;

	public abstract TState StateID { get; }

	public abstract void Enter();

	public abstract void Execute(float dt);

	public abstract void Exit();
}
