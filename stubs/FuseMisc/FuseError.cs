// Stand-in for the Fuse SDK's FuseMisc.FuseError: the error passed with an ad availability answer.
namespace FuseMisc
{
	public enum FuseError
	{
		NONE,
		NOT_CONNECTED
	}
}
