// Stands in for UnityEngine.AudioListener: the ears of the scene; the stand-in plays no sound, it keeps the global pause flag.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		private static bool s_Pause;

		public static bool pause
		{
			get { return s_Pause; }
			set { s_Pause = value; }
		}
	}
}
