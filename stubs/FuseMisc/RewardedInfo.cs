// Stand-in for the Fuse SDK's FuseMisc.RewardedInfo: what a completed rewarded ad hands its listeners
// (no member is read by the game).
namespace FuseMisc
{
	public struct RewardedInfo
	{
	}
}
