/*
 * Sends Google Play purchase receipts to the backend's receipt endpoint. The store receipt string
 * is unwrapped through three nested JSON layers into GooglePurchase, PayloadData and JsonData. The
 * innermost product id and purchase token, together with a caller-supplied description, become a
 * signed POST. A blocking overload and a callback overload share this path. Both need the Token's
 * access token, which the constructor reloads from PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using System.Collections.Generic;
using System.Text;
using BackEnd.Value;

namespace BackEnd
{
    public class _Receipt : ServerNetWork
    {
        private OAUTH backOAuth;
        private URLS urls;
        private Token token;

        private string clientAppId;
        private string osVersion;
        private string deviceModel;
        public _Receipt(Token token, string clientAppId, string appSignatureKey, string osVersion, string deviceModel, URLS url)
        {
            this.clientAppId = clientAppId;
            this.deviceModel = deviceModel;
            this.osVersion = osVersion;
            // Signing helper built from the app signature key; it produces the Signature for every
            // request this class sends.
            backOAuth = OAUTH.Initialize(appSignatureKey);
            urls = url;
            this.token = token;
            // Same reload as the other request classes: an empty stored value makes both methods
            // skip the request entirely.
            this.token.setAccessToken(PlayerPrefs.GetString("access_token"));
        }

        public BackendReturnObject isValidateGooglePurchase(string json, string receiptDescription)
        {
            BackendReturnObject result = new BackendReturnObject();
            if (token.getAccessToken().Length > 0)
            {
                string url = urls.RECEIPT_URL;
                // Turns every single quote into a double quote so that JsonUtility, which only
                // reads double-quoted JSON, can parse the receipt string.
                string result2 = json.Replace("'", "\"");

                // Parses all three layers in one call; only PayloadData.JsonData is read
                // afterwards.
                GooglePurchase googlePurchase = GooglePurchase.FromJson(result2);

                Param param4 = new Param();
                param4.Add("productId", googlePurchase.PayloadData.JsonData.productId);    // 구글 상품 인덱스
                param4.Add("token", googlePurchase.PayloadData.JsonData.purchaseToken);    // 구글 결제 ID
                param4.Add("details", receiptDescription);

                // The same sorted list is passed to GenerateSignature and placed in req.List, so
                // the signed parameters and the sent ones are identical in keys, values and order.
                SortedList param4_list = param4.GetValue();
                string signature = backOAuth.GenerateSignature("POST", url, param4_list, osVersion, deviceModel);
                // Local time stamp in the same format used for InDate elsewhere; it is not taken
                // from the receipt's TransactionID field.
                string transactionId = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = transactionId;
                req.OsVersion = osVersion;
                req.List = param4_list;
                req.RequestUrl = url;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;
                // Blocks the calling thread until the inherited POST returns the server's answer.
                result = POST(req, token.getAccessToken());
            }

            return result;
        }

        public void isValidateGooglePurchase(string json, string receiptDescription, FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string url = urls.RECEIPT_URL;
                string result2 = json.Replace("'", "\"");
                GooglePurchase googlePurchase = GooglePurchase.FromJson(result2);

                Param param4 = new Param();
                param4.Add("productId", googlePurchase.PayloadData.JsonData.productId);    // 구글 상품 인덱스
                param4.Add("token", googlePurchase.PayloadData.JsonData.purchaseToken);    // 구글 결제 ID
                param4.Add("details", receiptDescription);

                SortedList param4_list = param4.GetValue();
                string signature = backOAuth.GenerateSignature("POST", url, param4_list, osVersion, deviceModel);
                string transactionId = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = transactionId;
                req.List = param4_list;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;
                ResultDelegate dlg = new ResultDelegate(POST);
                // POST runs on a thread-pool thread; when it completes, resultCheck receives the
                // IAsyncResult and isfinish. Unlike the blocking overload, nothing is returned
                // here.
                dlg.BeginInvoke(req, token.getAccessToken(), ar => resultCheck(ar, isfinish), null);
            }
            else
            {
                // No token: the callback is invoked immediately on this thread with an empty
                // result.
                isfinish(new BackendReturnObject());
            }
        }
        /// <summary>
        /// Innermost receipt layer; of its fields, only productId and purchaseToken are read when
        /// building the request.
        /// </summary>
        [Serializable]
        public class JsonData
        {
            public string orderId;
            public string packageName;
            public string productId;
            public long purchaseTime;
            public int purchaseState;
            public string purchaseToken;
        }
        [Serializable]
        public class PayloadData
        {
            public JsonData JsonData;
            public string signature;
            public string json;

            /// <summary>
            /// The payload's json field is a string that itself holds JSON, so it is parsed a
            /// second time into JsonData, overwriting whatever the first pass set.
            /// </summary>
            public static PayloadData FromJson(string json)
            {
                PayloadData Value = JsonUtility.FromJson<PayloadData>(json);
                Value.JsonData = JsonUtility.FromJson<JsonData>(Value.json);
                return Value;
            }
        }
        [Serializable]
        public class GooglePurchase
        {
            public PayloadData PayloadData;
            public string Store;
            public string TransactionID;
            public string Payload;

            /// <summary>
            /// Payload arrives as a JSON string rather than a nested object, so after the outer
            /// parse it is handed to PayloadData.FromJson for the next layer.
            /// </summary>
            public static GooglePurchase FromJson(string json)
            {
                GooglePurchase Value = JsonUtility.FromJson<GooglePurchase>(json);
                Value.PayloadData = PayloadData.FromJson(Value.Payload);
                return Value;
            }
        }
    }
}
