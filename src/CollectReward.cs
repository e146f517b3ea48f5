/// <summary>
/// Collects a reward from the server: posts the fields of a query ("reward_type=tutorial") to the
/// collect address, and the reply goes to the callback. It has no local answer, so offline it is
/// sent all the same.
/// </summary>
internal sealed class CollectReward : NetworkRequest
{
	internal const string Path = "collect_reward";

	internal CollectReward(string query, global::System.Action<string> callback = null, bool queueFirst = false)
	{
		this.vm = false;
		this.vn = Path;
		this.vo = new global::System.Collections.Hashtable();
		if (!string.IsNullOrEmpty(query))
		{
			foreach (string pair in query.Split('&'))
			{
				int eq = pair.IndexOf('=');
				string key = eq < 0 ? pair : pair.Substring(0, eq);
				if (key.Length > 0)
				{
					this.vo[key] = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				}
			}
		}
		this.vp = queueFirst;
		base.vs += callback;
		base.jvp();
	}

	internal override void ApplyLocally()
	{
		this.SendRequest();
	}

	protected override void RaiseCompleted(string response)
	{
		base.RaiseCompleted(response);
		if (this.vs != null)
		{
			this.vs(response);
		}
	}
}
