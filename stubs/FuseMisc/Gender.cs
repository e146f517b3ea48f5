// Stand-in for the Fuse SDK's FuseMisc.Gender: the values passed to FuseSDK.RegisterGender.
namespace FuseMisc
{
	public enum Gender
	{
		UNKNOWN,
		MALE,
		FEMALE
	}
}
