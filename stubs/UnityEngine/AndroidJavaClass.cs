// Stands in for UnityEngine.AndroidJavaClass: a Java class on Android (its static members); on the stand-in there is no Java VM behind it.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
