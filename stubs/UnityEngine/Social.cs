// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: sign-in of a local player, which succeeds
// unless the setting SIGNED_OUT is 1. The Google Play Games stand-in may replace Social.Active with its own
// platform, whose local user derives from LocalUser.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; protected set; }
        public virtual string id { get { return authenticated ? "1000" : "0"; } }
        public virtual string userName { get { return authenticated ? "LocalPlayer" : ""; } }

        public static bool SignedOut { get { return Environment.GetEnvironmentVariable("SIGNED_OUT") == "1"; } }

        public virtual void Authenticate(Action<bool> callback)
        {
            authenticated = !SignedOut;
            Debug.Log("Social: sign-in " + (authenticated ? "succeeded" : "failed"));
            if (callback != null) callback(authenticated);
        }
    }

    public class Local : ISocialPlatform
    {
        readonly LocalUser _localUser = new LocalUser();

        public ILocalUser localUser { get { return _localUser; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social.ReportProgress " + achievementID + " " + progress);
            if (callback != null) callback(_localUser.authenticated);
        }

        public void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI"); }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

        /// <summary>
        /// Unity's Social has no such member; reset here replaces any platform assigned through
        /// Active with a new Local platform, which starts signed out.
        /// </summary>
        internal static void reset() { Active = new Local(); }
    }
}
