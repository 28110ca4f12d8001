/*
 * Reads ranking data from the backend: the list of rankings, one ranking by its uuid, and the
 * caller's own position within a ranking. Each of the three queries has a blocking form that
 * returns a BackendReturnObject and a callback form, and all six check the shared token's access
 * token first. Each builds the address, signs it with the OAUTH signer, stamps local time, fills a
 * RequestArgument and sends a GET with the access token. Without a token, blocking forms return an
 * empty BackendReturnObject and callback forms call their callback with one immediately.
 * Otherwise, callback forms run GET through an OFO delegate's BeginInvoke and pass the async
 * result to resultCheck.
 */
using BackEnd;
using BackEnd.Value;
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using static BackEnd.FinishChecker;

namespace BackEnd
{
    public class _Rank : ServerNetWork
    {
        private OAUTH backOAuth;
        private URLS urls;
        private BackEnd.Value.Token token;
        private string clientAppId;
        private string osVersion;
        private string deviceModel;
        private string accessToken;

        /// <summary>
        /// Loads the stored "access_token" into the shared Token, which every method here reads
        /// before sending.
        /// </summary>
        public _Rank(Token token, string clientAppId, string appSignatureKey, string osVersion, string deviceModel, URLS url)
        {

            this.clientAppId = clientAppId;
            this.deviceModel = deviceModel;
            this.osVersion = osVersion;

            backOAuth = OAUTH.Initialize(appSignatureKey);
            this.urls = url; ;

            this.token = token;
            token.setAccessToken(PlayerPrefs.GetString("access_token"));
        }
        public BackendReturnObject rankList()
        {
            BackendReturnObject bro = new BackendReturnObject();
            // An empty access token skips the request, leaving the empty object created above as
            // the result.
            if (token.getAccessToken().Length > 0)
            {
                string requestUrl = urls.RANK_LIST_GET;
                string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Get, requestUrl, osVersion, deviceModel);

                // Local time with a literal GMT and the UTC offset, e.g. offset +09:00 ends the
                // string with "GMT+09:00".
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument arg = new RequestArgument();
                arg.Signature = signature;
                arg.InDate = indate;
                arg.OsVersion = osVersion;
                arg.RequestUrl = requestUrl;
                arg.DeviceModel = deviceModel;
                arg.ClientAppId = clientAppId;

                // Blocks until GET returns; the access token is read now, so a refreshed token on
                // the shared Token is used.
                bro = GET(arg, token.getAccessToken());
            }

            return bro;
        }

        public void rankList(isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string requestUrl = urls.RANK_LIST_GET;
                string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Get, requestUrl, osVersion, deviceModel);

                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument arg = new RequestArgument();
                arg.Signature = signature;
                arg.InDate = indate;
                arg.OsVersion = osVersion;
                arg.RequestUrl = requestUrl;
                arg.DeviceModel = deviceModel;
                arg.ClientAppId = clientAppId;

                // BeginInvoke runs GET on a thread-pool thread and this method returns at once;
                // the lambda passes the async result and the callback to resultCheck.
                OFO handler = new OFO(GET);
                handler.BeginInvoke(arg, token.getAccessToken(), ar =>
                {
                    resultCheck(ar, isfinish);

                }, null);
            }
            else
            {
                // Without a token the callback runs synchronously on the caller's thread with an
                // empty result.
                isfinish(new BackendReturnObject());
            }
        }

        public BackendReturnObject rankOne(string rankUuid)
        {
            BackendReturnObject bro = new BackendReturnObject();
            if (token.getAccessToken().Length > 0)
            {
                // rankUuid is joined to the base address with no separator, unlike eventOne which
                // inserts '/', and is not escaped.
                string requestUrl = urls.RANK_ONE_GET + rankUuid;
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

        public void rankOne(string rankUuid, isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string requestUrl = urls.RANK_ONE_GET + rankUuid;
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
                isfinish(new BackendReturnObject());
            }
        }

        public BackendReturnObject getMyRank(string rankUuid, int gap = 1)
        {
            BackendReturnObject bro = new BackendReturnObject();
            if (token.getAccessToken().Length > 0)
            {
                // The gap goes into the signed query, e.g. rankUuid "abc" with gap 2 gives
                // RANK_ONE_GET + "abc/gamer?gap=2"; the default gap is 1.
                string requestUrl = urls.RANK_ONE_GET + rankUuid + "/gamer?gap=" + gap;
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
        /// Callback form of getMyRank; gap has no default here, so callers must pass it.
        /// </summary>
        public void getMyRank(string rankUuid, int gap, isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                // Same address as the blocking form, so both sign and request identical URLs for
                // equal arguments.
                string requestUrl = urls.RANK_ONE_GET + rankUuid + "/gamer?gap=" + gap;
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
                // No token: the callback fires at once with an empty result and no request is
                // made.
                isfinish(new BackendReturnObject());
            }
        }
    }
}
