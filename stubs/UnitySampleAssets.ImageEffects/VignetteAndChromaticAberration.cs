// Stand-in for the Unity sample assets' vignette and chromatic aberration image effect: holds the
// settings the game sets; like every image effect here, it cannot draw without a graphics device.
namespace UnitySampleAssets.ImageEffects
{
	public class VignetteAndChromaticAberration : PostEffectsBase
	{
		public enum AberrationMode
		{
			Simple
		}

		public AberrationMode mode = AberrationMode.Simple;
		public float intensity;
		public float chromaticAberration;
		public float blur;
	}
}
