// Stand-in for the Google Play Games plugin: PlayGamesPlatform (InitializeInstance, DebugLogEnabled, Activate,
// which makes it Social.Active), its client configuration builder, and PlayGamesLocalUser, the local player of
// the Social stand-in (signed in unless the setting SIGNED_OUT is 1) with an ID token once signed in.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform _instance;

        readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance { get { return _instance ?? (_instance = new PlayGamesPlatform()); } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return _localUser; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("PlayGames ReportProgress " + achievementID + " " + progress);
            if (callback != null) callback(_localUser.authenticated);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGames ShowAchievementsUI");
        }
    }

    public class PlayGamesLocalUser : LocalUser
    {
        public string GetIdToken()
        {
            return authenticated ? "gpgs-id-token-" + id : null;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestServerAuthCode(bool forceRefresh) { return this; }
            public Builder RequestIdToken() { return this; }
            public Builder RequestEmail() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}
