// Stand-in for the Fuse SDK's FuseMisc.IAPState: a purchase state passed to
// FuseSDK.RegisterAndroidInAppPurchase; the game makes its values by casting the numbers 0 and 1.
namespace FuseMisc
{
	public enum IAPState
	{
	}
}
