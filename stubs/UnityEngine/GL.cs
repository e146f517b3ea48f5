// Stands in for UnityEngine.GL: immediate-mode drawing; the stand-in draws nothing, so the calls do nothing.
namespace UnityEngine
{
	public static class GL
	{
		public const int QUADS = 7;

		public static void PushMatrix()
		{
		}

		public static void PopMatrix()
		{
		}

		public static void LoadOrtho()
		{
		}

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void MultiTexCoord2(int unit, float x, float y)
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}
	}
}
