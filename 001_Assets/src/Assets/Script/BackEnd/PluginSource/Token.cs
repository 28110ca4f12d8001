/*
 * Holds an access token and a refresh token in private fields, which are read and replaced only
 * through the getter and setter methods; both stay null until set.
 */
using UnityEngine;

namespace BackEnd.Value
{
    public class Token
    {
        private string accessToken;
        private string refreshToken;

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
    }
}
