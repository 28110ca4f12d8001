/*
 * Builds signed event queries against the backend: a paged list and a single event looked up by
 * its inDate. Paging goes through one blocking and one callback worker. Each turns offset and
 * limit into a query string, signs the full address with the OAUTH signer and sends a GET with the
 * shared token's access token; the other eventList overloads only fill in defaults. The blocking
 * list and single-event methods return an empty BackendReturnObject when no access token is held,
 * and the callback list method reports that same empty object straight to its callback. Callback
 * methods run GET through an OFO delegate's BeginInvoke and pass the async result to resultCheck.
 */
using BackEnd;
using BackEnd.Value;
using LitJson;
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using static BackEnd.FinishChecker;

namespace BackEnd
{
    public class _Event : ServerNetWork
    {
        private OAUTH backOAuth;
        private URLS urls;
        private BackEnd.Value.Token token;
        private string clientAppId;
        private string osVersion;
        private string deviceModel;
        private string accessToken;

        public _Event(Token token, string clientAppId, string appSignatureKey, string osVersion, string deviceModel, URLS url)
        {

            this.clientAppId = clientAppId;
            this.deviceModel = deviceModel;
            this.osVersion = osVersion;

            backOAuth = OAUTH.Initialize(appSignatureKey);
            this.urls = url; ;

            this.token = token;
            token.setAccessToken(PlayerPrefs.GetString("access_token"));
        }

        /// <summary>
        /// Starts from the first page by passing an empty offset.
        /// </summary>
        public BackendReturnObject eventList(int limit = 10, string orderBy = "desc")
        {
            return eventList("", limit, orderBy);
        }

        /// <summary>
        /// Callback form of the first page with descending order.
        /// </summary>
        public void eventList(int limit, isCompleted isfinish)
        {
            eventList("", limit, "desc", isfinish);
        }

        public BackendReturnObject eventList(string offset, int limit = 10, string orderBy = "desc")
        {
            BackendReturnObject bro = new BackendReturnObject();
            // Without an access token no request is sent and the empty object from above is
            // returned.
            if (token.getAccessToken().Length > 0)
            {
                string requestUrl = urls.EVENT_LIST_GET;
                if (offset.Length > 0)
                {
                    // The offset has to be JSON text: LitJson's parser throws on anything else, so
                    // a malformed offset fails here before any request is sent.
                    JsonData firstKey = JsonMapper.ToObject(offset);

                    // With an offset the limit is always written and the offset is
                    // percent-escaped, e.g. limit 20 and offset {"a":1} give
                    // ?limit=20&firstKey=%7B%22a%22%3A1%7D.
                    requestUrl = this.urls.EVENT_LIST_GET + "?limit=" + limit + "&firstKey=" + Uri.EscapeDataString(offset);
                }
                else
                {
                    // Without an offset a limit of 10 adds no query, while any other value appends
                    // it, e.g. 5 gives ?limit=5.
                    if (limit == 10)
                        requestUrl = urls.EVENT_LIST_GET;
                    else
                        requestUrl = urls.EVENT_LIST_GET + "?limit=" + limit;
                }

                // The signature covers the address including its query string, so the query must
                // be final before this call.
                string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Get, requestUrl, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument arg = new RequestArgument();
                arg.Signature = signature;
                arg.InDate = indate;
                arg.OsVersion = osVersion;
                arg.RequestUrl = requestUrl;
                arg.DeviceModel = deviceModel;
                arg.ClientAppId = clientAppId;

                bro = GET(arg, token.getAccessToken());
            }
            return bro;
        }

        public void eventList(string offset, int limit, string orderBy, isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string requestUrl;

                if (offset.Length > 0)
                {
                    JsonData firstKey = JsonMapper.ToObject(offset);

                    requestUrl = this.urls.EVENT_LIST_GET + "?limit=" + limit + "&firstKey=" + Uri.EscapeDataString(offset);
                }
                else
                {
                    if (limit == 10)
                        requestUrl = urls.EVENT_LIST_GET;
                    else
                        requestUrl = urls.EVENT_LIST_GET + "?limit=" + limit;
                }

                string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Get, requestUrl, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument arg = new RequestArgument();
                arg.Signature = signature;
                arg.InDate = indate;
                arg.OsVersion = osVersion;
                arg.RequestUrl = requestUrl;
                arg.DeviceModel = deviceModel;
                arg.ClientAppId = clientAppId;

                OFO handler = new OFO(GET);
                handler.BeginInvoke(arg, token.getAccessToken(), ar =>
                {
                    resultCheck(ar, isfinish);

                }, null);
            }
            else
            {
                // No token: the callback runs at once on the calling thread with an empty result
                // and nothing is sent.
                isfinish(new BackendReturnObject());
            }
        }

        public BackendReturnObject eventOne(string inDate)
        {
            BackendReturnObject bro = new BackendReturnObject();
            // The gate reads the stored PlayerPrefs value, while the request sends
            // token.getAccessToken(); the two agree only while the shared Token still holds what
            // the constructor loaded.
            if (PlayerPrefs.GetString("access_token").Length > 0)
            {
                // inDate is appended after '/' without escaping, so it must already be valid in a
                // URL path.
                string requestUrl = urls.EVENT_ONE_GET + '/' + inDate;
                string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Get, requestUrl, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument arg = new RequestArgument();
                arg.Signature = signature;
                arg.InDate = indate;
                arg.OsVersion = osVersion;
                arg.RequestUrl = requestUrl;
                arg.DeviceModel = deviceModel;
                arg.ClientAppId = clientAppId;

                bro = GET(arg, token.getAccessToken());
            }
            return bro;
        }
        /// <summary>
        /// Unlike the blocking form, this overload checks no token and always sends the request.
        /// </summary>
        public void eventOne(string inDate, isCompleted isfinish)
        {
            string requestUrl = urls.EVENT_ONE_GET + '/' + inDate;
            string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Get, requestUrl, osVersion, deviceModel);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument arg = new RequestArgument();
            arg.Signature = signature;
            arg.InDate = indate;
            arg.OsVersion = osVersion;
            arg.RequestUrl = requestUrl;
            arg.DeviceModel = deviceModel;
            arg.ClientAppId = clientAppId;

            OFO handler = new OFO(GET);
            handler.BeginInvoke(arg, token.getAccessToken(), ar =>
            {
                resultCheck(ar, isfinish);

            }, null);
        }
    }
}
