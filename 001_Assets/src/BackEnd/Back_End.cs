/*
 * Builds one shared client object that gathers app credentials and device details, normalizes
 * them, and passes them to feature objects for rooms, notices, ranks, coupons, events, receipts,
 * membership, game info and utilities. Callers get it through one of two Initialize overloads: the
 * first call constructs it, and every later call returns that same instance whatever arguments it
 * passes. Each constructor reads the platform, model and OS version from Unity, falling back to
 * fixed strings if that throws. It then escapes parentheses, maps the platform name, and builds
 * one token from saved PlayerPrefs values that it hands to every feature object.
 */
using UnityEngine; 
using BackEnd;

namespace BackEnd
{
    public class Backend
    { 
        /// <summary>
        /// Stays null until the first Initialize call; nothing shown resets it.
        /// </summary>
        private static Backend Instance = null;
        private static object syncRoot = new object();

        //뒤끝의 v1 기능들을 쓸 수 있는 객체
        public Back_Member BMember;
        public GameInfoData GameInfo;
        public _Notice Notice;
        public _Rank Rank;
        public _Coupon Coupon;
        public _Event Event;
        public _Room Room;         
        public _Receipt Receipt;


        //뒤끝 utils
        public BackendUtils Utils;
        public URLS urls;


        /// <summary>
        /// Compared against the lowercased Unity platform name, so IPhonePlayer becomes
        /// "iphoneplayer" and matches this value.
        /// </summary>
        static string OSAndroid = "android";
        static string OSiOS = "iphoneplayer";


        /// <summary>
        /// 생성된 뒤끝 인스턴스가 없는 경우 뒤끝 인스턴스 생성 (android)
        /// </summary>
        public static Backend Initialize(string clientAppId, string appSignatureKey, string googleHashString, bool isDevelop = false)
        {
            // Double-checked locking: the outer check skips the lock once the instance exists, and
            // the inner check stops two threads that both saw null from each building an instance.
            if (Instance == null)
            {
                lock (syncRoot)
                {
                    if (Instance == null)
                    {
                        Instance = new Backend(clientAppId, appSignatureKey, googleHashString, isDevelop);
                    }
                }
            }

            return Instance;
        }

        /// <summary>
        /// 생성된 뒤끝 인스턴스가 없는 경우 뒤끝 인스턴스 생성 (android, ios에서 필요한 패키지명 추가)
        /// </summary>
        public static Backend Initialize(string clientAppId, string appSignatureKey, string googleHashString, string packageName, bool isDevelop = false)
        {
            // If either overload already created the instance, packageName and the other arguments
            // here are ignored.
            if (Instance == null)
            {
                lock (syncRoot)
                {
                    if (Instance == null)
                    {
                        Instance = new Backend(clientAppId, appSignatureKey, googleHashString, packageName, isDevelop);
                    }
                }
            }

            return Instance;
        }


        /// <summary>
        /// Turns each parenthesis into "&amp;#40" or "&amp;#41" with no trailing semicolon, so
        /// "Android OS 9 (API-28)" becomes "Android OS 9 &amp;#40API-28&amp;#41".
        /// </summary>
        private string Escape(string s)
        {
            s = s.Replace("(", "&#40");
            s = s.Replace(")", "&#41");

            return s;
        }


        /// <summary>
        /// constructor (android, ios에서 필요한 패키지명 추가)    
        /// </summary>
        private Backend(string clientAppId, string appSignatureKey, string googleHashString, string packageName, bool isDevelop)
        {
            this.clientAppId = clientAppId;
            this.appSignatureKey = appSignatureKey;
            this.packageName = packageName;
            this.hashString = googleHashString;

            // If reading the platform info throws, all three fields fall back to "test" so the
            // escaping below never gets a null string.
            try
            {
                this.os = Application.platform.ToString().ToLower();
                this.deviceModel = SystemInfo.deviceModel;
                this.osVersion = SystemInfo.operatingSystem;
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());

                this.os = "test";
                this.deviceModel = "test";
                this.osVersion = "test";
            }

            // Escaping runs after both the normal and the fallback paths, and os is escaped before
            // checkOS, so checkOS compares the escaped value.
            this.deviceModel = Escape(this.deviceModel);
            this.osVersion = Escape(this.osVersion);
            this.os = Escape(this.os);

            Debug.Log("hash:" + this.hashString);

            // checkOS must run before otherClassSetting because the feature objects receive os and
            // hashString as they stand at construction.
            checkOS();
            otherClassSetting(isDevelop);
        }


        /// <summary>
        /// constructor (android 등에서 필요한 패키지명 없이 설정되는 Backend) 
        /// </summary>
        private Backend(string clientAppId, string appSignatureKey, string googleHashString, bool isDevelop)
        {
            this.clientAppId = clientAppId;
            this.appSignatureKey = appSignatureKey;
            this.hashString = googleHashString;


            try
            {
                this.os = Application.platform.ToString().ToLower();

                // With no package name argument, the Unity application identifier is used, or
                // "com.backend.test" if reading the platform info fails.
                this.packageName = Application.identifier;
                this.deviceModel = SystemInfo.deviceModel;
                this.osVersion = SystemInfo.operatingSystem;
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());

                this.os = "test";
                this.packageName = "com.backend.test";
                this.deviceModel = "test";
                this.osVersion = "test";
            }

            this.deviceModel = Escape(this.deviceModel);
            this.osVersion = Escape(this.osVersion);
            this.os = Escape(this.os);

            Debug.Log("hash:" + this.hashString);

            checkOS();
            otherClassSetting(isDevelop);
        }


        /// <summary>
        /// Keeps "android" as is, changes "iphoneplayer" to "ios" and clears the hash string. Any
        /// other platform, such as the editor, keeps its lowercased name and its hash.
        /// </summary>
        private void checkOS()
        {
            if (os == OSAndroid)
            {
                os = "android";
            }
            else if (os == OSiOS)
            {
                os = "ios";
                hashString = "";
            }
            else
            { }
        }


        private void otherClassSetting(bool isDevelop)
        {
            urls = new URLS();

            // One token instance is passed to all nine feature objects. It starts with the stored
            // access and refresh tokens, and PlayerPrefs.GetString returns an empty string when a
            // key is missing.
            token = new Value.Token();
            token.setAccessToken(PlayerPrefs.GetString("access_token"));
            token.setRefreshToken(PlayerPrefs.GetString("refresh_token"));

            // These six objects are built directly and get neither os, packageName nor hashString.
            // The three below are created through InitInstance and do receive them.
            Room = new _Room(token, clientAppId, appSignatureKey, osVersion, deviceModel, urls);
            Notice = new _Notice(token, clientAppId, appSignatureKey, osVersion, deviceModel, urls);
            Rank = new _Rank(token, clientAppId, appSignatureKey, osVersion, deviceModel, urls);
            Coupon = new _Coupon(token, clientAppId, appSignatureKey, osVersion, deviceModel, urls);
            Event = new _Event(token, clientAppId, appSignatureKey, osVersion, deviceModel, urls);
            Receipt = new _Receipt(token, clientAppId, appSignatureKey, osVersion, deviceModel, urls);


            // Only the member object receives isDevelop.
            BMember = Back_Member.InitInstance(token, clientAppId, packageName, appSignatureKey, os, osVersion, deviceModel, hashString, urls, isDevelop);
            GameInfo = GameInfoData.InitInstance(token, clientAppId, packageName, appSignatureKey, os, osVersion, deviceModel, hashString, urls);
            Utils = BackendUtils.InitInstance(token, clientAppId, packageName, appSignatureKey, os, osVersion, deviceModel, hashString, urls);
        }


        private BackEnd.Value.Token token;
        private string clientAppId;

        private string hashString;
        private string packageName;
        private string osVersion;
        private string deviceModel;
        private string os;
        private string appSignatureKey;
    }
}
