// Stand-in for UnityEngine.Application and RuntimePlatform: the platform this stand-in plays, the app's id.
namespace UnityEngine
{
    public enum RuntimePlatform { Android }

    public enum SystemLanguage { English, Korean }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier { get { return "com.example.game"; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool isQuit { get; private set; }

        /// <summary>
        /// Only records the call in isQuit and logs it; Unity's Quit shuts the running player down.
        /// </summary>
        public static void Quit() { isQuit = true; Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Device"; } }
        public static string operatingSystem { get { return "Android OS 8.0.0 / API-26"; } }
    }
}
