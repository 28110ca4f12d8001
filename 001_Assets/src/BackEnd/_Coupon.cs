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
        private OAUTH backOAuth;
        private URLS urls;
        private BackEnd.Value.Token token;
        private string clientAppId;
        private string osVersion;
        private string deviceModel;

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
            BackendReturnObject bro = new BackendReturnObject();

            string _requestUrl = urls.COUPON_USE;
            string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Get, _requestUrl, osVersion, deviceModel);

            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument arg = new RequestArgument();
            arg.Signature = signature;
            arg.InDate = indate;
            arg.OsVersion = osVersion;
            arg.RequestUrl = _requestUrl;
            arg.DeviceModel = deviceModel;
            arg.ClientAppId = clientAppId;

            bro = GET(arg, token.getAccessToken());
            return bro;
        }

        /// <summary>
        /// 발급된 쿠폰 사용하기
        /// </summary>
        /// <param name="id">쿠폰 Id</param>
        public BackendReturnObject couponUse(string id)
        {
            BackendReturnObject bro = new BackendReturnObject();

            string _requestUrl = urls.COUPON_USE;

            Param param = new Param();
            param.Add("id", id);

            System.Collections.SortedList insSourceSortedList = param.GetValue();

            string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Put, _requestUrl, insSourceSortedList, osVersion, deviceModel);
            string objInsJsonString = param.GetJson();
            var data = Encoding.UTF8.GetBytes(objInsJsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument arg = new RequestArgument();
            arg.Signature = signature;
            arg.InDate = indate;
            arg.OsVersion = osVersion;
            arg.RequestUrl = _requestUrl;
            arg.Bytes = data;
            arg.DeviceModel = deviceModel;
            arg.ClientAppId = clientAppId;

            bro = PUT(arg, token.getAccessToken());
            return bro;
        }

        /// <summary>
        /// 사용 가능한 쿠폰 리스트 가져오기
        /// </summary>
        public void couponList(isCompleted isfinish)
        {

            string _requestUrl = urls.COUPON_USE;
            string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Get, _requestUrl, osVersion, deviceModel);

            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument arg = new RequestArgument();
            arg.Signature = signature;
            arg.InDate = indate;
            arg.OsVersion = osVersion;
            arg.RequestUrl = _requestUrl;
            arg.DeviceModel = deviceModel;
            arg.ClientAppId = clientAppId;

            Func<RequestArgument, string, BackendReturnObject> dele = GET;
            OFO handler = new OFO(dele.Invoke);
            IAsyncResult aresult = handler.BeginInvoke(arg, token.getAccessToken(), ar =>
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

            string _requestUrl = urls.COUPON_USE;

            Param param = new Param();
            param.Add("id", id);

            System.Collections.SortedList insSourceSortedList = param.GetValue();

            string signature = backOAuth.GenerateSignature(WebRequestMethods.Http.Put, _requestUrl, insSourceSortedList, osVersion, deviceModel);
            string objInsJsonString = param.GetJson();
            var data = Encoding.UTF8.GetBytes(objInsJsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument arg = new RequestArgument();
            arg.Signature = signature;
            arg.InDate = indate;
            arg.OsVersion = osVersion;
            arg.RequestUrl = _requestUrl;
            arg.Bytes = data;
            arg.DeviceModel = deviceModel;
            arg.ClientAppId = clientAppId;

            Func<RequestArgument, string, BackendReturnObject> dele = PUT;
            OFO handler = new OFO(dele.Invoke);
            IAsyncResult aresult = handler.BeginInvoke(arg, token.getAccessToken(), ar =>
            {
                resultCheck(ar, isfinish);

            }, null);
        }
    }
}
