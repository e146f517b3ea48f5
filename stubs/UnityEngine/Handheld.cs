// Stands in for UnityEngine.Handheld: phone features; the stand-in has no screen to play a movie on.
namespace UnityEngine
{
	public static class Handheld
	{
		/// <summary>Plays a movie full-screen on a phone; here there is no movie player, so none plays and the answer is false.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			return false;
		}
	}
}
