global using ApiRequest = Requests.ApiRequest;
global using APIRequest = Requests.ApiRequest;

namespace Requests
{
	/// <summary>
	/// Plain request: posts the caller's form to the caller's address and passes the reply to the
	/// callback; the flag puts it first in the queue. GameManager names it ApiRequest and
	/// BattleLog Requests.ApiRequest. Offline there is no local answer, so the same request is
	/// queued with NetworkManager again and answers once the server is reached.
	/// </summary>
	internal sealed class ApiRequest : NetworkRequest
	{
		internal ApiRequest(string url, global::System.Collections.Hashtable form = null, global::System.Action<string> callback = null, bool queueFirst = false)
		{
			this.vm = false;
			this.vn = url;
			this.vo = form;
			this.vp = queueFirst;
			base.vs += callback;
			base.jvp();
		}

		internal override int __ncf8b53b2856dac17193eb496()
		{
			return NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.__ncf8b53b2856dac17193eb496), this.vp, false);
		}

		internal override void __n6a1131e37be14ebc0abb0be8()
		{
			NetworkManager.Instance.Send_Request(this.vn, this.vo, new global::System.Action<string>(this.__ncf8b53b2856dac17193eb496), this.vp, false);
		}

		protected override void __ncf8b53b2856dac17193eb496(string response)
		{
			base.__ncf8b53b2856dac17193eb496(response);
			if (this.vs != null)
			{
				this.vs(response);
			}
		}
	}
}
