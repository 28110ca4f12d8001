/*
 * Sends coupon requests to the backend, signed for this app and device. Each method takes the
 * COUPON_USE address and signs the HTTP verb, address, OS version and device model (plus the
 * sorted body fields for PUT) with the OAUTH signer. It then stamps a local time string, fills a
 * RequestArgument and passes it with the shared token's access token to the inherited GET or PUT.
 * Overloads without a callback block and return the BackendReturnObject; callback overloads start
 * the same call through an OFO delegate's BeginInvoke and hand its async result to resultCheck.
 * The constructor loads the stored access token into the shared Token.
 */
using BackEnd;
using BackEnd.Value;
using LitJson;
using System;
using System.Net;
using System.Text;
using UnityEngine;
using static BackEnd.FinishChecker;

namespace BackEnd
{
    public class _Coupon : ServerNetWork
    {
        /// <summary>
        /// Signer built once from the app signature key; every request signature in this class
        /// comes from it.
        /// </summary>
        private OAUTH backOAuth;
        private URLS urls;
        private BackEnd.Value.Token token;
        private string clientAppId;
        private string osVersion;
        private string deviceModel;

        /// <summary>
        /// Overwrites the shared Token's access token with the value stored under "access_token";
        /// PlayerPrefs returns an empty string when that key is absent.
        /// </summary>
        public _Coupon(Token token, string clientAppId, string appSignatureKey, string osVersion, string deviceModel, URLS url)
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
        /// 사용 가능한 쿠폰 리스트 가져오기
        /// </summary>
        public BackendReturnObject couponList()
        {
            string requestUrl = urls.COUPON_USE;
            string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Get, requestUrl, osVersion, deviceModel);

            // Local time with a literal GMT and the UTC offset, so a device at offset +09:00
            // produces a string ending in "GMT+09:00".
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument arg = new RequestArgument();
            arg.Signature = signature;
            arg.InDate = indate;
            arg.OsVersion = osVersion;
            arg.RequestUrl = requestUrl;
            arg.DeviceModel = deviceModel;
            arg.ClientAppId = clientAppId;

            // The access token is read at call time, so a later update to the shared Token applies
            // to this request.
            return GET(arg, token.getAccessToken());
        }

        /// <summary>
        /// 발급된 쿠폰 사용하기
        /// </summary>
        /// <param name="id">쿠폰 Id</param>
        public BackendReturnObject couponUse(string id)
        {
            string requestUrl = urls.COUPON_USE;

            Param param = new Param();
            param.Add("id", id);

            // The sorted field list feeds the signature while the JSON from the same Param becomes
            // the body, so both describe the same id.
            System.Collections.SortedList list = param.GetValue();

            string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Put, requestUrl, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            var data = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument arg = new RequestArgument();
            arg.Signature = signature;
            arg.InDate = indate;
            arg.OsVersion = osVersion;
            arg.RequestUrl = requestUrl;
            arg.Bytes = data;
            arg.DeviceModel = deviceModel;
            arg.ClientAppId = clientAppId;

            return PUT(arg, token.getAccessToken());
        }

        /// <summary>
        /// 사용 가능한 쿠폰 리스트 가져오기
        /// </summary>
        public void couponList(isCompleted isfinish)
        {

            string requestUrl = urls.COUPON_USE;
            string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Get, requestUrl, osVersion, deviceModel);

            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument arg = new RequestArgument();
            arg.Signature = signature;
            arg.InDate = indate;
            arg.OsVersion = osVersion;
            arg.RequestUrl = requestUrl;
            arg.DeviceModel = deviceModel;
            arg.ClientAppId = clientAppId;

            // BeginInvoke runs GET on a thread-pool thread and this method returns at once; the
            // lambda receives the async result there and passes it to resultCheck with the
            // callback.
            OFO handler = new OFO(GET);
            handler.BeginInvoke(arg, token.getAccessToken(), ar =>
            {
                resultCheck(ar, isfinish);

            }, null);
        }

        /// <summary>
        /// 발급된 쿠폰 사용하기
        /// </summary>
        /// <param name="id">쿠폰 Id</param>
        /// <param name="isfinish">쿠폰 사용 콜백</param>
        public void couponUse(string id, isCompleted isfinish)
        {

            string requestUrl = urls.COUPON_USE;

            Param param = new Param();
            param.Add("id", id);

            System.Collections.SortedList list = param.GetValue();

            string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Put, requestUrl, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            var data = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument arg = new RequestArgument();
            arg.Signature = signature;
            arg.InDate = indate;
            arg.OsVersion = osVersion;
            arg.RequestUrl = requestUrl;
            arg.Bytes = data;
            arg.DeviceModel = deviceModel;
            arg.ClientAppId = clientAppId;

            // Same asynchronous pattern as the list overload, with PUT and the JSON body.
            OFO handler = new OFO(PUT);
            handler.BeginInvoke(arg, token.getAccessToken(), ar =>
            {
                resultCheck(ar, isfinish);

            }, null);
        }
    }
}
