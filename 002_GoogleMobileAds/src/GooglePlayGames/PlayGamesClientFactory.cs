/*
 * Supplies the online-play client for the current runtime, a dummy client inside the Unity editor
 * and the Android client on a device, and holds fixed plugin version constants.
 */
using UnityEngine;
using GooglePlayGames;

using GooglePlayGames.BasicApi;
using GooglePlayGames.Android;

namespace GooglePlayGames
{
    class PlayGamesClientFactory
    {
        internal static IPlayGamesClient GetPlatformPlayGamesClient()
        {
            if (Application.isEditor) {
                return new DummyClient();
            }
            return new AndroidClient();
        }
    }

    public class PluginVersion {
        public const int VersionInt = 2305;
        public const string VersionString = "0.9.01";
        public const long MinGmsCoreVersionCode = 4323030;
    }
}
