// Stand-in for Unity's Social API (Social, ILocalUser, ISocialPlatform, GameCenterPlatform): a phone with no account signed in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// The local user of a phone with no account: sign-in fails.
	public class NoAccountUser : ILocalUser
	{
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool> callback) { callback(false); }
	}

	// Unity's default platform off iOS: nothing is signed in, so every report fails.
	public class Local : ISocialPlatform
	{
		/// <summary>
		/// Unity's Local platform instead signs in a dummy local user, keeps reported scores and
		/// progress, and answers true; here sign-in and every report answer false.
		/// </summary>
		readonly ILocalUser user = new NoAccountUser();
		public ILocalUser localUser { get { return user; } }
		public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
		public void ShowAchievementsUI() { Host.Report("social: achievements UI (no account signed in)"); }
		public void ShowLeaderboardUI() { Host.Report("social: leaderboard UI (no account signed in)"); }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ResetAllAchievements(Action<bool> callback) { callback?.Invoke(false); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();

		internal static void ResetActive() { Active = new Local(); }

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
