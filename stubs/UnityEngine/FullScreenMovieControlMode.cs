// Stands in for UnityEngine.FullScreenMovieControlMode: the controls of a full-screen movie.
namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		Full = 0,
		CancelOnInput = 2
	}
}
