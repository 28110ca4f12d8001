/*
 * Wraps the backend's member and token endpoints in one shared instance. Each request method fills
 * a Param with app, device and account fields, then signs the HTTP method, URL and sorted
 * parameters through OAUTH. It turns the same Param into a UTF-8 JSON body and sends a
 * RequestArgument through the inherited SIGNPOST, POST, PUT, GET or DELETE calls. Sign-up and
 * login results go through saveToken, which trades the returned code for tokens and writes them to
 * PlayerPrefs and to the shared token object. Later authenticated calls read their access token
 * from that object. Most calls have a blocking form and a callback form that runs the same request
 * through delegate BeginInvoke and hands the result to resultCheck or resultCheck2.
 */
using UnityEngine;
using System;
using System.Text;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using BackEnd;




namespace BackEnd
{
    public class Back_Member : ServerNetWork
    {
        /// <summary>
        /// Built once from appSignatureKey in the constructor and used to sign each outgoing
        /// request.
        /// </summary>
        private OAUTH backOAuth;
        private URLS urls;

        /// <summary>
        /// Token holder supplied by the caller. The constructor and saveToken overwrite its access
        /// and refresh tokens, and each authenticated request reads the access token from it at the
        /// moment the request is built.
        /// </summary>
        private BackEnd.Value.Token token;

        /// <summary>
        /// Created lazily by InitInstance; the constructor is private, so this is the only way to
        /// get an instance.
        /// </summary>
        private static Back_Member Instance;

        /// <summary>
        /// Lock object used only while the instance is being created.
        /// </summary>
        private static object syncRoot = new System.Object();

        private string clientAppId;
        private string packageName;
        private string appSignatureKey;
        private string os;
        private string osVersion;
        private string deviceModel;
        private string hashString;
        /// <summary>
        /// Passed to SIGNPOST where the other send calls take an access token. The constructor sets
        /// it to one of two one-letter values chosen by isDevelop.
        /// </summary>
        private string serverStatus = "";

        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the instance exists,
        /// and the second test inside the lock stops two threads that both saw null from building
        /// two instances. Arguments given after the first successful call are ignored, so the token
        /// holder, URL table and device data stay fixed for the life of the process.
        /// </summary>
        public static Back_Member InitInstance(BackEnd.Value.Token token, string clientAppId, string packageName, string appSignatureKey, string os, string osVersion, string deviceModel, string hashString, URLS url, bool isDevelop)
        {
            if (Instance == null)
            {
                lock (syncRoot)
                {
                    if (Instance == null)
                    {
                        Instance = new Back_Member(token, clientAppId, packageName, appSignatureKey, os, osVersion, deviceModel, hashString, url, isDevelop);
                    }
                }
            }
            return Instance;


        }
        private Back_Member(BackEnd.Value.Token token, string clientAppId, string packageName, string appSignatureKey, string os, string osVersion, string deviceModel, string hashString, URLS url, bool isDevelop)
        {
            this.clientAppId = clientAppId;
            this.packageName = packageName;
            this.appSignatureKey = appSignatureKey;
            this.os = os;
            this.osVersion = osVersion;
            this.deviceModel = deviceModel;
            this.hashString = hashString;

            this.token = token;
            // Restores the tokens that saveToken wrote under these same PlayerPrefs keys, so Login
            // can refresh them without a new sign-up.
            token.setAccessToken(PlayerPrefs.GetString("access_token"));
            token.setRefreshToken(PlayerPrefs.GetString("refresh_token"));

            if (isDevelop == true)
            {
                /// 개발서버로 접속
                serverStatus = "t";
            }
            else
            {
                /// 라이브서버로 접속
                serverStatus = "l";
            }

            // The signing key is fixed here, and every GenerateSignature call in this class relies
            // on it.
            backOAuth = OAUTH.Initialize(this.appSignatureKey);
            urls = url;
        }

        /// <summary>
        /// Only a 200 or 201 result is treated as carrying an authorization code. Its return value
        /// is sent synchronously to generateToken, and the tokens read from that reply are written
        /// to PlayerPrefs and copied into the shared token. The caller then gets the token reply,
        /// not the original one. Any other status, including a null one, returns the input
        /// untouched and leaves the stored tokens as they were.
        /// </summary>
        public BackendReturnObject saveToken(BackendReturnObject result)
        {
            switch (result.GetStatusCode())
            {
                case "200":
                case "201":
                    {
                        // From here on BRO is the second, token reply; the original sign-in result
                        // is dropped.
                        BackendReturnObject BRO = generateToken(result.GetReturnValue());

                        PlayerPrefs.SetString("access_token", BRO.getAccessToken());
                        PlayerPrefs.SetString("refresh_token", BRO.getrefreshToken());
                        token.setAccessToken(BRO.getAccessToken());
                        token.setRefreshToken(BRO.getrefreshToken());
                        // Save writes PlayerPrefs to disk now instead of waiting for the
                        // application to quit, so the new tokens are kept even if the app stops
                        // abruptly.
                        PlayerPrefs.Save();

                        return BRO;
                    }
                default:
                    {
                        return result;
                    }
            }
        }
        /// <summary>
        /// Callback form of SignUp. It builds the same signed request on the calling thread and
        /// then sends it asynchronously, so this method returns before the server answers.
        /// </summary>
        public void SignUp(string accessToken, string type, string etc, FinishChecker.isCompleted isfinish)
        {
            Param param = new Param();
            param.Add("app_id", packageName);
            param.Add("access_token", accessToken);
            param.Add("os", os);
            param.Add("os_version", osVersion);
            param.Add("google_hash", hashString);
            param.Add("device", deviceModel);
            param.Add("type", type);
            param.Add("etc", etc);
            SortedList list = param.GetValue();
            // The signature covers the method, URL and the sorted list taken from the same Param
            // that becomes the JSON body. A field therefore has to be added before this point to
            // be both signed and sent.
            string signature = backOAuth.GenerateSignature("POST", urls.FEDERATION_URL, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            // Request time in local time with its offset appended. In a UTC+09:00 zone, a request
            // made at 13:05:00 local ends in "13:05:00 GMT+09:00".
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.FEDERATION_URL;
            req.Bytes = bytes;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            // OFO matches SIGNPOST's (request, string) shape; delegate BeginInvoke runs it on a
            // thread-pool thread.
            FinishChecker.OFO func = this.SIGNPOST;
            // SIGNPOST is given serverStatus, while POST, PUT, GET and DELETE are given the access
            // token.
            func.BeginInvoke(req, serverStatus, delegate (IAsyncResult ar)
            {
                // On completion, saveToken runs first, including its extra token request on
                // success, and isfinish then receives whatever saveToken returns.
                resultCheck(ar, BRO => isfinish(saveToken(BRO)));
            }, null);
        }
        /// <summary>
        /// Blocking form of SignUp, sent on the calling thread. On a 200 or 201 it also makes the
        /// token request before returning. etc defaults to empty and is still sent as a field.
        /// </summary>
        public BackendReturnObject SignUp(string accessToken, string type, string etc = "")
        {
            Param param = new Param();
            param.Add("app_id", packageName);
            param.Add("access_token", accessToken);
            param.Add("os", os);
            param.Add("os_version", osVersion);
            param.Add("google_hash", hashString);
            param.Add("device", deviceModel);
            param.Add("type", type);
            param.Add("etc", etc);
            SortedList list = param.GetValue();
            string signature = backOAuth.GenerateSignature("POST", urls.FEDERATION_URL, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.FEDERATION_URL;
            req.Bytes = bytes;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            BackendReturnObject BRO = this.SIGNPOST(req, serverStatus);
            return saveToken(BRO);
        }
        /// <summary>
        /// Registers with a custom id and password instead of an external access token. type is
        /// fixed to "customSignUp", no access_token field is sent, and the result goes through
        /// saveToken, so success stores fresh tokens.
        /// </summary>
        public BackendReturnObject customSignUp(string id, string password, string etc = "")
        {
            Param param = new Param();
            param.Add("app_id", packageName);
            param.Add("os", os);
            param.Add("os_version", osVersion);
            param.Add("google_hash", hashString);
            param.Add("device", deviceModel);
            param.Add("type", "customSignUp");
            param.Add("etc", etc);
            param.Add("customGamerId", id);
            param.Add("customGamerPassword", password);

            SortedList list = param.GetValue();
            string signature = backOAuth.GenerateSignature("POST", urls.FEDERATION_URL, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.FEDERATION_URL;
            req.Bytes = bytes;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            BackendReturnObject BRO = this.SIGNPOST(req, serverStatus);

            return saveToken(BRO);
        }
        /// <summary>
        /// Callback form of customSignUp with the same fields. Tokens are saved in the completion
        /// callback before isfinish runs.
        /// </summary>
        public void customSignUp(string id, string password, string etc, FinishChecker.isCompleted isfinish)
        {
            Param param = new Param();
            param.Add("app_id", packageName);
            param.Add("os", os);
            param.Add("os_version", osVersion);
            param.Add("google_hash", hashString);
            param.Add("device", deviceModel);
            param.Add("type", "customSignUp");
            param.Add("etc", etc);
            param.Add("customGamerId", id);
            param.Add("customGamerPassword", password);

            SortedList list = param.GetValue();
            string signature = backOAuth.GenerateSignature("POST", urls.FEDERATION_URL, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.FEDERATION_URL;
            req.Bytes = bytes;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            FinishChecker.OFO func = this.SIGNPOST;
            func.BeginInvoke(req, serverStatus, delegate (IAsyncResult ar)
            {
                resultCheck(ar, BRO => isfinish(saveToken(BRO)));
            }, null);
        }
        /// <summary>
        /// Refreshes with the stored access and refresh tokens and passes the result to saveToken.
        /// On 200 or 201 the refresh reply's return value is sent on as an authorization code, and
        /// the tokens from that second call replace the stored ones.
        /// </summary>
        public BackendReturnObject Login()
        {
            BackendReturnObject result = regenerateToken(token.getAccessToken(), token.getrefreshToken());
            return saveToken(result);
        }
        /// <summary>
        /// Same fields as customSignUp except type "customLogin" and an etc that is always empty.
        /// The completion path matches the callback SignUp, so tokens are saved before isfinish
        /// runs.
        /// </summary>
        public void customLogin(string id, string password, FinishChecker.isCompleted isfinish)
        {
            Param param = new Param();
            param.Add("app_id", packageName);
            param.Add("os", os);
            param.Add("os_version", osVersion);
            param.Add("google_hash", hashString);
            param.Add("device", deviceModel);
            param.Add("type", "customLogin");
            param.Add("etc", "");
            param.Add("customGamerId", id);
            param.Add("customGamerPassword", password);

            SortedList list = param.GetValue();
            string signature = backOAuth.GenerateSignature("POST", urls.FEDERATION_URL, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.FEDERATION_URL;
            req.Bytes = bytes;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            FinishChecker.OFO func = this.SIGNPOST;
            func.BeginInvoke(req, serverStatus, delegate (IAsyncResult ar)
            {
                resultCheck(ar, BRO => isfinish(saveToken(BRO)));
            }, null);
        }
        /// <summary>
        /// Blocking form of customLogin; the result goes through saveToken before it is returned.
        /// </summary>
        public BackendReturnObject customLogin(string id, string password)
        {
            Param param = new Param();
            param.Add("app_id", packageName);
            param.Add("os", os);
            param.Add("os_version", osVersion);
            param.Add("google_hash", hashString);
            param.Add("device", deviceModel);
            param.Add("type", "customLogin");
            param.Add("etc", "");
            param.Add("customGamerId", id);
            param.Add("customGamerPassword", password);

            SortedList list = param.GetValue();
            string signature = backOAuth.GenerateSignature("POST", urls.FEDERATION_URL, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.FEDERATION_URL;
            req.Bytes = bytes;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            BackendReturnObject BRO = this.SIGNPOST(req, serverStatus);
            return saveToken(BRO);

        }


        /// <summary>
        /// Exchanges an authorization code for tokens at TOKEN_GENERATE with grant_type
        /// authorization_code. It returns the raw reply and stores nothing itself; saveToken is
        /// what copies the tokens out.
        /// </summary>
        public BackendReturnObject generateToken(string authorization_code)
        {
            Param param = new Param();
            param.Add("app_id", packageName);
            param.Add("authorize_code", authorization_code);
            param.Add("grant_type", "authorization_code");
            param.Add("os", os);
            param.Add("os_version", osVersion);
            param.Add("google_hash", hashString);
            param.Add("device", deviceModel);

            SortedList list = param.GetValue();
            string signature = backOAuth.GenerateSignature("POST", urls.TOKEN_GENERATE, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.TOKEN_GENERATE;
            req.Bytes = bytes;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            return this.SIGNPOST(req, serverStatus);

        }
        /// <summary>
        /// Asks TOKEN_GENERATE for new tokens with grant_type refresh_token, sending both current
        /// tokens. Like generateToken it only returns the reply, and both Login forms pass that
        /// reply to saveToken.
        /// </summary>
        public BackendReturnObject regenerateToken(string access_token, string refresh_token)
        {
            Param param = new Param();
            param.Add("app_id", packageName);
            param.Add("access_token", access_token);
            param.Add("refresh_token", refresh_token);
            param.Add("grant_type", "refresh_token");
            param.Add("os", os);
            param.Add("os_version", osVersion);
            param.Add("google_hash", hashString);
            param.Add("device", deviceModel);

            SortedList list = param.GetValue();
            string signature = backOAuth.GenerateSignature("POST", urls.TOKEN_GENERATE, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.TOKEN_GENERATE;
            req.Bytes = bytes;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            return this.SIGNPOST(req, serverStatus);
        }


        /// <summary>
        /// Sends a push device token with a PUT to PUSH_DEVICETOKEN. The body holds only
        /// deviceToken, and the current access token passed to PUT authorizes the call.
        /// </summary>
        public BackendReturnObject PutDeviceToken(string deviceToken)
        {
            Param param = new Param();
            param.Add("deviceToken", deviceToken);

            SortedList list = param.GetValue();
            string signature = backOAuth.GenerateSignature("PUT", urls.PUSH_DEVICETOKEN, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.PUSH_DEVICETOKEN;
            req.Bytes = bytes;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            return PUT(req, token.getAccessToken());

        }

        /// <summary>
        /// DELETE to SIGNOUT_URL with no body. It uses the signature overload without a parameter
        /// list and leaves req.Bytes unset. The access token is its credential, and stored tokens
        /// are not cleared here.
        /// </summary>
        public BackendReturnObject SignOut()
        {
            string signature = backOAuth.GenerateSignature("DELETE", urls.SIGNOUT_URL, osVersion, deviceModel);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.SIGNOUT_URL;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            return DELETE(req, token.getAccessToken());

        }

        /// <summary>
        /// Posts the current access token to TOKEN_DELETE inside the signed body and sends it
        /// through DeleteToken, which takes no separate token argument. PlayerPrefs and the shared
        /// token are not changed here.
        /// </summary>
        public BackendReturnObject Logout()
        {
            Param param = new Param();
            param.Add("app_id", packageName);
            param.Add("os", os);
            param.Add("os_version", osVersion);
            param.Add("google_hash", hashString);
            param.Add("device", deviceModel);
            param.Add("access_token", token.getAccessToken());

            SortedList list = param.GetValue();
            string signature = backOAuth.GenerateSignature("POST", urls.TOKEN_DELETE, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.TOKEN_DELETE;
            req.Bytes = bytes;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            return DeleteToken(req);
        }

        /// <summary>
        /// Same call as CreateNickname, with the duplication flag and nickname forwarded unchanged.
        /// </summary>
        public BackendReturnObject updateNickname(bool duplication, string nickname)
        {
            return CreateNickname(duplication, nickname);
        }

        /// <summary>
        /// Without an access token nothing is sent and a blank BackendReturnObject comes back. Its
        /// status code is null, so IsSuccess on it reports false.
        /// </summary>
        public BackendReturnObject CreateNickname(bool duplication, string nickname)
        {
            BackendReturnObject BRO = new BackendReturnObject();
            if (token.getAccessToken().Length > 0)
            {
                Param param = new Param();
                // bool.ToString gives "True" or "False", and lowering it sends "true" or "false".
                param.Add("duplication", duplication.ToString().ToLower());
                param.Add("nickname", nickname);

                SortedList list = param.GetValue();

                string signature = backOAuth.GenerateSignature("POST", urls.NICKNAME_URL, list, osVersion, deviceModel);
                string jsonString = param.GetJson();
                byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = urls.NICKNAME_URL;
                // This request passes the sorted list through req.List rather than a byte body, so
                // POST receives the parameters in that form.
                req.List = list;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                return POST(req, token.getAccessToken());
            }

            return BRO;
        }

        /// <summary>
        /// Runs regenerateToken through the LOF delegate with the tokens read at call time, so
        /// token changes made after this point do not reach the request. The result passes through
        /// saveToken before isfinish, as in the blocking Login.
        /// </summary>
        public void Login(FinishChecker.isCompleted isfinish)
        {
            FinishChecker.LOF func = this.regenerateToken;
            func.BeginInvoke(token.getAccessToken(), token.getrefreshToken(), delegate (IAsyncResult ar)
            {
                resultCheck(ar, BRO => isfinish(saveToken(BRO)));
            }, null);
        }

        /// <summary>
        /// Same request as the blocking SignOut; the result goes to isfinish through resultCheck
        /// with no token handling.
        /// </summary>
        public void SignOut(FinishChecker.isCompleted isfinish)
        {
            string signature = backOAuth.GenerateSignature("DELETE", urls.SIGNOUT_URL, osVersion, deviceModel);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.SIGNOUT_URL;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            FinishChecker.OFO func = this.DELETE;
            func.BeginInvoke(req, token.getAccessToken(), delegate (IAsyncResult ar)
            {
                resultCheck(ar, isfinish);
            }, null);

        }

        /// <summary>
        /// DeleteToken takes only the request, so this uses the OFO2 delegate shape and
        /// resultCheck2 instead of OFO and resultCheck.
        /// </summary>
        public void Logout(FinishChecker.isCompleted isfinish)
        {
            Param param = new Param();
            param.Add("app_id", packageName);
            param.Add("os", os);
            param.Add("os_version", osVersion);
            param.Add("google_hash", hashString);
            param.Add("device", deviceModel);
            param.Add("access_token", token.getAccessToken());

            SortedList list = param.GetValue();
            string signature = backOAuth.GenerateSignature("POST", urls.TOKEN_DELETE, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.TOKEN_DELETE;
            req.Bytes = bytes;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            FinishChecker.OFO2 func = this.DeleteToken;
            func.BeginInvoke(req, delegate (IAsyncResult ar)
            {
                resultCheck2(ar, isfinish);
            }, null);
        }

        /// <summary>
        /// Same request as the blocking PutDeviceToken; isfinish gets the raw result.
        /// </summary>
        public void PutDeviceToken(string deviceToken, FinishChecker.isCompleted isfinish)
        {
            Param param = new Param();
            param.Add("deviceToken", deviceToken);

            SortedList list = param.GetValue();
            string signature = backOAuth.GenerateSignature("PUT", urls.PUSH_DEVICETOKEN, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.PUSH_DEVICETOKEN;
            req.Bytes = bytes;
            req.DeviceModel = deviceModel;
            req.ClientAppId = clientAppId;

            FinishChecker.OFO func = this.PUT;
            func.BeginInvoke(req, token.getAccessToken(), delegate (IAsyncResult ar)
            {
                resultCheck(ar, isfinish);
            }, null);
        }

        /// <summary>
        /// Forwards to the callback form of CreateNickname unchanged.
        /// </summary>
        public void updateNickname(bool duplication, string nickname, FinishChecker.isCompleted isfinish)
        {
            CreateNickname(duplication, nickname, isfinish);
        }

        /// <summary>
        /// Without an access token, isfinish is called at once on the calling thread with a blank
        /// result and no request is made. With a token, the POST runs through BeginInvoke and
        /// resultCheck.
        /// </summary>
        public void CreateNickname(bool duplication, string nickname, FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                Param param = new Param();
                param.Add("duplication", duplication.ToString().ToLower());
                param.Add("nickname", nickname);

                SortedList list = param.GetValue();

                string signature = backOAuth.GenerateSignature("POST", urls.NICKNAME_URL, list, osVersion, deviceModel);
                string jsonString = param.GetJson();
                byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = urls.NICKNAME_URL;
                req.List = list;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                FinishChecker.OFO func = this.POST;
                func.BeginInvoke(req, token.getAccessToken(), delegate (IAsyncResult ar)
                {
                    resultCheck(ar, isfinish);
                }, null);
            }
            else
            {
                isfinish(new BackendReturnObject());
            }
        }

        /// <summary>
        /// GET to urls.TBC_URL authorized by the access token, signed with the list-less overload
        /// because a GET carries no body. Without an access token no request is sent and a blank
        /// result with a null status code is returned.
        /// </summary>
        public BackendReturnObject getTBC()
        {
            BackendReturnObject BRO = new BackendReturnObject();
            if (token.getAccessToken().Length > 0)
            {
                string requestUrl = urls.TBC_URL;
                string signature = backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = requestUrl;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;


                return GET(req, token.getAccessToken());
            }
            return BRO;
        }

        /// <summary>
        /// Callback form of getTBC. With no access token, isfinish is called immediately with a
        /// blank result.
        /// </summary>
        public void getTBC(FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string requestUrl = urls.TBC_URL;
                string signature = backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
                string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument req = new RequestArgument();
                req.Signature = signature;
                req.InDate = indate;
                req.OsVersion = osVersion;
                req.RequestUrl = requestUrl;
                req.DeviceModel = deviceModel;
                req.ClientAppId = clientAppId;

                FinishChecker.OFO func = this.GET;
                func.BeginInvoke(req, token.getAccessToken(), delegate (IAsyncResult ar)
                {
                    resultCheck(ar, isfinish);
                }, null);
            }
            else
            {
                isfinish(new BackendReturnObject());
            }
        }

        /// <summary>
        /// Posts both the current access token and a federation access token to TOKEN_GENERATE with
        /// grant_type change_type and the given type. The body leaves out the os and google_hash
        /// fields sent by the sign-in calls. The device model travels only as the device body
        /// field. The result is returned without saveToken, so the stored tokens stay unchanged.
        /// </summary>
        public BackendReturnObject MergeMemberInformation(string federationToken, string type)
        {
            Param param = new Param();
            param.Add("app_id", packageName);
            param.Add("access_token", token.getAccessToken());
            param.Add("federation_access_token", federationToken);
            param.Add("grant_type", "change_type");
            param.Add("os_version", osVersion);
            param.Add("device", deviceModel);
            param.Add("type", type);

            SortedList list = param.GetValue();
            string signature = backOAuth.GenerateSignature("POST", urls.TOKEN_GENERATE, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.TOKEN_GENERATE;
            req.Bytes = bytes;
            req.ClientAppId = clientAppId;

            return this.SIGNPOST(req, serverStatus);
        }
        /// <summary>
        /// Callback form of MergeMemberInformation; isfinish receives the raw result and no token
        /// is saved.
        /// </summary>
        public void MergeMemberInformation(string federationToken, string type, FinishChecker.isCompleted isfinish)
        {
            Param param = new Param();
            param.Add("app_id", packageName);
            param.Add("access_token", token.getAccessToken());
            param.Add("federation_access_token", federationToken);
            param.Add("grant_type", "change_type");
            param.Add("os_version", osVersion);
            param.Add("device", deviceModel);
            param.Add("type", type);

            SortedList list = param.GetValue();
            string signature = backOAuth.GenerateSignature("POST", urls.TOKEN_GENERATE, list, osVersion, deviceModel);
            string jsonString = param.GetJson();
            byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument req = new RequestArgument();
            req.Signature = signature;
            req.InDate = indate;
            req.OsVersion = osVersion;
            req.RequestUrl = urls.TOKEN_GENERATE;
            req.Bytes = bytes;
            req.ClientAppId = clientAppId;

            FinishChecker.OFO func = this.SIGNPOST;
            func.BeginInvoke(req, serverStatus, delegate (IAsyncResult ar)
            {
                resultCheck(ar, isfinish);
            }, null);
        }
    }
}
