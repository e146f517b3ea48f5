/// <summary>
/// Raid addresses; each takes the target's or the player's id appended.
/// </summary>
internal static class URLConstants
{
	internal const string GetRaidLoot = "raid/loot/";

	internal const string RaidSetShipHP = "raid/shipHP/";

	internal const string RaidTakeOverShip = "raid/takeOver/";

	internal const string RaidTakeOverShipLock = "raid/takeOverLock/";
}
