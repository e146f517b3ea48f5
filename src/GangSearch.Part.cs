/// <summary>
/// The callback of the clan-detail request sent by LoadTribeDetail.
/// </summary>
public partial class GangSearch
{
	private sealed partial class ApplyContext
	{
		/// <summary>
		/// The clan's details fill the clan profile of the panel that asked for them.
		/// </summary>
		internal void OnTribeDetailLoaded(string res)
		{
			if (owner == null)
				return;
			owner.OnTribeProfileDone(res);
		}
	}
}
