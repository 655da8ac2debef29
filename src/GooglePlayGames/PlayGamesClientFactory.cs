#if UNITY_ANDROID || UNITY_EDITOR
namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Android;
    using UnityEngine;

    internal class PlayGamesClientFactory
    {
        /// <summary>
        /// Retrieves the platform play games client.
        /// </summary>
        /// <returns>The platform play games client.</returns>
        internal static IPlayGamesClient GetPlatformPlayGamesClient()
        {
            if (Application.isEditor)
            {
                return new DummyClient();
            }
            else
            {
                return new AndroidClient();
            }
        }
    }
}
#endif
