// Stand-in for the IGAWorks Unity plugin for Android (Adbrix tracking, LiveOps popups and push): every call is
// only logged.
using UnityEngine;

namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        static void log(string message) { Debug.Log("IGAWorks " + message); }

        public static void InitPlugin() { log("InitPlugin"); }

        public static class Common
        {
            public static void setUserId(string userId) { log("setUserId " + userId); }
            public static void startSession() { log("startSession"); }
            public static void endSession() { log("endSession"); }
        }

        public static class LiveOps
        {
            public static void initialize() { log("LiveOps.initialize"); }
            public static void requestPopupResource() { log("LiveOps.requestPopupResource"); }
            public static void enableService(bool enable) { log("LiveOps.enableService " + enable); }
            public static void showPopUp(string spaceKey) { log("LiveOps.showPopUp " + spaceKey); }
            public static void resume() { log("LiveOps.resume"); }
            /// <summary>
            /// No push is scheduled here, unlike the real LiveOps call, which schedules a local
            /// push.
            /// </summary>
            public static void setNormalClientPushEvent(long deltaSeconds, string message, int eventId, bool alwaysShow)
            {
                log("LiveOps.setNormalClientPushEvent " + deltaSeconds + " " + eventId + " " + message);
            }
        }

        public static class Adbrix
        {
            public enum Currency { KR_KRW }

            public static void firstTimeExperience(string activity) { log("Adbrix.firstTimeExperience " + activity); }
            public static void retention(string activity) { log("Adbrix.retention " + activity); }
            /// <summary>
            /// The category is dropped, and no purchase is reported to Adbrix.
            /// </summary>
            public static void purchase(string orderID, string productID, string productName, double price, int quantity, Currency currency, string category)
            {
                log("Adbrix.purchase " + orderID + " " + productID + " " + productName + " " + price + " x" + quantity + " " + currency);
            }
        }
    }
}
