// Stand-in for Google Play Games, the sign-in service: as Social's platform its local user signs in at once, and
// it keeps scores and achievements while signed in (UnityEngine.SocialPlatforms.Local does that work).
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : UnityEngine.SocialPlatforms.Local
	{
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

		public static void Activate() => Social.Active = Instance;
		public void SignOut() => localUser.authenticated = false;
	}
}
