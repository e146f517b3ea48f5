global using bc = NetworkRequest;
global using NGCommand = NetworkRequest;

/// <summary>
/// Base of every request sent through NetworkManager; the obfuscated subclasses name it bc and
/// NetworkManager's Send_Request names it NGCommand, all three being this one class. A subclass
/// sets the address (vn), the form (vo), whether it goes first in the queue (vp) and whether its
/// offline path answers from device data (vm), adds its callback to vs and ends its constructor
/// with jvp(). Online, NetworkManager calls Send(), which runs the subclass's send override;
/// offline it calls Preexecute(), which runs the local override. Each override exists under its
/// readable and its mangled name: the mangled one falls through to the readable one, so a
/// subclass overrides whichever name it uses.
/// </summary>
public class NetworkRequest
{
	/// <summary>
	/// Set by each request: true for those whose offline path answers from data kept on the device.
	/// </summary>
	internal bool vm;

	/// <summary>
	/// Address of the request, relative to the selected connection.
	/// </summary>
	internal string vn;

	/// <summary>
	/// Form fields sent with the request; null sends none.
	/// </summary>
	internal global::System.Collections.Hashtable vo;

	/// <summary>
	/// Queue-first flag passed to NetworkManager: the tasks behind this one wait until it ends.
	/// </summary>
	internal bool vp;

	/// <summary>
	/// Completion callbacks; each subclass invokes them with the response after the base handler.
	/// </summary>
	internal global::System.Action<string> vs;

	private bool completed;

	private string response;

	/// <summary>
	/// Ends construction: an absent address becomes empty, and the request is marked as not yet
	/// answered.
	/// </summary>
	internal void jvp()
	{
		if (this.vn == null)
		{
			this.vn = string.Empty;
		}
		this.completed = false;
		this.response = null;
	}

	/// <summary>
	/// Names key as the form field that carries the data. The form sends text, so a value held
	/// there as a JSONObject or any other object is replaced by its text form; a missing field is
	/// left missing.
	/// </summary>
	internal void __naf76a37dad78b08bae803ad2(string key)
	{
		if (this.vo == null || key == null || !this.vo.ContainsKey(key))
		{
			return;
		}
		object value = this.vo[key];
		if (value != null && !(value is string))
		{
			this.vo[key] = value.ToString();
		}
	}

	/// <summary>
	/// Sends the request and returns NetworkManager's request id.
	/// </summary>
	internal virtual int __ncf8b53b2856dac17193eb496()
	{
		return this.SendRequest();
	}

	/// <summary>
	/// Default send: a post of vo to vn whose response goes to the completion handler.
	/// </summary>
	internal virtual int SendRequest()
	{
		return NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.__ncf8b53b2856dac17193eb496), this.vp, false);
	}

	/// <summary>
	/// Answers the request without the server, while NetworkManager is offline.
	/// </summary>
	internal virtual void __n6a1131e37be14ebc0abb0be8()
	{
		this.ApplyLocally();
	}

	/// <summary>
	/// Default offline path: there is no local answer, so an error is logged and the callbacks
	/// are not run.
	/// </summary>
	internal virtual void ApplyLocally()
	{
		global::UnityEngine.Debug.LogError(base.GetType() + " -> no local answer offline for " + this.vn);
	}

	/// <summary>
	/// Completion handler under its mangled name; see RaiseCompleted.
	/// </summary>
	protected virtual void __ncf8b53b2856dac17193eb496(string response)
	{
		this.RaiseCompleted(response);
	}

	/// <summary>
	/// Records that the request was answered and with what; the overriding subclass then runs vs.
	/// </summary>
	protected virtual void RaiseCompleted(string response)
	{
		this.response = response;
		this.completed = true;
	}

	/// <summary>
	/// Online path used by NetworkManager.Send_Request: sends and returns the request id.
	/// </summary>
	internal int Send()
	{
		return this.__ncf8b53b2856dac17193eb496();
	}

	/// <summary>
	/// Offline path used by NetworkManager.Send_Request: runs the local answer.
	/// </summary>
	internal void Preexecute()
	{
		this.__n6a1131e37be14ebc0abb0be8();
	}

	internal bool IsQueueFirst()
	{
		return this.vp;
	}

	internal void SetQueueFirst(bool queueFirst)
	{
		this.vp = queueFirst;
	}
}
