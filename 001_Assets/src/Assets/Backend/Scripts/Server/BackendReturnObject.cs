/*
 * Holds one server reply: status code, error code, message and raw JSON return value, plus access
 * and refresh tokens for sign-in replies. Request code fills it through the setters. Callers read
 * it through the getters, IsSuccess, and helpers that parse the return value with LitJson on each
 * call to look up rows, inDate or firstKey.
 */
using UnityEngine;
using LitJson;
using System;
using System.Text;
namespace BackEnd
{
    public class BackendReturnObject : BackEnd.Back_WWW
    {
        private string statusCode = null;
        private string errorCode = null;
        private string message = null;
        private string returnValue = null;

        private string accessToken = null;
        private string refreshToken = null;

        public BackendReturnObject() { }
        /// <summary>
        /// Copies the four reply fields only, so the copy's access and refresh tokens start null.
        /// </summary>
        public BackendReturnObject(BackendReturnObject BRO)
        {
            statusCode = BRO.statusCode;
            errorCode = BRO.errorCode;
            message = BRO.message;
            returnValue = BRO.returnValue;
        }

        /// <summary>
        /// Leaves the access and refresh tokens in place.
        /// </summary>
        public void Clear()
        {  //statusCode, errorCode, message, returnValue 초기화
            statusCode = null;
            errorCode = null;
            message = null;
            returnValue = null;
        }

        public string getAccessToken()
        {
            return accessToken;
        }

        public string getrefreshToken()
        {
            return refreshToken;
        }

        public void setAccessToken(string token)
        {
            accessToken = token;
        }

        public void setRefreshToken(string token)
        {
            refreshToken = token;
        }

        public void SetStatusCode(string code)
        {
            statusCode = code;
        }

        public string GetStatusCode()
        {
            return statusCode;
        }

        public void SetErrorCode(string code)
        {
            errorCode = code;
        }

        public string GetErrorCode()
        {
            return errorCode;
        }

        public void SetMessage(string message)
        {
            this.message = message;
        }

        public string GetMessage()
        {
            return message;
        }

        public void SetReturnValue(string returnValue)
        {
            this.returnValue = returnValue;
        }

        public string GetReturnValue()
        {
            return returnValue;
        }

        public JsonData GetReturnValuetoJSON()
        {
            return JsonMapper.ToObject(returnValue);
        }

        /// <summary>
        /// Lists only fields that are set, one "name : value" line each, and never the tokens. For
        /// example, status 200 with message "ok" prints "statusCode : 200\nmessage : ok\n".
        /// </summary>
        public override string ToString()
        {
            string retStr = "";
            if (statusCode != null)
            {
                retStr += "statusCode : " + statusCode + "\n";
            }

            if (errorCode != null)
            {
                retStr += "errorCode : " + errorCode + "\n";
            }

            if (message != null)
            {
                retStr += "message : " + message + "\n";
            }

            if (returnValue != null)
            {
                retStr += "returnValue : " + returnValue + "\n";
            }

            return retStr;
        }

        /// <summary>
        /// Reparses returnValue and returns its "rows" element, or a new JsonData with nothing in
        /// it when the key is absent.
        /// </summary>
        public JsonData rows()
        {
            JsonData rowData = new JsonData();
            JsonData returnValue = JsonMapper.ToObject(this.returnValue);
            if (JsonKey.JsonDataContaionsKey(returnValue, "rows"))
            {
                rowData = returnValue["rows"];
            }
            else
            {

            }
            return rowData;
        }

        /// <summary>
        /// Logs a warning when inDate is missing, which hasFirstKey does not do.
        /// </summary>
        public Boolean hasInDate()
        {
            JsonData returnValue = JsonMapper.ToObject(this.returnValue);
            if (JsonKey.JsonDataContaionsKey(returnValue, "inDate"))
            {
                return true;
            }
            else
            {
                Debug.LogWarning("not found key");
                return false;
            }
        }

        /// <summary>
        /// When inDate is missing, the literal text "not found Key" is returned instead of null, so
        /// check hasInDate first.
        /// </summary>
        public string getInDate()
        {
            JsonData returnValue = JsonMapper.ToObject(this.returnValue);
            if (JsonKey.JsonDataContaionsKey(returnValue, "inDate"))
            {
                return returnValue["inDate"].ToString();
            }
            else
            {
                return "not found Key";
            }
        }

        /// <summary>
        /// Same lookup as rows, for the "firstKey" element.
        /// </summary>
        public JsonData firstKey()
        {
            JsonData rowData = new JsonData();
            JsonData returnValue = JsonMapper.ToObject(this.returnValue);
            if (JsonKey.JsonDataContaionsKey(returnValue, "firstKey"))
            {
                rowData = returnValue["firstKey"];
            }
            else
            {

            }
            return rowData;
        }

        public Boolean hasFirstKey()
        {
            JsonData returnValue = JsonMapper.ToObject(this.returnValue);
            if (JsonKey.JsonDataContaionsKey(returnValue, "firstKey"))
            {
                return true;
            }
            else
            {

                return false;
            }
        }

        /// <summary>
        /// 200, 201, 204 and 208 count as success. Any other code, including the null status of a
        /// newly built object, gives false.
        /// </summary>
        public bool IsSuccess()
        {
            switch (GetStatusCode())
            {
                case "200":
                case "201":
                case "204":
                case "208":
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

    }

}
