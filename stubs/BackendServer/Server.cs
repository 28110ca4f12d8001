// Stand-in for the BackEnd game server (the service the SDK in 001_Assets talks to): a small HTTP server on
// 127.0.0.1 answering every endpoint the SDK's URLS names, with JSON computed from the requests, kept in memory.
// Notices, events, coupons, charts, rank titles and table names come from ServerData.json beside it.
//
// - Requests: JSON bodies; the access token in the "Authorization" header (all but auth/federation, auth/token,
//   auth/logout need a valid one, else 401). Errors answer {"errorCode","message"}.
// - Sign-in: auth/federation (customSignUp, customLogin, or a federation type + access_token) and auth/token with
//   grant_type refresh_token answer an authorize code (plain text); auth/token with grant_type authorization_code
//   turns the code into {"access_token","refresh_token"}. One session per gamer.
// - Nickname: "duplication":"true" allows a name another gamer has; otherwise a taken name answers 409.
// - Rows: every element of "rows" (and "row") is DynamoDB-style typed: {"col":{"S":"text"}}, numbers {"N":"12"},
//   lists {"L":[...]}, objects {"M":{...}}. Game-info rows belong to the gamer who inserted them; each has a
//   unique "inDate". Lists page with "limit" (default 10) and "firstKey" = {"inDate":{"S":...}} of the last row sent.
// - Rank from stored scores: a rank uuid is "<table>.<column>". A gamer's score is the highest number in that column
//   over the gamer's game-info rows of that table; rank/<uuid> lists gamers by score (highest first) as
//   {"gamerInDate","nickname","score","rank"}, rank/<uuid>/gamer?gap=N the rows within N places of the caller.
//   rank (the list) answers the uuids and titles named in ServerData.json.
// - Receipt validation (billing): invalid (400) unless Server.RegisterPurchase(purchaseToken) was called for it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BackendServer
{
    public class Server
    {
        private static readonly HashSet<string> _purchases = new HashSet<string>();

        private HttpListener _listener;
        private JObject _data;
        private DateTime _lastInDate;
        private int _roomCount;
        private readonly Dictionary<string, Gamer> _gamers = new Dictionary<string, Gamer>();
        private readonly Dictionary<string, Gamer> _codes = new Dictionary<string, Gamer>();
        private readonly Dictionary<string, List<JObject>> _tables = new Dictionary<string, List<JObject>>();
        private readonly List<JObject> _logs = new List<JObject>();
        private readonly Dictionary<string, Room> _rooms = new Dictionary<string, Room>();

        private class Gamer
        {
            public string InDate, CustomId, Password, Federation, Nickname = "", DeviceToken, AccessToken, RefreshToken;
            public HashSet<string> UsedCoupons = new HashSet<string>();
        }

        private class Room
        {
            public string Id, Title, State, GameInfo, Owner;
            public List<string> Users = new List<string>();
        }

        private class Reply
        {
            public int Status;
            public object Body;   // null: no body; string: plain text; JToken: JSON
            public Reply(int status, object body) { Status = status; Body = body; }
        }

        /// <summary>A purchase token that the receipt validation will then answer valid (billing: only a test's own call).</summary>
        public static void RegisterPurchase(string purchaseToken)
        {
            lock (_purchases) _purchases.Add(purchaseToken);
        }

        public void Start(int port)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData.json");
            _data = (JObject)parse(File.ReadAllText(file));
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(loop) { IsBackground = true, Name = "BackendServer" }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }

                Reply reply;
                try { reply = answer(context.Request); }
                catch (Exception e) { reply = error(500, "InternalServerError", e.Message); }

                try
                {
                    context.Response.StatusCode = reply.Status;
                    if (reply.Body != null)
                    {
                        bool json = reply.Body is JToken;
                        byte[] bytes = Encoding.UTF8.GetBytes(json ? ((JToken)reply.Body).ToString(Formatting.None) : (string)reply.Body);
                        context.Response.ContentType = json ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
                        context.Response.ContentLength64 = bytes.Length;
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    context.Response.Close();
                }
                catch (Exception) { }
            }
        }

        private Reply answer(HttpListenerRequest request)
        {
            string[] segments = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            NameValueCollection query = request.QueryString;
            string text;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                text = reader.ReadToEnd();
            JObject body = text.Length > 0 ? (JObject)parse(text) : new JObject();

            string route = request.HttpMethod + " " + segments[0] + (segments.Length > 1 && (segments[0] == "auth" || segments[0] == "user" || segments[0] == "gameinfo") ? "/" + segments[1] : "");
            switch (route)
            {
                case "POST auth/federation": return federation(body);
                case "POST auth/token": return token(body);
                case "POST auth/logout": return logout(body);
            }

            Gamer g = byAccessToken(request.Headers["Authorization"]);
            if (g == null)
                return error(401, "BadUnauthorizedException", "bad access_token");
            string id = segments.Length > 1 ? segments[1] : null;
            switch (route)
            {
                case "DELETE auth/signout": _gamers.Remove(g.InDate); return new Reply(204, null);
                case "POST user/nickname": return nickname(g, body);
                case "PUT user/push": g.DeviceToken = (string)body["deviceToken"]; return new Reply(204, null);
                // This stub always answers a balance of 0 for every gamer, while the real service
                // answers the gamer's own balance.
                case "GET user/tbc": return ok(new JObject { ["amountTBC"] = 0 });
                case "GET chart": return id == null ? chartList() : chart(id);
                case "GET gameinfo/tables": return ok(new JObject { ["tables"] = new JArray(_data["tables"].Select(t => (string)t).Union(_tables.Keys)) });
                case "GET gameinfo/one": return findOne(g, query["table"], segments[2]);
                case "GET gameinfo/list": return page(mine(g, query["table"]), query, false);
                case "POST gameinfo/insert": return insert(g, segments[2], body);
                case "PUT gameinfo/update": return update(g, segments[2], segments[3], body);
                case "DELETE gameinfo/delete": return delete(g, segments[2], segments[3]);
                case "POST gameinfo/log": _logs.Add(new JObject { ["logType"] = segments[2], ["gamerInDate"] = g.InDate, ["inDate"] = nextInDate(), ["log"] = body }); return new Reply(204, null);
                case "GET notice": return id == null ? page(((JArray)_data["notices"]).Cast<JObject>().ToList(), query, true) : one((JArray)_data["notices"], id);
                case "GET event": return id == null ? page(((JArray)_data["events"]).Cast<JObject>().ToList(), query, true) : one((JArray)_data["events"], id);
                case "GET rank": return id == null ? ok(new JObject { ["rows"] = new JArray(_data["ranks"].Select(r => typed((JObject)r))) }) : rank(g, id, segments.Length > 2 ? query["gap"] : null);
                case "GET coupon": return ok(new JObject { ["rows"] = new JArray(_data["coupons"].Where(c => !g.UsedCoupons.Contains((string)c["id"])).Select(c => typed((JObject)c))) });
                case "PUT coupon": return useCoupon(g, (string)body["id"]);
                case "GET room": return id == null ? ok(new JObject { ["rows"] = new JArray(_rooms.Values.Select(roomRow)) }) : (_rooms.ContainsKey(id) ? ok(new JObject { ["row"] = roomRow(_rooms[id]) }) : notFound("room"));
                case "POST room": return id == null ? createRoom(g, body) : joinRoom(g, id);
                case "PUT room": return updateRoom(g, id, body);
                case "DELETE room": return segments.Length > 2 ? exitRoom(g, id) : deleteRoom(g, id);
                case "POST receipt": return receipt(body);
                case "GET time": return ok(new JObject { ["utcTime"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ") });
            }
            return notFound("resource");
        }

        #region members and tokens
        private Reply federation(JObject body)
        {
            string type = (string)body["type"];
            string customId = (string)body["customGamerId"];
            Gamer g;
            if (type == "customSignUp")
            {
                if (_gamers.Values.Any(x => x.CustomId == customId))
                    return error(409, "DuplicatedParameterException", "Duplicated customGamerId");
                g = newGamer();
                g.CustomId = customId;
                g.Password = (string)body["customGamerPassword"];
                return code(g, 201);
            }
            if (type == "customLogin")
            {
                g = _gamers.Values.FirstOrDefault(x => x.CustomId == customId);
                if (g == null)
                    return notFound("customGamerId");
                if (g.Password != (string)body["customGamerPassword"])
                    return error(401, "BadUnauthorizedException", "bad customGamerPassword");
                return code(g, 200);
            }
            string federation = type + ":" + (string)body["access_token"];
            g = _gamers.Values.FirstOrDefault(x => x.Federation == federation);
            if (g != null)
                return code(g, 200);
            g = newGamer();
            g.Federation = federation;
            return code(g, 201);
        }

        private Reply token(JObject body)
        {
            Gamer g;
            switch ((string)body["grant_type"])
            {
                case "authorization_code":
                    string authorizeCode = (string)body["authorize_code"];
                    if (authorizeCode == null || !_codes.TryGetValue(authorizeCode, out g))
                        return error(401, "BadUnauthorizedException", "bad authorize_code");
                    _codes.Remove(authorizeCode);
                    g.AccessToken = Guid.NewGuid().ToString("N");
                    g.RefreshToken = Guid.NewGuid().ToString("N");
                    return new Reply(201, new JObject { ["access_token"] = g.AccessToken, ["refresh_token"] = g.RefreshToken });
                case "refresh_token":
                    string refresh = (string)body["refresh_token"];
                    g = _gamers.Values.FirstOrDefault(x => x.RefreshToken != null && x.RefreshToken == refresh);
                    if (g == null)
                        return error(401, "BadUnauthorizedException", "bad refresh_token");
                    g.AccessToken = g.RefreshToken = null;
                    return code(g, 200);
                case "change_type":
                    g = byAccessToken((string)body["access_token"]);
                    if (g == null)
                        return error(401, "BadUnauthorizedException", "bad access_token");
                    string federation = (string)body["type"] + ":" + (string)body["federation_access_token"];
                    if (_gamers.Values.Any(x => x != g && x.Federation == federation))
                        return error(409, "DuplicatedParameterException", "Duplicated federation_access_token");
                    g.Federation = federation;
                    return new Reply(204, null);
            }
            return error(400, "BadParameterException", "bad grant_type");
        }

        private Reply logout(JObject body)
        {
            Gamer g = byAccessToken((string)body["access_token"]);
            if (g == null)
                return error(401, "BadUnauthorizedException", "bad access_token");
            g.AccessToken = g.RefreshToken = null;
            return new Reply(204, null);
        }

        private Reply nickname(Gamer g, JObject body)
        {
            string name = (string)body["nickname"];
            if ((string)body["duplication"] != "true" && _gamers.Values.Any(x => x != g && x.Nickname == name))
                return error(409, "DuplicatedParameterException", "Duplicated nickname");
            g.Nickname = name;
            return new Reply(204, null);
        }

        private Gamer newGamer()
        {
            Gamer g = new Gamer { InDate = nextInDate() };
            _gamers[g.InDate] = g;
            return g;
        }

        private Reply code(Gamer g, int status)
        {
            string authorizeCode = Guid.NewGuid().ToString("N");
            _codes[authorizeCode] = g;
            return new Reply(status, authorizeCode);
        }

        private Gamer byAccessToken(string accessToken)
        {
            return accessToken == null ? null : _gamers.Values.FirstOrDefault(x => x.AccessToken == accessToken);
        }
        #endregion

        #region game info
        private Reply chartList()
        {
            return ok(new JObject
            {
                ["rows"] = new JArray(_data["charts"].Select(c => new JObject
                {
                    ["chartName"] = new JObject { ["S"] = c["chartName"] },
                    ["selectedChartFile"] = new JObject { ["S"] = new JObject { ["uuid"] = new JObject { ["S"] = c["uuid"] } }.ToString(Formatting.None) }
                }))
            });
        }

        private Reply chart(string uuid)
        {
            JToken c = _data["charts"].FirstOrDefault(x => (string)x["uuid"] == uuid);
            return c == null ? notFound("chart") : ok(new JObject { ["rows"] = new JArray(c["rows"].Select(r => typed((JObject)r))) });
        }

        private List<JObject> mine(Gamer g, string table)
        {
            List<JObject> rows;
            return _tables.TryGetValue(table ?? "", out rows) ? rows.Where(r => (string)r["owner_inDate"] == g.InDate).ToList() : new List<JObject>();
        }

        private Reply findOne(Gamer g, string table, string inDate)
        {
            JObject row = mine(g, table).FirstOrDefault(r => (string)r["inDate"] == inDate);
            return row == null ? notFound("row") : ok(new JObject { ["row"] = typed(row) });
        }

        private Reply insert(Gamer g, string table, JObject columns)
        {
            JObject row = new JObject(columns);
            row["inDate"] = nextInDate();
            row["owner_inDate"] = g.InDate;
            if (!_tables.ContainsKey(table))
                _tables[table] = new List<JObject>();
            _tables[table].Add(row);
            return ok(new JObject { ["inDate"] = row["inDate"] });
        }

        private Reply update(Gamer g, string table, string inDate, JObject columns)
        {
            JObject row = mine(g, table).FirstOrDefault(r => (string)r["inDate"] == inDate);
            if (row == null)
                return notFound("row");
            foreach (JProperty column in columns.Properties().Where(c => c.Name != "inDate" && c.Name != "owner_inDate"))
                row[column.Name] = column.Value;
            return new Reply(204, null);
        }

        private Reply delete(Gamer g, string table, string inDate)
        {
            JObject row = mine(g, table).FirstOrDefault(r => (string)r["inDate"] == inDate);
            if (row == null)
                return notFound("row");
            _tables[table].Remove(row);
            return new Reply(204, null);
        }
        #endregion

        #region notices, events, rank, coupons
        // rows sorted by inDate (newest first or oldest first), "limit" at a time, after "firstKey"
        private Reply page(List<JObject> rows, NameValueCollection query, bool newestFirst)
        {
            int limit = query["limit"] != null ? int.Parse(query["limit"]) : 10;
            IEnumerable<JObject> sorted = newestFirst ? rows.OrderByDescending(r => (string)r["inDate"], StringComparer.Ordinal) : rows.OrderBy(r => (string)r["inDate"], StringComparer.Ordinal);
            if (query["firstKey"] != null)
            {
                string key = (string)parse(query["firstKey"])["inDate"]["S"];
                sorted = sorted.Where(r => string.CompareOrdinal((string)r["inDate"], key) * (newestFirst ? -1 : 1) > 0);
            }
            List<JObject> rest = sorted.ToList();
            List<JObject> sent = rest.Take(limit).ToList();
            JObject reply = new JObject { ["rows"] = new JArray(sent.Select(typed)) };
            if (rest.Count > limit)
                reply["firstKey"] = new JObject { ["inDate"] = new JObject { ["S"] = sent.Last()["inDate"] } };
            return ok(reply);
        }

        private Reply one(JArray items, string inDate)
        {
            JToken item = items.FirstOrDefault(x => (string)x["inDate"] == inDate);
            return item == null ? notFound("inDate") : ok(new JObject { ["row"] = typed((JObject)item) });
        }

        private Reply rank(Gamer g, string uuid, string gap)
        {
            int dot = uuid.LastIndexOf('.');
            List<JObject> rows;
            if (dot < 0 || !_tables.TryGetValue(uuid.Substring(0, dot), out rows))
                return notFound("rank");
            string column = uuid.Substring(dot + 1);
            double score;
            var ranked = rows.Where(r => _gamers.ContainsKey((string)r["owner_inDate"]) && double.TryParse((string)r[column], out score))
                .GroupBy(r => (string)r["owner_inDate"])
                .Select(x => new { Gamer = _gamers[x.Key], Score = x.Max(r => double.Parse((string)r[column])) })
                .OrderByDescending(x => x.Score).ThenBy(x => x.Gamer.InDate, StringComparer.Ordinal)
                .Select((x, i) => new { x.Gamer, x.Score, Rank = i + 1 }).ToList();
            if (gap != null)
            {
                int mine = ranked.FindIndex(x => x.Gamer == g);
                if (mine < 0)
                    return notFound("gamer score");
                ranked = ranked.Where(x => Math.Abs(x.Rank - 1 - mine) <= int.Parse(gap)).ToList();
            }
            return ok(new JObject
            {
                ["rows"] = new JArray(ranked.Select(x => typed(new JObject { ["gamerInDate"] = x.Gamer.InDate, ["nickname"] = x.Gamer.Nickname, ["score"] = x.Score, ["rank"] = x.Rank }))),
                ["totalCount"] = ranked.Count
            });
        }

        private Reply useCoupon(Gamer g, string id)
        {
            JToken coupon = _data["coupons"].FirstOrDefault(c => (string)c["id"] == id);
            if (coupon == null)
                return notFound("coupon");
            if (!g.UsedCoupons.Add(id))
                return error(409, "DuplicatedParameterException", "Already used coupon");
            return ok(new JObject { ["title"] = coupon["title"], ["items"] = coupon["items"] });
        }
        #endregion

        #region rooms, receipt
        private JObject roomRow(Room room)
        {
            return typed(new JObject { ["roomId"] = room.Id, ["title"] = room.Title, ["state"] = room.State, ["gameInfo"] = room.GameInfo, ["owner"] = room.Owner, ["users"] = new JArray(room.Users) });
        }

        private Reply createRoom(Gamer g, JObject body)
        {
            Room room = new Room { Id = "room" + (++_roomCount), Title = (string)body["title"], State = (string)body["state"], GameInfo = (string)body["gameInfo"], Owner = g.InDate };
            room.Users.Add(g.InDate);
            _rooms[room.Id] = room;
            return new Reply(201, new JObject { ["roomId"] = room.Id });
        }

        private Reply joinRoom(Gamer g, string id)
        {
            Room room;
            if (!_rooms.TryGetValue(id, out room))
                return notFound("room");
            if (room.Users.Contains(g.InDate))
                return error(409, "DuplicatedParameterException", "Already joined");
            room.Users.Add(g.InDate);
            return new Reply(204, null);
        }

        private Reply exitRoom(Gamer g, string id)
        {
            Room room;
            if (!_rooms.TryGetValue(id, out room) || !room.Users.Remove(g.InDate))
                return notFound("room user");
            return new Reply(204, null);
        }

        private Reply updateRoom(Gamer g, string id, JObject body)
        {
            Room room;
            if (!_rooms.TryGetValue(id, out room))
                return notFound("room");
            if (room.Owner != g.InDate)
                return error(403, "ForbiddenException", "not the room owner");
            if (((string)body["title"] ?? "").Length > 0) room.Title = (string)body["title"];
            if (((string)body["state"] ?? "").Length > 0) room.State = (string)body["state"];
            if (((string)body["gameInfo"] ?? "").Length > 0) room.GameInfo = (string)body["gameInfo"];
            return new Reply(204, null);
        }

        private Reply deleteRoom(Gamer g, string id)
        {
            Room room;
            if (!_rooms.TryGetValue(id, out room))
                return notFound("room");
            if (room.Owner != g.InDate)
                return error(403, "ForbiddenException", "not the room owner");
            _rooms.Remove(id);
            return new Reply(204, null);
        }

        private Reply receipt(JObject body)
        {
            string purchaseToken = (string)body["token"];
            lock (_purchases)
            {
                if (purchaseToken == null || !_purchases.Contains(purchaseToken))
                    return error(400, "InvalidReceiptException", "invalid purchase token");
            }
            return ok(new JObject { ["productId"] = body["productId"], ["token"] = purchaseToken, ["valid"] = true });
        }
        #endregion

        #region helpers
        private string nextInDate()
        {
            DateTime now = DateTime.UtcNow;
            _lastInDate = now > _lastInDate.AddMilliseconds(1) ? now : _lastInDate.AddMilliseconds(1);
            return _lastInDate.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        }

        // a row with DynamoDB-style typed values (the stand-in's own "owner_inDate" left out)
        private static JObject typed(JObject row)
        {
            return new JObject(row.Properties().Where(p => p.Name != "owner_inDate").Select(p => new JProperty(p.Name, typedValue(p.Value))));
        }

        private static JObject typedValue(JToken value)
        {
            switch (value.Type)
            {
                case JTokenType.Integer:
                case JTokenType.Float: return new JObject { ["N"] = ((JValue)value).ToString(System.Globalization.CultureInfo.InvariantCulture) };
                case JTokenType.Boolean: return new JObject { ["BOOL"] = value };
                case JTokenType.Null: return new JObject { ["NULL"] = true };
                case JTokenType.Array: return new JObject { ["L"] = new JArray(value.Select(typedValue)) };
                case JTokenType.Object: return new JObject { ["M"] = typed((JObject)value) };
                default: return new JObject { ["S"] = (string)value };
            }
        }

        private static JToken parse(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }

        private static Reply ok(JObject body)
        {
            return new Reply(200, body);
        }

        private static Reply notFound(string what)
        {
            return error(404, "NotFoundException", what + " not found");
        }

        private static Reply error(int status, string errorCode, string message)
        {
            return new Reply(status, new JObject { ["errorCode"] = errorCode, ["message"] = message });
        }
        #endregion
    }
}
