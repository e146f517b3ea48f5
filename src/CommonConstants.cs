using System.Collections.Generic;

/// <summary>
/// Names that analytics events give to game objects.
/// </summary>
public static class CommonConstants
{
	/// <summary>The name a tapped landmark is reported under.</summary>
	public static readonly Dictionary<LandmarkType, string> LANDMARK_TYPE = new Dictionary<LandmarkType, string>
	{
		{ LandmarkType.GIFTBARREL, "giftbarrel" }
	};
}
