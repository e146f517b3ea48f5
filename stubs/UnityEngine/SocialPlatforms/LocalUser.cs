// Stands in for UnityEngine.SocialPlatforms.Impl.LocalUser as the Local platform has it: a player who is not signed in and has no friends.
using System;

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser : ILocalUser
	{
		private static readonly IUserProfile[] s_NoFriends = new IUserProfile[0];

		public string userName
		{
			get { return string.Empty; }
		}

		public string id
		{
			get { return string.Empty; }
		}

		public Texture2D image
		{
			get { return null; }
		}

		public bool authenticated
		{
			get { return false; }
		}

		public bool underage
		{
			get { return false; }
		}

		public IUserProfile[] friends
		{
			get { return s_NoFriends; }
		}

		/// <summary>There is no service to sign in to: the answer is false.</summary>
		public void Authenticate(Action<bool> callback)
		{
			if (callback != null)
			{
				callback(false);
			}
		}

		/// <summary>A player who is not signed in has no friend list to load: the answer is false.</summary>
		public void LoadFriends(Action<bool> callback)
		{
			if (callback != null)
			{
				callback(false);
			}
		}
	}
}
