// Stands in for UnityEngine.SocialPlatforms.Local: the platform Unity falls back to where there is no social service; nobody can sign in to it.
namespace UnityEngine.SocialPlatforms
{
	public class Local : ISocialPlatform
	{
		private readonly LocalUser m_LocalUser = new LocalUser();

		public ILocalUser localUser
		{
			get { return m_LocalUser; }
		}
	}
}
