/*
 * Wraps the backend's room endpoints. It can list rooms; read, create, update or delete one room;
 * and join or leave a room's user list. Each operation comes in two forms: a blocking method that
 * returns the server's BackendReturnObject, and a callback method that runs the same request on a
 * delegate's background thread and reports through resultCheck to the caller's isCompleted
 * handler. Each builds its URL from ROOM_URL plus an optional room id. It then signs the HTTP
 * method, the URL, any parameters and the device data with the OAUTH helper, stamps local time,
 * and sends through the inherited GET, POST, PUT or DELETE. Nothing is sent while the Token holds
 * no access token.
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
    public class _Room : ServerNetWork
    {
        /// <summary>
        /// Signing helper built from the app signature key; every Signature below comes from it.
        /// </summary>
        private OAUTH backOAuth;
        private URLS urls;
        private Token token;

        private string clientAppId;
        private string osVersion;
        private string deviceModel;
        private string accessToken;

        public _Room(Token token, string clientAppId, string appSignatureKey, string osVersion, string deviceModel, URLS url)
        {
            this.clientAppId = clientAppId;
            this.deviceModel = deviceModel;
            this.osVersion = osVersion;
            this.backOAuth = OAUTH.Initialize(appSignatureKey);
            this.urls = url;
            this.token = token;
            // Overwrites the Token's access token with the one stored in PlayerPrefs; an empty
            // string there makes every method below return or report an empty result without
            // contacting the server.
            this.token.setAccessToken(PlayerPrefs.GetString("access_token"));
        }

        // 검색
        public BackendReturnObject getRommList()
        {
            BackendReturnObject result = new BackendReturnObject();
            // The token is read again at each call and again when sending, so a token set on the
            // shared Token after construction is still used.
            if (token.getAccessToken().Length > 0)
            {
                string url = urls.ROOM_URL;
                // GET requests sign only method, URL and device data, since they carry no
                // parameter list.
                string signature = backOAuth.GenerateSignature("GET", url, osVersion, deviceModel);
                // Local time with a literal GMT and the zone offset, sent as the request's InDate.
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                // Blocks the calling thread until the inherited GET returns.
                result = GET(req, token.getAccessToken());
            }
            return result;
        }

        public void getRommList(FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string url = urls.ROOM_URL;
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
                // BeginInvoke runs GET on a thread-pool thread; when it finishes, the lambda
                // passes the IAsyncResult and isfinish to resultCheck. The caller gets nothing
                // back directly.
                dlg.BeginInvoke(req, token.getAccessToken(), ar => resultCheck(ar, isfinish), null);
            }
            else
            {
                // No token: isfinish runs right away on the calling thread with an empty result.
                isfinish(new BackendReturnObject());
            }
        }
        // 검색

        // 놀이방 찾기
        public BackendReturnObject getRoom(string roomId)
        {
            BackendReturnObject result = new BackendReturnObject();
            if (token.getAccessToken().Length > 0)
            {
                // roomId is appended as-is, e.g. "r1" gives ROOM_URL + "/r1"; the same string is
                // signed and sent, so any change to the URL has to happen before
                // GenerateSignature.
                string url = urls.ROOM_URL + "/" + roomId;
                string signature = backOAuth.GenerateSignature("GET", url, osVersion, deviceModel);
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

        public void getRoom(string roomId, FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string url = urls.ROOM_URL + "/" + roomId;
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
                // Background variant of the lookup above; the result reaches the caller only
                // through isfinish.
                dlg.BeginInvoke(req, token.getAccessToken(), ar => resultCheck(ar, isfinish), null);
            }
            else
            {
                isfinish(new BackendReturnObject());
            }
        }
        // 놀이방 찾기

        // 놀이방 제거
        public BackendReturnObject deleteRoom(string roomId)
        {
            BackendReturnObject result = new BackendReturnObject();
            if (token.getAccessToken().Length > 0)
            {
                string url = urls.ROOM_URL + "/" + roomId;
                // Same URL as getRoom, but signed as DELETE, so the method name given to the
                // signature matches the verb the request is sent with.
                string signature = backOAuth.GenerateSignature("DELETE", url, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;
                // Blocks until the inherited DELETE returns.
                result = DELETE(req, token.getAccessToken());
            }

            return result;
        }

        public void deleteRoom(string roomId, FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string url = urls.ROOM_URL + "/" + roomId;
                string signature = backOAuth.GenerateSignature("DELETE", url, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                ResultDelegate dlg = new ResultDelegate(DELETE);
                dlg.BeginInvoke(req, token.getAccessToken(), ar => resultCheck(ar, isfinish), null);
            }
            else
            {
                // No token: isfinish is called at once with an empty result.
                isfinish(new BackendReturnObject());
            }
        }
        // 놀이방 제거

        // 놀이방 생성
        public BackendReturnObject createRoom(string title, string state, string gameInfo)
        {
            BackendReturnObject result = new BackendReturnObject();
            if (token.getAccessToken().Length > 0)
            {
                // Creation posts to the collection URL itself, with no room id.
                string url = urls.ROOM_URL;

                Param param = new Param();
                param.Add("title", title);
                param.Add("state", state);
                param.Add("gameInfo", gameInfo);
                // The three fields become a sorted list that is both signed and sent in req.List,
                // so signature and body share the same keys and order.
                SortedList list = param.GetValue();

                string signature = backOAuth.GenerateSignature("POST", url, list, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.List = list;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                // Blocks until the inherited POST returns the server's answer.
                result = POST(req, token.getAccessToken());
            }

            return result;
        }

        public void createRoom(string title, string state, string gameInfo, FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string url = urls.ROOM_URL;

                Param param = new Param();
                param.Add("title", title);
                param.Add("state", state);
                param.Add("gameInfo", gameInfo);
                SortedList list = param.GetValue();

                string signature = backOAuth.GenerateSignature("POST", url, list, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                // The delegate is created before the request is filled in; this order has no
                // effect, because nothing runs until BeginInvoke.
                ResultDelegate dlg = new ResultDelegate(POST);
                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.List = list;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                // Background send; the outcome reaches the caller only through isfinish.
                dlg.BeginInvoke(req, token.getAccessToken(), ar => resultCheck(ar, isfinish), null);
            }
            else
            {
                isfinish(new BackendReturnObject());
            }
        }
        // 놀이방 생성

        // 놀이방 참여
        public BackendReturnObject joinRoom(string roomId)
        {
            BackendReturnObject result = new BackendReturnObject();
            if (token.getAccessToken().Length > 0)
            {
                // Joining posts to the room's user sub-resource, e.g. roomId "r1" gives ROOM_URL +
                // "/r1/user".
                string url = urls.ROOM_URL + "/" + roomId + "/user";

                Param param = new Param();
                // Joining carries no fields, yet an empty Param is still turned into a list, so
                // the POST signature and the body use the same empty parameter set.
                SortedList list = param.GetValue();

                string signature = backOAuth.GenerateSignature("POST", url, list, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.List = list;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                result = POST(req, token.getAccessToken());
            }

            return result;
        }

        public void joinRoom(string roomId, FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                // Same user sub-resource URL as the blocking joinRoom.
                string url = urls.ROOM_URL + "/" + roomId + "/user";

                Param param = new Param();
                SortedList list = param.GetValue();

                string signature = backOAuth.GenerateSignature("POST", url, list, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.List = list;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                ResultDelegate dlg = new ResultDelegate(POST);
                // POST runs on a thread-pool thread and reports through resultCheck to isfinish.
                dlg.BeginInvoke(req, token.getAccessToken(), ar => resultCheck(ar, isfinish), null);
            }
            else
            {
                isfinish(new BackendReturnObject());
            }
        }
        // 놀이방 참여

        // 놀이방 나가기
        public BackendReturnObject exitRoom(string roomId)
        {
            BackendReturnObject result = new BackendReturnObject();
            if (token.getAccessToken().Length > 0)
            {
                // Leaving sends a DELETE to the same /user sub-resource that joinRoom posts to,
                // and carries no parameters.
                string url = urls.ROOM_URL + "/" + roomId + "/user";

                string signature = backOAuth.GenerateSignature("DELETE", url, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                // Blocks until the inherited DELETE returns.
                result = DELETE(req, token.getAccessToken());
            }

            return result;
        }

        public void exitRoom(string roomId, FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string url = urls.ROOM_URL + "/" + roomId + "/user";

                string signature = backOAuth.GenerateSignature("DELETE", url, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                ResultDelegate dlg = new ResultDelegate(DELETE);
                // DELETE runs in the background; completion goes through resultCheck to isfinish.
                dlg.BeginInvoke(req, token.getAccessToken(), ar => resultCheck(ar, isfinish), null);
            }
            else
            {
                isfinish(new BackendReturnObject());
            }
        }
        // 놀이방 나가기

        /// <summary>
        /// 방 정보 변경
        /// </summary>
        public BackendReturnObject updateRoom(string roomId, string title = "", string state = "", string gameInfo = "")
        {
            // Omitted fields default to empty strings, and all three are still passed to
            // Param.Add, with no check on which ones the caller actually set.
            BackendReturnObject result = new BackendReturnObject();
            if (token.getAccessToken().Length > 0)
            {
                string url = urls.ROOM_URL + "/" + roomId;

                Param param = new Param();
                param.Add("title", title);
                param.Add("state", state);
                param.Add("gameInfo", gameInfo);
                SortedList list = param.GetValue();

                // The sorted list is signed, but unlike in the POST methods it is not sent; the
                // body is built separately below.
                string signature = backOAuth.GenerateSignature("PUT", url, list, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
                // The body is the JSON from Param.GetJson, encoded as UTF-8 bytes and sent through
                // req.Bytes instead of req.List.
                string buffer = param.GetJson();
                byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(buffer);

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.Bytes = postBytes;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                // Blocks until the inherited PUT returns.
                result = PUT(req, token.getAccessToken());
            }

            return result;
        }

        /// <summary>
        /// Unlike the blocking overload, title, state and gameInfo have no defaults here, so
        /// callers must pass all three.
        /// </summary>
        public void updateRoom(string roomId, string title, string state, string gameInfo, FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string url = urls.ROOM_URL + "/" + roomId;

                Param param = new Param();
                param.Add("title", title);
                param.Add("state", state);
                param.Add("gameInfo", gameInfo);
                SortedList list = param.GetValue();

                // Signed as PUT over the same list, while the JSON bytes below carry the actual
                // body.
                string signature = backOAuth.GenerateSignature("PUT", url, list, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
                string buffer = param.GetJson();
                byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(buffer);

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = url;
                req.Bytes = postBytes;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                ResultDelegate dlg = new ResultDelegate(PUT);
                // PUT runs on a thread-pool thread; completion goes through resultCheck to
                // isfinish.
                dlg.BeginInvoke(req, token.getAccessToken(), ar => resultCheck(ar, isfinish), null);
            }
            else
            {
                // No token: isfinish is called immediately on the calling thread with an empty
                // result.
                isfinish(new BackendReturnObject());
            }
        }
    }
}
