// Stand-in for the Google Play Games plug-in: activating it changes nothing, as nobody can sign in (see stubs/Social).
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		public static void Activate() { Debug.Log("Play Games: activated (no game service)"); }

		public void SignOut() { Debug.Log("Play Games: sign out (nobody signed in)"); }
	}
}
