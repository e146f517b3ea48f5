using System;
using System.Collections;

/// <summary>
/// An analytics event: its name, an optional main parameter, further parameters in Data, and the
/// types of the senders it goes to.
/// </summary>
public class EMEvent
{
	public string Name { get; private set; }

	public string ParamName { get; private set; }

	public string ParamValue { get; private set; }

	public Hashtable Data { get; private set; }

	/// <summary>The EventSender types that send this event.</summary>
	public Type[] Senders { get; private set; }

	/// <summary>Set for events queued through EventManager.AddAPIEvent.</summary>
	public bool IsAPIEvent { get; private set; }

	public EMEvent(string name, Hashtable data, Type[] senders, bool isAPIEvent)
		: this(name, string.Empty, string.Empty, data, senders, isAPIEvent)
	{
	}

	public EMEvent(string name, string paramName, string paramValue, Hashtable data, Type[] senders, bool isAPIEvent)
	{
		Name = name;
		ParamName = paramName ?? string.Empty;
		ParamValue = paramValue ?? string.Empty;
		Data = data;
		Senders = senders;
		IsAPIEvent = isAPIEvent;
	}
}
