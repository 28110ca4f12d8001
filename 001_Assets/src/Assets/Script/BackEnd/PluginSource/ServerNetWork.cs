/*
 * Sends one synchronous HTTP request per call and wraps the outcome in a BackendReturnObject. Each
 * verb helper picks the method, an optional access token or server-status header, and an optional
 * body. send then sets the signature, date, app id, OS and model headers from the RequestArgument
 * and writes the body as JSON. It reads the response even when it is an HTTP error, and copies the
 * errorCode, message and token fields out of a JSON object reply.
 */
using System.IO;
using System.Net;
using System.Text;
using LitJson;

namespace BackEnd
{
    /// <summary>
    /// 뒤끝 서버와의 HTTP 통신. 서명, 날짜, 클라이언트 앱 ID, OS 버전, 기기 모델, 액세스 토큰은 헤더로 보낸다
    /// </summary>
    public class ServerNetWork : FinishChecker
    {
        protected BackendReturnObject GET(RequestArgument req, string accessToken)
        {
            return send("GET", req, accessToken, null, null);
        }

        protected BackendReturnObject POST(RequestArgument req, string accessToken)
        {
            // Only POST serializes req.List into the body; PUT, SIGNPOST and DeleteToken send
            // req.Bytes unchanged.
            return send("POST", req, accessToken, null, Encoding.UTF8.GetBytes(JsonMapper.ToJson(req.List)));
        }

        protected BackendReturnObject PUT(RequestArgument req, string accessToken)
        {
            return send("PUT", req, accessToken, null, req.Bytes);
        }

        protected BackendReturnObject DELETE(RequestArgument req, string accessToken)
        {
            return send("DELETE", req, accessToken, null, null);
        }

        protected BackendReturnObject SIGNPOST(RequestArgument req, string serverStatus)
        {
            // Sign-in carries no Authorization header and sends x-server-status instead.
            return send("POST", req, null, serverStatus, req.Bytes);
        }

        protected BackendReturnObject DeleteToken(RequestArgument req)
        {
            return send("POST", req, null, null, req.Bytes);
        }

        private BackendReturnObject send(string method, RequestArgument req, string accessToken, string serverStatus, byte[] body)
        {
            BackendReturnObject BRO = new BackendReturnObject();

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(req.RequestUrl);
            request.Method = method;
            request.Headers["signature"] = req.Signature;
            request.Headers["x-date"] = req.InDate;
            request.Headers["x-client-app-id"] = req.ClientAppId;
            request.Headers["x-os-version"] = req.OsVersion;
            request.Headers["x-device-model"] = req.DeviceModel;
            if (accessToken != null)
                request.Headers["Authorization"] = accessToken;
            if (serverStatus != null)
                request.Headers["x-server-status"] = serverStatus;

            HttpWebResponse response;
            try
            {
                if (body != null)
                {
                    // The content type is set before GetRequestStream, since headers can no longer
                    // change once the request stream is opened.
                    request.ContentType = "application/json";
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                // 서버의 에러 응답도 그대로 읽는다
                response = (HttpWebResponse)e.Response;
                // No response object means the request failed before any HTTP reply, for example
                // on a timeout or a refused connection. The status becomes "0" and the error code
                // becomes the WebExceptionStatus name, such as "Timeout".
                if (response == null)
                {
                    BRO.SetStatusCode("0");
                    BRO.SetErrorCode(e.Status.ToString());
                    BRO.SetMessage(e.Message);
                    return BRO;
                }
            }

            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // The numeric code is kept as text, so a 404 reply stores "404".
                BRO.SetStatusCode(((int)response.StatusCode).ToString());
                BRO.SetReturnValue(reader.ReadToEnd());
            }

            // Only a body whose first character is '{' is parsed. Arrays, plain text or a body
            // with leading whitespace stay as the raw return value with no error code or message.
            // Each key is checked before it is read, so absent fields leave those values unset.
            if (BRO.GetReturnValue().StartsWith("{"))
            {
                JsonData json = JsonMapper.ToObject(BRO.GetReturnValue());
                if (JsonKey.JsonDataContaionsKey(json, "errorCode"))
                    BRO.SetErrorCode(json["errorCode"].ToString());
                if (JsonKey.JsonDataContaionsKey(json, "message"))
                    BRO.SetMessage(json["message"].ToString());
                if (JsonKey.JsonDataContaionsKey(json, "access_token"))
                    BRO.setAccessToken(json["access_token"].ToString());
                if (JsonKey.JsonDataContaionsKey(json, "refresh_token"))
                    BRO.setRefreshToken(json["refresh_token"].ToString());
            }
            return BRO;
        }
    }
}
