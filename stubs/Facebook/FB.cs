// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): analytics only, so initialising and app
// activation only log.
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            IsInitialized = true;
            Debug.Log("Facebook Init");
        }

        public static void ActivateApp()
        {
            Debug.Log("Facebook ActivateApp");
        }
    }
}
