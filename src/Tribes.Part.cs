using UnityEngine;

/// <summary>
/// The clan screen's refresh after leaving and the callbacks of its request contexts.
/// </summary>
public partial class Tribes
{
	/// <summary>
	/// Asks again for the player's gang, so the screen shows where the player stands now (after
	/// leaving the clan tribeId).
	/// </summary>
	private void RefreshPlayerGang(string tribeId)
	{
		if (NetworkManager.Instance == null || GameManager.Instance == null)
			return;
		tribeLoopID = NetworkManager.Instance.Send_Request(new GangInfoRequest(GameManager.Instance.GetPlayerId(), false, OnPlayerGangInfoResponse));
	}

	private sealed partial class JoinTribeContext
	{
		/// <summary>
		/// Reply of the players request sent by TransferLeadership: the panel opens the clan the
		/// reply names.
		/// </summary>
		internal void OnTransferPlayersResponse(string res)
		{
			if (owner == null)
				return;
			owner.OnPlayerInfoResponse(res);
		}
	}

	private sealed partial class MemberContext
	{
		/// <summary>
		/// Reply of the players request sent by OnMemberSelected: the selected member's profile
		/// opens.
		/// </summary>
		internal void OnMemberPlayersResponse(string res)
		{
			if (owner == null || string.IsNullOrEmpty(playerId))
				return;
			owner.OpenPlayerProfile(playerId);
		}
	}
}
