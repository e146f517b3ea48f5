using UnityEngine;

/// <summary>
/// Base of the analytics senders: subscribes itself to the EventManager while it lives and receives
/// the events it hands on.
/// </summary>
public abstract class EventSender : MonoBehaviour, IEventSender
{
	public virtual void Awake()
	{
		Subscribe();
	}

	public virtual void OnDestroy()
	{
		Unsubscribe();
	}

	public void Subscribe()
	{
		EventManager.Instance.Subscribe(this);
	}

	public void Unsubscribe()
	{
		EventManager manager = FindObjectOfType<EventManager>();
		if (manager != null)
			manager.Unsubscribe(this);
	}

	public abstract void Send(EMEvent pEvent);

	/// <summary>
	/// A purchase event; a sender without its own handling sends it as a plain event.
	/// </summary>
	public virtual void SendIAP(EMEvent pEvent)
	{
		Send(pEvent);
	}

	public virtual void SetUser(string name, string email, string id)
	{
	}
}
