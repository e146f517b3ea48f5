// Stands in for UnityEngine.Social: the active social platform (the Local one, where nobody is signed in, unless a test sets another) and its user.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform s_Active;

		public static ISocialPlatform Active
		{
			get
			{
				if (s_Active == null)
				{
					s_Active = new Local();
				}
				return s_Active;
			}
			set { s_Active = value; }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}
	}
}
