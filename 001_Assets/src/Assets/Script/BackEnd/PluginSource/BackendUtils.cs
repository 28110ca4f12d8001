/*
 * Keeps one process-wide client for server-time requests. InitInstance creates it once from app
 * and device details, a URLS endpoint table and a Token, and the constructor reloads that Token's
 * access token from PlayerPrefs. Each ServerTime call signs a GET to the time endpoint with the
 * OAUTH helper, stamps it with local time and sends it through the inherited GET. One overload
 * blocks for the answer; the other runs the call on a background delegate that reports through
 * resultCheck to the caller's callback. Two static accessors return a fixed version string and the
 * date the type was first initialised.
 */
using UnityEngine;
using System;
using System.Text;
using BackEnd.Value;

namespace BackEnd
{
    public class BackendUtils : ServerNetWork
    {
        private OAUTH backOAuth;
        private URLS urls;
        private Token token;
        /// <summary>
        /// The single shared instance; every InitInstance call after the first returns it and
        /// ignores the arguments passed then.
        /// </summary>
        private static BackendUtils Instance;
        private static object syncRoot = new object();

        private static string version = "1.0.2";
        /// <summary>
        /// Evaluated once, when the class is first initialised at run time, so it holds that day's
        /// local date as yyyy-MM-dd rather than anything fixed at build time.
        /// </summary>
        private static string createDate = DateTime.Now.ToString("yyyy-MM-dd");

        private string clientAppId;
        private string packageName;
        private string appSignatureKey;
        private string os;
        private string osVersion;
        private string deviceModel;
        private string hashString;

        public static BackendUtils InitInstance(Token token, string clientAppId, string packageName, string appSignatureKey,
            string os, string osVersion, string deviceModel, string hashString, URLS url)
        {
            // The outer check skips the lock once the instance exists; the inner check, inside the
            // lock, stops two first callers racing here from both constructing it.
            if (Instance == null)
            {
                lock (syncRoot)
                {
                    if (Instance == null)
                        Instance = new BackendUtils(token, clientAppId, packageName, appSignatureKey,
                            os, osVersion, deviceModel, hashString, url);
                }
            }

            return Instance;
        }

        private BackendUtils(Token token, string clientAppId, string packageName, string appSignatureKey,
            string os, string osVersion, string deviceModel, string hashString, URLS url)
        {
            this.clientAppId = clientAppId;
            this.packageName = packageName;
            this.appSignatureKey = appSignatureKey;
            this.os = os;
            this.osVersion = osVersion;
            this.deviceModel = deviceModel;
            this.hashString = hashString;
            this.token = token;
            // Replaces whatever token the caller's Token held with the stored value;
            // PlayerPrefs.GetString returns an empty string when the key is missing, and then
            // every request below is skipped.
            this.token.setAccessToken(PlayerPrefs.GetString("access_token"));

            backOAuth = OAUTH.Initialize(appSignatureKey);
            urls = url;
        }

        // 서버 시간 요청
        public BackendReturnObject ServerTime()
        {
            BackendReturnObject result = new BackendReturnObject();
            // With no stored access token no request is made, and the empty BackendReturnObject
            // created above is returned.
            if (token.getAccessToken().Length > 0)
            {
                string url = urls.TIME_GET;
                string signature = backOAuth.GenerateSignature("GET", url, osVersion, deviceModel);
                // Local wall-clock time followed by the literal GMT and the zone offset, e.g.
                // ending in GMT+09:00 in a UTC+9 zone.
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;
                result = GET(req, token.getAccessToken());
            }
            return result;
        }

        public BackendReturnObject ServerTime(FinishChecker.isCompleted isfinish)
        {
            BackendReturnObject result = new BackendReturnObject();
            if (token.getAccessToken().Length > 0)
            {
                string url = urls.TIME_GET;
                string signature = backOAuth.GenerateSignature("GET", url, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                ResultDelegate dlg = new ResultDelegate(GET);
                // BeginInvoke runs GET on a thread-pool thread, and on completion the lambda hands
                // the IAsyncResult and isfinish to resultCheck; the method itself returns the
                // empty result created above, not the response.
                dlg.BeginInvoke(req, token.getAccessToken(), ar => resultCheck(ar, isfinish), null);
            }
            else
            {
                // With no token the callback fires at once on the calling thread with an empty
                // result.
                isfinish(new BackendReturnObject());
            }
            return result;
        }
        // 서버 시간 요청

        public static string __Version()
        {
            return version;
        }

        public static string __createDate()
        {
            return createDate;
        }
    }
}
