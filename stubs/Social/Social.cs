// Stand-in for the Unity engine's Social API: no game service is reachable, so the local user never gets signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
	public class LocalUser
	{
		public string id { get { return string.Empty; } }
		public string userName { get { return string.Empty; } }
		public bool authenticated { get { return false; } }

		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("Social: sign-in failed (no game service)");
			if (callback != null) callback(false);
		}
	}

	public class SocialPlatform
	{
		public LocalUser localUser = new LocalUser();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static SocialPlatforms.SocialPlatform Active = new SocialPlatforms.SocialPlatform();

		public static SocialPlatforms.LocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool sent = localUser.authenticated;
			Debug.Log("Social: achievement " + achievementID + " at " + progress + "% " + (sent ? "reported" : "not reported (not signed in)"));
			if (callback != null) callback(sent);
		}

		public static void ShowAchievementsUI()
		{
			// This only logs, and no achievements screen is ever shown, unlike Unity.
			Debug.Log("Social: achievements screen (not signed in)");
		}
	}
}
