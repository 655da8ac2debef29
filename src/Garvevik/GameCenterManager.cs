/*
 * Wraps Unity's Social API, with Google Play Games as its back end, to sign in, open the
 * leaderboard and achievement screens, and report scores and achievement progress. Awake activates
 * the platform first, and every other call depends on that, then signs in at once when isAutoLogin
 * is set. Each reporting or display method checks Social.localUser.authenticated and stops early
 * when signed out. The WithLogin variants instead sign in on demand and open their screen from the
 * sign-in callback.
 */
using System;

using System.Security.Cryptography;
using UnityEngine;

using UnityEngine.SocialPlatforms;


namespace Garvevik
{
    public class GameCenterManager : SingletonMonoBehaviour<GameCenterManager>, IInitializable
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is auto login.
        /// Inspector向けのため"[HideInInspector]"前に定義させる.
        /// </summary>
        [HideInInspector]
		public bool	isAutoLogin = false;

		public void Init()
		{
		}


        void Awake ()
		{
			// Activate makes PlayGamesPlatform the Social.Active back end. It must run before any
			// Social call here, and before the cast in ReportIncrementalProcess, which would
			// otherwise throw an InvalidCastException.
			GooglePlayGames.PlayGamesPlatform.Activate ();
			// isAutoLogin is read only here in Awake, so it takes effect only when it is set
			// before the component wakes, such as on the scene object or prefab.
			if(isAutoLogin)
				Login();
		}

        public bool isLogin
        {
            get{return Social.localUser.authenticated;}
        }
        public void Login(Action<bool> action = null)
        {
            // When already signed in this returns without invoking action, so a caller waiting on
            // the callback gets no reply; the WithLogin methods check isLogin first for that
            // reason.
            if (Social.localUser.authenticated)
                return;
            // With no callback given, ProcessAuthentication only logs the outcome.
            Social.localUser.Authenticate((action == null)? ProcessAuthentication : action);
        }
        void ProcessAuthentication (bool isSuccessed)
        {
            if (isSuccessed) {
                Debug.Log ("Authenticated.");
            } else {
                Debug.Log ("Failed to authenticated!");
            }
        }

        public void LogOut()
        {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut ();
            Debug.Log ("LogOut!");
        }
        
        
        
        public void ShowLeaderBoardWithLogin()
        {
            if (isLogin) {
                Social.ShowLeaderboardUI ();
            } else {
                // Sign-in is asynchronous, so the leaderboard opens from the callback and only
                // when it reports success.
                Login( isSuccessed =>{
                    if(isSuccessed) Social.ShowLeaderboardUI ();
                    else KDebug.ASSERT ( false , "CANT login. Failed to show leaderboard");
                });
            }
        }
        public void ShowLeaderBoard()
        {
            if (!Social.localUser.authenticated) {
                KDebug.ASSERT ( false , "NOT authenticated. Failed to show leaderboard");
                return;
            }
            Social.ShowLeaderboardUI ();
        }


        public void ShowAchievementsWithLogin()
        {
            if (isLogin) {
                Social.ShowAchievementsUI ();
            } else {
                // Same on-demand sign-in as ShowLeaderBoardWithLogin, opening the achievements
                // screen instead.
                Login( isSuccessed =>{
                    if(isSuccessed) Social.ShowAchievementsUI ();
                    else KDebug.ASSERT ( false , "CANT login. Failed to show achievements");
                });
            }
        }
        public void ShowAchievements()
        {
            if (!Social.localUser.authenticated) {
                KDebug.ASSERT ( false , "NOT authenticated. Failed to show achievements");
                return;
            }
            Social.ShowAchievementsUI ();
        }

        void CallbackResetAchievements( string param)
        {
            if(!"1".Equals(param))return;
        }

        public void RestAllAchievements()
        {
            if (!Social.localUser.authenticated) {
                Debug.Log( "NOT authenticated. Failed to rest achievements");
                return;
            }
			
			// The native OK/Cancel dialog reports its answer back to this GameObject by method
			// name, so the string must match CallbackResetAchievements exactly.
			Native.ShowDialogWithOKCacel ("GameCenter", "Reset ALL Achievements ?", this.gameObject , "CallbackResetAchievements" );
        }

        public void ReportScore(string leaderboardID , long score, Action<bool> resultCB = null)
        {
            if (!Social.localUser.authenticated) {
                KDebug.ASSERT ( false , "NOT authenticated. Failed to report score");
                return;
            }
            // Social.ReportScore takes the score before the leaderboard ID, the reverse of this
            // method's parameters.
            Social.ReportScore (score, leaderboardID, resultCB);
        }

        /// <summary>
        /// percentage defaults to 100, the value the Social API treats as a fully earned
        /// achievement.
        /// </summary>
        public void ReportProgress(string achievementID, double percentage = 100, Action<bool> resultCB = null)
        {
            if (!Social.localUser.authenticated) {
                KDebug.ASSERT ( false , "NOT authenticated. Failed to report progress");
                return;
            }
            Debug.Log ("Try to report achievement "+achievementID+" with "+percentage);
            Social.ReportProgress (achievementID, percentage, resultCB);
        }
        /// <summary>
        /// Passes deltaPercentage as the increment to the Play Games API directly, which the
        /// generic Social interface lacks; the cast relies on Activate having run in Awake.
        /// </summary>
        public void ReportIncrementalProcess(string achievementID, int deltaPercentage ,  Action<bool> resultCB = null)
        {
            if (!Social.localUser.authenticated) {
                KDebug.ASSERT ( false , "NOT authenticated. Failed to report progress");
                return;
            }
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).IncrementAchievement( achievementID , deltaPercentage, resultCB);
        }
    }
}
