// Stand-in for Google's play-games-plugin-for-unity (PlayGamesPlatform and the client types its factory names): no account signed in.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		readonly ILocalUser user = new NoAccountUser();

		public static PlayGamesPlatform Instance
		{
			get {
				if (instance == null)
					instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }
		public void SignOut() { }
		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) { callback?.Invoke(false); }
		public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
		/// <summary>
		/// Here this only writes a line to Host.Report. The plugin opens the Play Games
		/// achievements screen.
		/// </summary>
		public void ShowAchievementsUI() { Host.Report("social: achievements UI (no account signed in)"); }
		public void ShowLeaderboardUI() { Host.Report("social: leaderboard UI (no account signed in)"); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public interface IPlayGamesClient { }
	public class DummyClient : IPlayGamesClient { }
}

namespace GooglePlayGames.Android
{
	public class AndroidClient : GooglePlayGames.BasicApi.IPlayGamesClient { }
}
