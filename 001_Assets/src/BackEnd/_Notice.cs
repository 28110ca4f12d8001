/*
 * Fetches notices from the backend, either a page of the list or a single notice. Each has a
 * blocking form that returns the BackendReturnObject and a callback form that runs the inherited
 * GET through BeginInvoke and reports through resultCheck. Each request is signed over method,
 * URL, OS version and device model and carries a local-time date string and the Token's access
 * token. No method sends anything without an access token: the blocking forms then return an empty
 * result, and the callback forms call isfinish with one at once.
 */
namespace BackEnd
{
    using BackEnd.Value;
    using System;
    using UnityEngine;

    /// <summary>
    /// The constructor is public, so every new instance builds its own signer and reloads the
    /// access token from PlayerPrefs.
    /// </summary>
    public class _Notice : ServerNetWork
    {
        private OAUTH backOAuth;
        private URLS urls;

        private string clientAppId;
        private Token token;
        private string osVersion;
        private string deviceModel;
        private string accessToken;

        public _Notice(Token token, string clientAppId, string appSignatureKey, string osVersion, string deviceModel, URLS url)
        {
            this.clientAppId = clientAppId;
            this.deviceModel = deviceModel;
            this.osVersion = osVersion;
            this.backOAuth = OAUTH.Initialize(appSignatureKey);
            this.urls = url;
            this.token = token;
            // Sets the passed Token's access token to the PlayerPrefs value, replacing whatever it
            // held, including with an empty string when nothing is saved.
            this.token.setAccessToken(PlayerPrefs.GetString("access_token"));

        }

        /// <summary>
        /// An empty offset asks for the first page.
        /// </summary>
        public BackendReturnObject noticeList(int limit = 10, string orderBy = "desc")
        {
            return noticeList("", limit, orderBy);
        }

        public void noticeList(int limit, FinishChecker.isCompleted isfinish)
        {
            // First page in descending order, delivered through isfinish.
            noticeList("", limit, "desc", isfinish);
        }

        public BackendReturnObject noticeList(string offset, int limit = 10, string orderBy = "desc")
        {
            BackendReturnObject returnObject = new BackendReturnObject();

            if (this.token.getAccessToken().Length > 0)
            {
                string requestUrl;
                // With an offset the limit is always written. Limit 10 and offset K give
                // ?limit=10&firstKey= followed by K escaped.
                if (offset.Length > 0)
                {
                    requestUrl = this.urls.NOTICE_LIST_GET + "?limit=" + limit + "&firstKey=" + Uri.EscapeDataString(offset);
                }
                else
                {
                    // Without an offset, a limit of exactly 10 sends the bare list URL with no
                    // query string; any other limit, such as 20, adds ?limit=20.
                    if (10 == limit)
                        requestUrl = this.urls.NOTICE_LIST_GET;
                    else
                        requestUrl = this.urls.NOTICE_LIST_GET + "?limit=" + limit;
                }

                string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;
                returnObject = GET(requestData, token.getAccessToken());
            }
            return returnObject;
        }

        public void noticeList(string offset, int limit, string orderBy, FinishChecker.isCompleted isfinish)
        {

            if (this.token.getAccessToken().Length > 0)
            {
                string requestUrl;
                // Builds the same URL as the blocking noticeList for the same offset and limit.
                if (offset.Length > 0)
                {
                    requestUrl = this.urls.NOTICE_LIST_GET + "?limit=" + limit + "&firstKey=" + Uri.EscapeDataString(offset);
                }
                else
                {
                    if (10 == limit)
                        requestUrl = this.urls.NOTICE_LIST_GET;
                    else
                        requestUrl = this.urls.NOTICE_LIST_GET + "?limit=" + limit;
                }

                string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;

                AsyncCallback callback = new AsyncCallback((ar) =>
                {
                    resultCheck(ar, isfinish);
                });


                FinishChecker.OFO func = new FinishChecker.OFO(GET);
                func.BeginInvoke(requestData, token.getAccessToken(), callback, null);
            }
            else
            {
                // No access token: isfinish runs on the calling thread before this method returns.
                isfinish(new BackendReturnObject());
            }
        }

        public BackendReturnObject noticeOne(string inDate)
        {
            BackendReturnObject returnObject = new BackendReturnObject();

            if (this.token.getAccessToken().Length > 0)
            {
                // inDate is appended to the path as given, with no escaping.
                string requestUrl = this.urls.NOTICE_ONE_GET + inDate;

                string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;
                returnObject = GET(requestData, token.getAccessToken());
            }
            return returnObject;
        }

        public void noticeOne(string inDate, FinishChecker.isCompleted isfinish)
        {
            // Same URL and token check as the blocking noticeOne; the result goes to isfinish on
            // the thread that completes the call.
            if (this.token.getAccessToken().Length > 0)
            {
                string requestUrl = this.urls.NOTICE_ONE_GET + inDate;

                string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;

                AsyncCallback callback = new AsyncCallback((ar) =>
                {
                    resultCheck(ar, isfinish);
                });


                FinishChecker.OFO func = new FinishChecker.OFO(GET);
                func.BeginInvoke(requestData, token.getAccessToken(), callback, null);
            }
            else
            {
                isfinish(new BackendReturnObject());
            }
        }
    }
}
