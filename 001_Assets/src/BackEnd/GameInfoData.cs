/*
 * Wraps the backend's game-information endpoints behind one lazily created shared instance: chart
 * lists and single charts, table lists, single rows, paged row lists, inserts, deletes, updates
 * and log inserts. Every request follows the same path. A URL is built from a URLS field plus path
 * or query parts, then signed with the OAUTH object made from the app signature key, over the
 * method and URL and, for POST and PUT, the sorted parameter list. A local-time date string is
 * stamped, a RequestArgument is filled, and it goes with the Token's access token to the inherited
 * GET, POST, PUT or DELETE. Each operation has a blocking form that returns a BackendReturnObject
 * and a callback form that runs the same call through a delegate's BeginInvoke and reports through
 * resultCheck to the caller's isCompleted. Chart fetches also cache each selected chart's body in
 * PlayerPrefs under its chart name.
 */
using BackEnd.Value;
using LitJson;
using System;
using UnityEngine;

namespace BackEnd
{
    /// <summary>
    /// Gets the HTTP verbs and resultCheck from ServerNetWork; the fields below are assigned only
    /// in the constructor and are read by every request method.
    /// </summary>
    public class GameInfoData : ServerNetWork
    {
        /* 공용 인스턴스 */
        static private object syncRoot = new object();
        /// <summary>
        /// Stays null until the first InitInstance call and is only assigned while null, so once
        /// set it is never replaced.
        /// </summary>
        private static GameInfoData Instance;

        /// <summary>
        /// Signer built from appSignatureKey; every request's Signature field comes from its
        /// GenerateSignature.
        /// </summary>
        private OAUTH backOAuth;
        private URLS urls;
        /// <summary>
        /// The access token is read from this object on each call rather than copied, so a token
        /// set on it after construction is used by later requests.
        /// </summary>
        private Token token;

        private string clientAppId;
        private string packageName;
        private string appSignatureKey;

        /// <summary>
        /// osVersion and deviceModel go into every signature and every RequestArgument built below.
        /// </summary>
        private string os;
        private string osVersion;
        private string deviceModel;
        private string hashString;

        /**
         * InitInstance
         * @param token Token Class
         * @param clientAppId Client AppId
         * @param packageNames Package Names
         * @param os OperationSystem Example) Android
         * @param osVersion OperationSystem Version Example) Android 6.0
         * @param deviceModel Client DeviceModel Example) Samsung Galaxy Note5
         * @url Select Dev Release
         */
        public static GameInfoData InitInstance(Token token, string clientAppId, string packageName, string appSignatureKey, string os, string osVersion, string deviceModel, string hashString, URLS url)
        {
            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the inner test stops a thread that waited on the lock from building a second
            // instance.
            if (Instance == null)
            {
                lock (syncRoot)
                {
                    if (Instance == null)
                    {
                        Instance = new GameInfoData(token, clientAppId, packageName, appSignatureKey, os, osVersion, deviceModel, hashString, url);
                    }
                }
            }

            // Arguments passed to any call after the first are ignored; the settings from the
            // first call stay in force.
            return Instance;
        }

        private GameInfoData(Token token, string clientAppId, string packageName, string appSignatureKey, string os, string osVersion, string deviceModel, string hashString, URLS url)
        {
            this.clientAppId = clientAppId;
            this.packageName = packageName;
            this.appSignatureKey = appSignatureKey;

            this.os = os;
            this.osVersion = osVersion;
            this.deviceModel = deviceModel;
            this.hashString = hashString;


            this.token = token;
            // Seeds the token from the access_token PlayerPrefs entry, so a token saved by an
            // earlier session is reused. If the key is absent, GetString yields an empty string,
            // and the length checks in the request methods then send nothing.
            token.setAccessToken(PlayerPrefs.GetString("access_token"));


            // The same key must be used by every request, since all signatures come from this one
            // signer.
            this.backOAuth = OAUTH.Initialize(this.appSignatureKey);
            this.urls = url;
        }

        /// <summary>
        /// Reads a chart-list response whose rows hold string values under an S key. For each row
        /// carrying selectedChartFile it parses that field again to reach the chart uuid, fetches
        /// the chart with the blocking two-argument findChartOne and stores the response body in
        /// PlayerPrefs under the row's chartName.
        /// </summary>
        public void saveChart(BackendReturnObject BRO)
        {
            JsonData chartJson = JsonMapper.ToObject(BRO.GetReturnValue());
            JsonData realChart;
            BackendReturnObject findBRO = new BackendReturnObject();
            // An empty rows array leaves PlayerPrefs untouched.
            if (chartJson["rows"].Count > 0)
            {
                for (int i = 0; i < chartJson["rows"].Count; i++)
                {
                    // Rows without selectedChartFile are skipped and cause no request.
                    if (JsonKey.JsonDataContaionsKey(chartJson["rows"][i], "selectedChartFile"))
                    {
                        // selectedChartFile.S is itself JSON text, so it is parsed a second time
                        // to reach uuid.S.
                        realChart = JsonMapper.ToObject(chartJson["rows"][i]["selectedChartFile"]["S"].ToString());

                        string chartName = chartJson["rows"][i]["chartName"]["S"].ToString();
                        // One blocking request per selected row, so three selected charts cost
                        // three requests in a row before saveChart returns.
                        findBRO = findChartOne(realChart["uuid"]["S"].ToString(), token.getAccessToken());

                        // A chart already cached is overwritten only when the status is "200" and
                        // the body differs from the stored one. An unchanged chart causes no
                        // write, and a failed fetch keeps the old copy.
                        if (PlayerPrefs.GetString(chartName).Length > 0)
                        {
                            if (findBRO.GetStatusCode().Equals("200") && !PlayerPrefs.GetString(chartName).Equals(findBRO.GetReturnValue()))
                            {
                                PlayerPrefs.SetString(chartName, findBRO.GetReturnValue());
                                // PlayerPrefs.Save writes the change to disk now rather than
                                // waiting for the application to quit.
                                PlayerPrefs.Save();
                            }
                        }
                        else
                        {
                            // No cached copy yet: the body is stored only when the status check
                            // passes. Otherwise nothing is written, and the key stays empty, so a
                            // later saveChart takes this branch again.
                            if (findBRO.GetStatusCode().Equals("200") || findBRO.GetStatusCode().Equals(200))
                            {
                                PlayerPrefs.SetString(chartName, findBRO.GetReturnValue());
                                PlayerPrefs.Save();
                            }
                        }
                    }

                }
            }
        }

        /**
        * 유저가 게임 상단에서 선택한 차트 가져오기
        * @return 선택한 차트
        */
        public BackendReturnObject getChart()
        {
            // Stays empty and is returned as is when there is no access token.
            BackendReturnObject returnObject = new BackendReturnObject();

            if (token.getAccessToken().Length > 0)
            {
                string requestUrl = this.urls.GAMEINFO_GET_CHARTLIST;
                // GET requests are signed over method, URL, OS version and device model only, with
                // no parameter list.
                string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
                // Local time with its UTC offset. On a device nine hours ahead of UTC this yields
                // text shaped like yyyy-MM-dd HH:mm:ss GMT+09:00, because the quoted GMT is
                // literal and zzz prints +09:00.
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;
                // Blocks the calling thread until the server answers.
                returnObject = GET(requestData, token.getAccessToken());

                if (returnObject.IsSuccess())
                {
                    // On success, the selected charts are fetched and cached before getChart
                    // returns, which adds one more blocking request per selected chart.
                    saveChart(returnObject);
                }
            }
            return returnObject;
        }

        public void getChart(FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string requestUrl = this.urls.GAMEINFO_GET_CHARTLIST;
                string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;

                // The callback runs on the thread that completes the delegate's BeginInvoke, a
                // thread-pool thread, so saveChart, its PlayerPrefs writes and isfinish all run
                // off the calling thread.
                AsyncCallback callback = new AsyncCallback((ar) =>
                {
                    // Caching finishes before isfinish is called, so the caller's callback sees
                    // PlayerPrefs already updated; on failure only isfinish runs.
                    resultCheck(ar, BRO => { if (BRO.IsSuccess()) saveChart(BRO); isfinish(BRO); });
                });

                FinishChecker.OFO func = new FinishChecker.OFO(GET);
                // The last argument is the AsyncState; it is null, so the callback gets nothing
                // but the IAsyncResult.
                func.BeginInvoke(requestData, token.getAccessToken(), callback, null);
            }
            else
            {
                // No access token: isfinish is called at once on the calling thread with an empty
                // result.
                isfinish(new BackendReturnObject());
            }
        }


        /// <summary>
        /// Appends the chart id directly to the single-chart URL; without an access token it
        /// returns an empty result and sends nothing.
        /// </summary>
        private BackendReturnObject findChartOne(string chart)
        {
            BackendReturnObject returnObject = new BackendReturnObject();

            if (token.getAccessToken().Length > 0)
            {
                string requestUrl = this.urls.GAMEINFO_GET_CHART + chart;
                string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;
                returnObject = GET(requestData, token.getAccessToken());

            }

            return returnObject;
        }

        /// <summary>
        /// The token is passed in and not checked here, so this sends even with an empty token;
        /// saveChart calls it with the current one.
        /// </summary>
        private BackendReturnObject findChartOne(string chart, string accessToken)
        {
            BackendReturnObject returnObject = new BackendReturnObject();

            string requestUrl = this.urls.GAMEINFO_GET_CHART + chart;
            string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
            string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestData = new RequestArgument();
            requestData.Signature = sig;
            requestData.InDate = date;
            requestData.OsVersion = osVersion;
            requestData.RequestUrl = requestUrl;
            requestData.DeviceModel = deviceModel;
            requestData.ClientAppId = clientAppId;

            Func<RequestArgument, string, BackendReturnObject> threadMethod = GET;
            // BeginInvoke followed at once by EndInvoke runs GET on a pool thread while this
            // thread waits, so for the caller this is still a blocking call that returns GET's
            // result.
            IAsyncResult result = threadMethod.BeginInvoke(requestData, accessToken, null, null);
            returnObject = threadMethod.EndInvoke(result);


            return returnObject;
        }

        /**
         * 정보 테이블 조회하기
         * @return 정보 테이블 조회하기 결과
         */
        public BackendReturnObject findTableList()
        {
            // There is no access-token length check in either findTableList form, so the request
            // is sent even with an empty token.
            string requestUrl = this.urls.GAMEINFO_TABLE_GET;
            string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
            string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestData = new RequestArgument();
            requestData.Signature = sig;
            requestData.InDate = date;
            requestData.OsVersion = osVersion;
            requestData.RequestUrl = requestUrl;
            requestData.DeviceModel = deviceModel;
            requestData.ClientAppId = clientAppId;

            return GET(requestData, token.getAccessToken());
        }

        /**
         * 정보 테이블 조회하기
         */
        public void findTableList(FinishChecker.isCompleted isfinish)
        {
            string requestUrl = this.urls.GAMEINFO_TABLE_GET;
            string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
            string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestData = new RequestArgument();
            requestData.Signature = sig;
            requestData.InDate = date;
            requestData.OsVersion = osVersion;
            requestData.RequestUrl = requestUrl;
            requestData.DeviceModel = deviceModel;
            requestData.ClientAppId = clientAppId;

            // resultCheck turns the finished IAsyncResult into a BackendReturnObject and passes it
            // to isfinish on the completing thread.
            AsyncCallback callback = new AsyncCallback((ar) =>
            {
                resultCheck(ar, isfinish);
            });


            FinishChecker.OFO func = new FinishChecker.OFO(GET);
            func.BeginInvoke(requestData, token.getAccessToken(), callback, null);
        }

        /**
         * 정보 테이블 조회하기 findOne
         * @return findOne 결과
         */
        public BackendReturnObject findOne(string table, string inDate)
        {
            BackendReturnObject returnObject = new BackendReturnObject();

            if (token.getAccessToken().Length > 0)
            {
                // inDate goes into the path and table into the query, both inserted as given. For
                // example, inDate "X" and table "items" give GAMEINFO_ONE_GET + "X?table=items".
                string requestUrl = this.urls.GAMEINFO_ONE_GET + inDate + "?table=" + table;
                string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;

                return GET(requestData, token.getAccessToken());
            }
            else
            {
                return returnObject;
            }
        }

        /// <summary>
        /// Same URL and checks as the blocking findOne; the result arrives through isfinish instead
        /// of a return value.
        /// </summary>
        public void findOne(string table, string inDate, FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string requestUrl = this.urls.GAMEINFO_ONE_GET + inDate + "?table=" + table;
                string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;

                AsyncCallback callback = new AsyncCallback((ar) =>
                {
                    resultCheck(ar, isfinish);
                });


                FinishChecker.OFO func = new FinishChecker.OFO(GET);
                func.BeginInvoke(requestData, token.getAccessToken(), callback, null);
            }
            else
            {
                isfinish(new BackendReturnObject());
            }
        }

        /**
          * 정보 테이블 조회하기 findList
          * @param table findList 할 테이블 명
          * @param limit findList 개수 제한
          * @return findList 결과
          */
        public BackendReturnObject findList(string table, int limit = 10)
        {
            // An empty offset asks for the first page.
            return findList(table, "", limit);
        }

        /**
          * 정보 테이블 조회하기 findList
          * @param table findList 할 테이블 명
          * @param limit findList 개수 제한
          */
        public void findList(string table, int limit, FinishChecker.isCompleted isfinish)
        {
            // Delegates with an empty offset, so this requests the first page.
            findList(table, "", limit, isfinish);
        }

        /**
          * 정보 테이블 조회하기 findList
          * @param table findList 할 테이블 명
          * @param offset 맨 처음 조회 키
          * @param limit findList 개수 제한
          * @return findList 결과
          */
        public BackendReturnObject findList(string table, string offset, int limit = 10)
        {
            BackendReturnObject returnObject = new BackendReturnObject();

            if (token.getAccessToken().Length > 0)
            {
                string requestUrl;
                // A non-empty offset is the first key of the page to fetch and is URL-escaped
                // before being appended. With no offset, table "items" and limit 10 give
                // ?table=items&limit=10.
                if (offset.Length > 0)
                {
                    // offset must be JSON text, since JsonMapper.ToObject parses it before the URL
                    // is built.
                    JsonData jsonData = JsonMapper.ToObject(offset);
                    requestUrl = this.urls.GAMEINFO_LIST_GET + "?table=" + table + "&limit=" + limit + "&firstKey=" + Uri.EscapeDataString(offset);
                }
                else
                {
                    requestUrl = this.urls.GAMEINFO_LIST_GET + "?table=" + table + "&limit=" + limit;
                }
                string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;

                returnObject = GET(requestData, token.getAccessToken());
            }
            return returnObject;
        }

        public void findList(string table, string offset, int limit, FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                string requestUrl;
                // Builds the URL the same way as the blocking findList, including parsing a
                // non-empty offset as JSON first.
                if (offset.Length > 0)
                {

                    JsonData jsonData = JsonMapper.ToObject(offset);
                    requestUrl = this.urls.GAMEINFO_LIST_GET + "?table=" + table + "&limit=" + limit + "&firstKey=" + Uri.EscapeDataString(offset);
                }
                else
                {
                    requestUrl = this.urls.GAMEINFO_LIST_GET + "?table=" + table + "&limit=" + limit;
                }


                string sig = this.backOAuth.GenerateSignature("GET", requestUrl, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;
                AsyncCallback callback = new AsyncCallback((ar) =>
                {
                    resultCheck(ar, isfinish);
                });


                FinishChecker.OFO func = new FinishChecker.OFO(GET);
                func.BeginInvoke(requestData, token.getAccessToken(), callback, null);
            }
            else
            {
                isfinish(new BackendReturnObject());
            }
        }


        /**
         * 게임 정보 데이터 삽입하기
         * @param table 삽입하고자 하는 테이블
         * @param param 삽입하고자 하는 컬럼명과 값
         * @return 게임 정보 삽입하기 결과
         */
        public BackendReturnObject insert(string table, Param param)
        {
            BackendReturnObject returnObject = new BackendReturnObject();

            if (token.getAccessToken().Length > 0)
            {
                // The table name is appended to the path; the row's columns travel in the signed
                // parameter list, not in the URL.
                string requestUrl = this.urls.GAMEINFO_INSERT + table;


                // GetValue returns a SortedList, so keys reach the signer in sorted order whatever
                // order they were added to the Param.
                System.Collections.SortedList paramList = param.GetValue();
                string sig = this.backOAuth.GenerateSignature("POST", requestUrl, paramList, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                // The same list object is both signed above and sent here, so the signed pairs and
                // the sent pairs match.
                requestData.List = paramList;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;

                returnObject = POST(requestData, token.getAccessToken());
            }

            return returnObject;
        }

        /**
         * 게임 정보 데이터 삽입하기
         * @param table 삽입하고자 하는 테이블
         * @param param 삽입하고자 하는 컬럼명과 값
         */
        public void insert(string table, Param param, FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                // Same URL, signature and list as the blocking insert; only delivery of the result
                // differs.
                string requestUrl = this.urls.GAMEINFO_INSERT + table;

                System.Collections.SortedList paramList = param.GetValue();
                string sig = this.backOAuth.GenerateSignature("POST", requestUrl, paramList, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.List = paramList;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;

                AsyncCallback callback = new AsyncCallback((ar) =>
                {
                    resultCheck(ar, isfinish);
                });


                FinishChecker.OFO func = new FinishChecker.OFO(POST);
                func.BeginInvoke(requestData, token.getAccessToken(), callback, null);
            }
            else
            {
                isfinish(new BackendReturnObject());
            }
        }

        /**
         * 게임 정보 데이터 테이블에서 데이터 삭제하기
         * @param table 테이블명
         * @param inDate 해당 데이터 inDate
         * @return 게임 정보 데이터 삭제하기 결과
         */
        public BackendReturnObject delete(string table, string inDate)
        {
            BackendReturnObject returnObject = new BackendReturnObject();

            if (token.getAccessToken().Length > 0)
            {
                // The path is table/inDate. For example, table "items" and inDate "X" give
                // GAMEINFO_DELETE + "items/X".
                string requestUrl = this.urls.GAMEINFO_DELETE + table + "/" + inDate;
                string sig = this.backOAuth.GenerateSignature("DELETE", requestUrl, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;

                returnObject = DELETE(requestData, token.getAccessToken());
            }
            return returnObject;
        }

        /**
         * 게임 정보 데이터 테이블에서 데이터 삭제하기
         * @param table 테이블명
         * @param inDate 해당 데이터 inDate
         */
        public void delete(string table, string inDate, FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                // Same path as the blocking delete; without a token isfinish gets an empty result
                // at once.
                string requestUrl = this.urls.GAMEINFO_DELETE + table + "/" + inDate;

                string sig = this.backOAuth.GenerateSignature("DELETE", requestUrl, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;

                AsyncCallback callback = new AsyncCallback((ar) =>
                {
                    resultCheck(ar, isfinish);
                });


                FinishChecker.OFO func = new FinishChecker.OFO(DELETE);
                func.BeginInvoke(requestData, token.getAccessToken(), callback, null);
            }
            else
            {
                isfinish(new BackendReturnObject());
            }
        }

        /**
         * 게임 정보 데이터 업데이트
         * @param table 테이블명
         * @param inDate 업데이트 하고자 하는 inDate
         * @param param 업데이트 하고자 하는 컬럼 정보
            Param param = new Param();
            param.Add("position", "보스2");
            param.Add("location", "얼음감옥2");
            param.Add("needLevel", 50);
         * @return 게임 정보 데이터 업데이트 결과
         */
        public BackendReturnObject update(string table, string inDate, Param param)
        {
            BackendReturnObject returnObject = new BackendReturnObject();

            if (token.getAccessToken().Length > 0)
            {
                // The path is table/inDate, as in delete, but sent to the PUT endpoint.
                string requestUrl = this.urls.GAMEINFO_PUT + table + "/" + inDate;


                System.Collections.SortedList paramList = param.GetValue();
                // The signature is computed over the sorted parameter list, while the body sent
                // below is the JSON form of the same Param.
                string sig = this.backOAuth.GenerateSignature("PUT", requestUrl, paramList, osVersion, deviceModel);

                string jsonParam = param.GetJson();
                // The UTF-8 bytes of the JSON go in Bytes instead of List, unlike insert.
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(jsonParam);

                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.Bytes = bytes;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;
                returnObject = PUT(requestData, token.getAccessToken());
            }

            return returnObject;
        }

        /**
         * 게임 정보 데이터 업데이트
         * @param table 테이블명
         * @param inDate 업데이트 하고자 하는 inDate
         * @param param 업데이트 하고자 하는 컬럼 정보
            Param param = new Param();
            param.Add("position", "보스2");
            param.Add("location", "얼음감옥2");
            param.Add("needLevel", 50);
         */
        public void update(string table, string inDate, Param param, FinishChecker.isCompleted isfinish)
        {
            if (token.getAccessToken().Length > 0)
            {
                // Same signing and JSON body as the blocking update.
                string requestUrl = this.urls.GAMEINFO_PUT + table + "/" + inDate;

                System.Collections.SortedList paramList = param.GetValue();
                string sig = this.backOAuth.GenerateSignature("PUT", requestUrl, paramList, osVersion, deviceModel);

                string jsonParam = param.GetJson();
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(jsonParam);

                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.Bytes = bytes;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;

                AsyncCallback callback = new AsyncCallback((ar) =>
                {
                    resultCheck(ar, isfinish);
                });


                FinishChecker.OFO func = new FinishChecker.OFO(PUT);
                func.BeginInvoke(requestData, token.getAccessToken(), callback, null);
            }
            else
            {
                isfinish(new BackendReturnObject());
            }
        }

        /**
         * 게임 로그 테이블에 데이터 삽입하기
         * @param logType 삽입하고자 하는 로그 테이블 명
         * @param param 삽입하고자 하는 컬럼명과 값
         * @return 게임 로그 데이터 삽입 결과
         */
        public BackendReturnObject insertLog(string logType, Param param)
        {
            BackendReturnObject returnObject = new BackendReturnObject();

            if (token.getAccessToken().Length > 0)
            {
                // Same flow as insert, but the log type name is appended to the log URL instead of
                // a table name.
                string requestUrl = this.urls.GAMEINFO_INSERT_LOG + logType;


                System.Collections.SortedList paramList = param.GetValue();
                string sig = this.backOAuth.GenerateSignature("POST", requestUrl, paramList, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.List = paramList;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;

                returnObject = POST(requestData, token.getAccessToken());
            }

            return returnObject;
        }

        /**
         * 게임 로그 테이블에 데이터 삽입하기
         * @param logType 삽입하고자 하는 로그 테이블 명
         * @param param 삽입하고자 하는 컬럼명과 값
         */
        public void insertLog(string logType, Param param, FinishChecker.isCompleted isfinish)
        {
            // Same URL and signed list as the blocking insertLog; the result goes to isfinish.
            if (token.getAccessToken().Length > 0)
            {
                string requestUrl = this.urls.GAMEINFO_INSERT_LOG + logType;


                System.Collections.SortedList paramList = param.GetValue();
                string sig = this.backOAuth.GenerateSignature("POST", requestUrl, paramList, osVersion, deviceModel);
                string date = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

                RequestArgument requestData = new RequestArgument();
                requestData.Signature = sig;
                requestData.InDate = date;
                requestData.OsVersion = osVersion;
                requestData.RequestUrl = requestUrl;
                requestData.List = paramList;
                requestData.DeviceModel = deviceModel;
                requestData.ClientAppId = clientAppId;

                AsyncCallback callback = new AsyncCallback((ar) =>
                {
                    resultCheck(ar, isfinish);
                });


                FinishChecker.OFO func = new FinishChecker.OFO(POST);
                func.BeginInvoke(requestData, token.getAccessToken(), callback, null);
            }
            else
            {
                isfinish(new BackendReturnObject());
            }
        }
    }
}
