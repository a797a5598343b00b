// Stand-in for the Google Play Games plug-in: no server; sign-in succeeds unless a test
// refuses it, each call is printed, and calls answer true only while signed in.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		/// <summary>Set only by tests: the next sign-ins answer false.</summary>
		internal static bool RefuseSignIn;

		private static PlayGamesPlatform instance;
		private readonly LocalUser user = new LocalUser();

		private PlayGamesPlatform() { }

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform()); }
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return instance;
		}

		public ILocalUser localUser { get { return user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Answer("ReportProgress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture), callback);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Answer("ReportScore " + score + " " + board, callback);
		}

		public void IncrementAchievement(string id, int steps, Action<bool> callback)
		{
			Answer("IncrementAchievement " + id + " " + steps, callback);
		}

		public void ShowAchievementsUI() { Answer("ShowAchievementsUI", null); }

		public void ShowLeaderboardUI(string id) { Answer("ShowLeaderboardUI " + id, null); }

		public void SignOut()
		{
			Debug.Log("[play-games] SignOut");
			user.authenticated = false;
		}

		private void Answer(string call, Action<bool> callback)
		{
			Debug.Log("[play-games] " + call + (user.authenticated ? "" : " (not signed in)"));
			if (callback != null) callback(user.authenticated);
		}

		private sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			/// <summary>
			/// Answers at once without any sign-in screen, unlike the real plug-in, which signs in
			/// through Google Play asynchronously.
			/// </summary>
			public void Authenticate(Action<bool> callback)
			{
				authenticated = !RefuseSignIn;
				Debug.Log("[play-games] sign-in " + (authenticated ? "succeeded" : "refused"));
				if (callback != null) callback(authenticated);
			}
		}
	}
}
