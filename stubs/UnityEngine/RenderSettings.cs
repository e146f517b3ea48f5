// Stands in for UnityEngine.RenderSettings: the scene's fog settings (Unity's defaults of a new scene).
namespace UnityEngine
{
	public static class RenderSettings
	{
		private static FogMode s_FogMode = FogMode.ExponentialSquared;
		private static float s_FogDensity = 0.01f;
		private static float s_FogStartDistance = 0f;
		private static float s_FogEndDistance = 300f;

		public static FogMode fogMode
		{
			get { return s_FogMode; }
			set { s_FogMode = value; }
		}

		public static float fogDensity
		{
			get { return s_FogDensity; }
			set { s_FogDensity = value; }
		}

		public static float fogStartDistance
		{
			get { return s_FogStartDistance; }
			set { s_FogStartDistance = value; }
		}

		public static float fogEndDistance
		{
			get { return s_FogEndDistance; }
			set { s_FogEndDistance = value; }
		}
	}
}
