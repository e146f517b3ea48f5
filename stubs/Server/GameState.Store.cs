// Stand-in for the game server's storage, store and sync part: a player the game made offline.
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed partial class GameState
	{
		/// <summary>
		/// The player the game made offline under its own id (the device id) with the profile the
		/// game starts a player with; the device is bound to it unless it already has a player.
		/// </summary>
		internal JsonObject CreateOfflinePlayer(string id, string device)
		{
			JsonObject player = new JsonObject();
			player[DEVICE] = device;
			player[PROFILE] = FreshProfile(id);
			Section(PLAYERS)[id] = player;
			if (!string.IsNullOrEmpty(device) && PlayerOfDevice(device) == null)
			{
				Section(DEVICES)[device] = id;
			}
			return player;
		}
	}
}
