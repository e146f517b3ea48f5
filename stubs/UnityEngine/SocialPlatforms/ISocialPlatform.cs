// Stands in for UnityEngine.SocialPlatforms.ISocialPlatform: a social platform (Game Center and the like) and its local user.
namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}
}
