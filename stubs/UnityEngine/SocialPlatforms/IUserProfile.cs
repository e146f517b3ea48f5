// Stands in for UnityEngine.SocialPlatforms.IUserProfile: a player of the social platform (name, id, picture).
namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}
}
