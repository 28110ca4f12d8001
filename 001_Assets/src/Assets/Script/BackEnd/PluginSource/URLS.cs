/*
 * Builds the full endpoint URL for each backend call when an instance is constructed. The host
 * comes from the BACKEND_URL environment variable and falls back to a built-in default when that
 * is unset or empty. The host is forced to end in '/', and every field is that host plus a fixed
 * path.
 */
using System;

namespace BackEnd
{
    /// <summary>
    /// 뒤끝 서버 주소들. 기본 주소는 설정 BACKEND_URL (기본값 http://127.0.0.1:8089/)
    /// </summary>
    public class URLS
    {
        public string FEDERATION_URL;
        public string TOKEN_GENERATE;
        public string TOKEN_DELETE;
        public string SIGNOUT_URL;
        public string NICKNAME_URL;
        public string PUSH_DEVICETOKEN;
        public string TBC_URL;

        public string GAMEINFO_GET_CHARTLIST;
        public string GAMEINFO_GET_CHART;
        public string GAMEINFO_TABLE_GET;
        public string GAMEINFO_ONE_GET;
        public string GAMEINFO_LIST_GET;
        public string GAMEINFO_INSERT;
        public string GAMEINFO_PUT;
        public string GAMEINFO_DELETE;
        public string GAMEINFO_INSERT_LOG;

        public string NOTICE_LIST_GET;
        public string NOTICE_ONE_GET;
        public string EVENT_LIST_GET;
        public string EVENT_ONE_GET;
        public string RANK_LIST_GET;
        public string RANK_ONE_GET;
        public string COUPON_USE;
        public string ROOM_URL;
        public string RECEIPT_URL;
        public string TIME_GET;

        public URLS()
        {
            // The variable is read once per instance, so changing it later affects only URLS
            // objects created afterwards.
            string host = Environment.GetEnvironmentVariable("BACKEND_URL");
            if (string.IsNullOrEmpty(host))
                host = "http://127.0.0.1:8089/";
            // A host value ending in "api" would otherwise join as "apiauth/token" instead of
            // "api/auth/token".
            if (!host.EndsWith("/"))
                host += "/";

            FEDERATION_URL = host + "auth/federation";
            TOKEN_GENERATE = host + "auth/token";
            TOKEN_DELETE = host + "auth/logout";
            SIGNOUT_URL = host + "auth/signout";
            NICKNAME_URL = host + "user/nickname";
            PUSH_DEVICETOKEN = host + "user/push";
            TBC_URL = host + "user/tbc";

            GAMEINFO_GET_CHARTLIST = host + "chart";
            // Paths ending in '/' keep a trailing separator, so whatever a caller appends forms
            // the next path segment.
            GAMEINFO_GET_CHART = host + "chart/";
            GAMEINFO_TABLE_GET = host + "gameinfo/tables";
            GAMEINFO_ONE_GET = host + "gameinfo/one/";
            GAMEINFO_LIST_GET = host + "gameinfo/list";
            GAMEINFO_INSERT = host + "gameinfo/insert/";
            GAMEINFO_PUT = host + "gameinfo/update/";
            GAMEINFO_DELETE = host + "gameinfo/delete/";
            GAMEINFO_INSERT_LOG = host + "gameinfo/log/";

            NOTICE_LIST_GET = host + "notice";
            NOTICE_ONE_GET = host + "notice/";
            EVENT_LIST_GET = host + "event";
            EVENT_ONE_GET = host + "event";
            RANK_LIST_GET = host + "rank";
            RANK_ONE_GET = host + "rank/";
            COUPON_USE = host + "coupon";
            ROOM_URL = host + "room";
            RECEIPT_URL = host + "receipt/google";
            TIME_GET = host + "time";
        }
    }
}
