/*
 * Signs backend requests with HMAC-SHA256. Initialize stores the app signature key.
 * GenerateSignature joins method, URL, OS version and device model with '&', then appends each
 * parameter as '&key=value' in the SortedList's key order. It hashes the UTF-8 text with the key's
 * UTF-8 bytes and returns the hash as Base64.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

namespace BackEnd
{
    /// <summary>
    /// 요청 서명: 메소드, 주소, 정렬된 파라미터, OS 버전, 기기 모델을 앱 서명 키로 HMAC-SHA256
    /// </summary>
    internal class OAUTH
    {
        private string _appSignatureKey;

        public static OAUTH Initialize(string appSignatureKey)
        {
            OAUTH oauth = new OAUTH();
            oauth._appSignatureKey = appSignatureKey;
            return oauth;
        }

        public string GenerateSignature(string method, string url, string osVersion, string deviceModel)
        {
            return GenerateSignature(method, url, new SortedList(), osVersion, deviceModel);
        }

        public string GenerateSignature(string method, string url, SortedList list, string osVersion, string deviceModel)
        {
            // Example: POST, url U, os O and model M with params {b=2, a=1} sign the text
            // "POST&U&O&M&a=1&b=2".
            StringBuilder text = new StringBuilder(method + "&" + url + "&" + osVersion + "&" + deviceModel);
            foreach (DictionaryEntry entry in list)
            {
                text.Append("&" + entry.Key + "=" + entry.Value);
            }

            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(_appSignatureKey)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text.ToString())));
            }
        }
    }
}
