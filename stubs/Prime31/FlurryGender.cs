// Stand-in for the Prime31 Flurry plug-in's Prime31.FlurryGender: the values passed to setGender.
namespace Prime31
{
	public enum FlurryGender
	{
		Female,
		Male
	}
}
