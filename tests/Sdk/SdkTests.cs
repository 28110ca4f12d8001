/*
 * Runs the BackEnd SDK against the server that Sdk starts in this process, with one test for each
 * SDK area: members, game rows and charts, notices and events, ranks, coupons, rooms, receipts,
 * server time, the callback forms and calls made with no access token. Most tests sign up fresh
 * gamers with random ids, so rows and names left by other tests do not collide. The SDK acts for
 * one logged-in gamer at a time, so the order of sign-ups and logins inside a test decides whose
 * data each call reads and writes. Status codes are compared as strings, such as "401".
 */
using System;
using System.Linq;
using BackEnd;
using BackEnd.Value;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Joining the "BackEnd" collection keeps these tests from running alongside other tests that
    /// switch the SDK's logged-in gamer.
    /// </summary>
    [Collection("BackEnd")]
    public class SdkTests
    {
        /// <summary>
        /// Reading Sdk.Backend runs Sdk's static constructor first, which starts the server on a
        /// free port and initialises the SDK.
        /// </summary>
        private readonly Backend _backend = Sdk.Backend;

        [Fact]
        public void Member_SignUpLoginNicknameLogout()
        {
            Back_Member member = _backend.BMember;
            string id = "gamer-" + Guid.NewGuid().ToString("N");

            // Signing up also logs the gamer in: the access token in the result is the one saved
            // in PlayerPrefs under "access_token".
            BackendReturnObject signUp = member.customSignUp(id, "pw");
            Assert.True(signUp.IsSuccess());
            Assert.Equal(signUp.getAccessToken(), PlayerPrefs.GetString("access_token"));
            Assert.True(member.customLogin(id, "pw").IsSuccess());
            Assert.True(member.Login().IsSuccess());
            Assert.True(member.CreateNickname(false, "nick-" + id).IsSuccess());
            Assert.True(member.PutDeviceToken("device-token").IsSuccess());
            Assert.True(member.getTBC().IsSuccess());

            // Once logged out, an authorised call such as getTBC reports "401" instead of
            // succeeding.
            Assert.True(member.Logout().IsSuccess());
            Assert.Equal("401", member.getTBC().GetStatusCode());
        }

        [Fact]
        public void Member_Failures()
        {
            Back_Member member = _backend.BMember;
            string taken = "taken-" + Guid.NewGuid().ToString("N");
            // NewGamer signs up, takes the nickname `taken` and leaves the SDK logged in as this
            // gamer.
            string id = Sdk.NewGamer(taken);

            // A wrong password on a known id gives "401", and signing up that id again gives
            // "409".
            Assert.Equal("401", member.customLogin(id, "wrong").GetStatusCode());
            Assert.Equal("409", member.customSignUp(id, "pw").GetStatusCode());

            // A second gamer takes over the session, so the request below asks for the first
            // gamer's nickname on someone else's behalf and gets the duplicate error.
            Sdk.NewGamer();
            BackendReturnObject nickname = member.CreateNickname(false, taken);
            Assert.False(nickname.IsSuccess());
            Assert.Equal("409", nickname.GetStatusCode());
            Assert.Equal("DuplicatedParameterException", nickname.GetErrorCode());

            Assert.True(member.SignOut().IsSuccess());
            // An id that was never signed up (the "gamer" prefix swapped for "nobody") gives
            // "404", not the wrong-password "401".
            Assert.Equal("404", member.customLogin(id.Replace("gamer", "nobody"), "pw").GetStatusCode());
        }

        [Fact]
        public void GameInfo_InsertUpdateFindPagingDeleteLog()
        {
            GameInfoData gameInfo = _backend.GameInfo;
            Sdk.NewGamer();
            // Inserts three "character" rows with levels 1, 2 and 3; inDates keeps their keys in
            // insertion order.
            string[] inDates = Enumerable.Range(1, 3).Select(level =>
            {
                Param param = new Param();
                param.Add("level", level.ToString());
                BackendReturnObject inserted = gameInfo.insert("character", param);
                Assert.True(inserted.IsSuccess() && inserted.hasInDate());
                return inserted.getInDate();
            }).ToArray();

            Param change = new Param();
            change.Add("level", "10");
            Assert.True(gameInfo.update("character", inDates[0], change).IsSuccess());
            // Row values come back typed, so the level is read through its "S" wrapper: "10" after
            // the update.
            Assert.Equal("10", gameInfo.findOne("character", inDates[0]).GetReturnValuetoJSON()["row"]["level"]["S"].ToString());

            // With a limit of 2 over three rows, the first page holds two rows and a firstKey.
            // Passing that key returns the one row left, which is the third insert, and no
            // firstKey, so pages follow insertion order.
            BackendReturnObject first = gameInfo.findList("character", 2);
            Assert.Equal(2, first.rows().Count);
            Assert.True(first.hasFirstKey());
            BackendReturnObject second = gameInfo.findList("character", first.firstKey().ToString(), 2);
            Assert.Equal(1, second.rows().Count);
            Assert.Equal(inDates[2], second.rows()[0]["inDate"]["S"].ToString());
            Assert.False(second.hasFirstKey());

            // Deleting the middle row makes findOne give "404" for it, and an unlimited list then
            // holds two rows.
            Assert.True(gameInfo.delete("character", inDates[1]).IsSuccess());
            Assert.Equal("404", gameInfo.findOne("character", inDates[1]).GetStatusCode());
            Assert.Equal(2, gameInfo.findList("character").rows().Count);

            Param log = new Param();
            log.Add("item", "gem_100");
            Assert.True(gameInfo.insertLog("purchase", log).IsSuccess());
            Assert.Contains("character", gameInfo.findTableList().GetReturnValue());
            // getChart saves the chart in PlayerPrefs under "itemChart"; the check looks for the
            // item "Potion" in what was saved.
            BackendReturnObject charts = gameInfo.getChart();
            Assert.True(charts.IsSuccess());
            Assert.Contains("Potion", PlayerPrefs.GetString("itemChart"));

            // With no session getChart gives "401", but saveChart still writes the earlier result
            // to PlayerPrefs, so saving a chart needs no login.
            Assert.True(_backend.BMember.Logout().IsSuccess());
            Assert.Equal("401", gameInfo.getChart().GetStatusCode());
            gameInfo.saveChart(charts);
            Assert.Contains("Potion", PlayerPrefs.GetString("itemChart"));
        }

        [Fact]
        public void NoticesAndEvents()
        {
            Sdk.NewGamer();
            // The server holds three notices: an unlimited list returns all of them, and a limit
            // of 2 returns two rows plus a firstKey.
            Assert.Equal(3, _backend.Notice.noticeList().rows().Count);
            BackendReturnObject page = _backend.Notice.noticeList(2);
            Assert.Equal(2, page.rows().Count);
            // Continuing from that key gives the third notice, and its inDate is then used to
            // fetch its title with noticeOne.
            BackendReturnObject rest = _backend.Notice.noticeList(page.firstKey().ToString(), 2);
            Assert.Equal(1, rest.rows().Count);
            string inDate = rest.rows()[0]["inDate"]["S"].ToString();
            Assert.Equal("Welcome to Lost Heart", _backend.Notice.noticeOne(inDate).GetReturnValuetoJSON()["row"]["title"]["S"].ToString());

            BackendReturnObject events = _backend.Event.eventList();
            Assert.Equal(2, events.rows().Count);
            Assert.True(_backend.Event.eventOne(events.rows()[0]["inDate"]["S"].ToString()).IsSuccess());
        }

        [Fact]
        public void Rank_FromStoredScores()
        {
            // Both nicknames are random. The second gamer scores 200; the first gamer then scores
            // 100 and 300.
            string first = "first-" + Guid.NewGuid().ToString("N"), second = "second-" + Guid.NewGuid().ToString("N");
            string secondId = Sdk.NewGamer(second);
            insertScore("200");
            Sdk.NewGamer(first);
            insertScore("100");
            insertScore("300");

            // The rank name matches the "score" table and "rank1" column that insertScore writes
            // to.
            Assert.Contains("score.rank1", _backend.Rank.rankList().GetReturnValue());
            BackendReturnObject rank = _backend.Rank.rankOne("score.rank1");
            // Scores rank from highest down: the first gamer's 300 is above the second gamer's
            // 200.
            Assert.Equal(first, rank.rows()[0]["nickname"]["S"].ToString());
            Assert.Equal("300", rank.rows()[0]["score"]["N"].ToString());
            Assert.Equal(second, rank.rows()[1]["nickname"]["S"].ToString());

            // Logged in again as the second gamer, getMyRank returns one row, that gamer's own, at
            // rank "2".
            Sdk.LoginAs(secondId);
            BackendReturnObject mine = _backend.Rank.getMyRank("score.rank1", 0);
            Assert.Equal(1, mine.rows().Count);
            Assert.Equal("2", mine.rows()[0]["rank"]["N"].ToString());
        }

        /// <summary>
        /// Writes one "score" row for whoever is logged in and asserts success, so a failed insert
        /// stops the test here.
        /// </summary>
        private void insertScore(string score)
        {
            Param param = new Param();
            param.Add("rank1", score);
            Assert.True(_backend.GameInfo.insert("score", param).IsSuccess());
        }

        [Fact]
        public void Coupon_ListAndUseOnce()
        {
            Sdk.NewGamer();
            // A coupon works once per gamer: the first use succeeds, a second gives "409" and the
            // code leaves this gamer's list; an unknown code gives "404".
            Assert.Contains("HEART100", _backend.Coupon.couponList().GetReturnValue());
            Assert.True(_backend.Coupon.couponUse("HEART100").IsSuccess());
            Assert.Equal("409", _backend.Coupon.couponUse("HEART100").GetStatusCode());
            Assert.DoesNotContain("HEART100", _backend.Coupon.couponList().GetReturnValue());
            Assert.Equal("404", _backend.Coupon.couponUse("NO-SUCH-COUPON").GetStatusCode());
        }

        [Fact]
        public void Rooms_CreateJoinUpdateExitDelete()
        {
            _Room rooms = _backend.Room;
            // The owner's id is kept so the session can return to the owner after another gamer
            // has joined.
            string owner = Sdk.NewGamer();
            string roomId = rooms.createRoom("room", "waiting", "{}").GetReturnValuetoJSON()["roomId"].ToString();
            Assert.Contains(roomId, rooms.getRommList().GetReturnValue());

            // A second gamer joins, which makes two users in the room. A gamer who is not the
            // owner gets "403" when updating the room.
            Sdk.NewGamer();
            Assert.True(rooms.joinRoom(roomId).IsSuccess());
            Assert.Equal(2, rooms.getRoom(roomId).GetReturnValuetoJSON()["row"]["users"]["L"].Count);
            Assert.Equal("403", rooms.updateRoom(roomId, "mine").GetStatusCode());
            Assert.True(rooms.exitRoom(roomId).IsSuccess());

            // Back as the owner, renaming and deleting succeed; after the delete getRoom gives
            // "404".
            Sdk.LoginAs(owner);
            Assert.True(rooms.updateRoom(roomId, "renamed").IsSuccess());
            Assert.Equal("renamed", rooms.getRoom(roomId).GetReturnValuetoJSON()["row"]["title"]["S"].ToString());
            Assert.True(rooms.deleteRoom(roomId).IsSuccess());
            Assert.Equal("404", rooms.getRoom(roomId).GetStatusCode());
        }

        [Fact]
        public void Receipt_InvalidUnlessRegistered()
        {
            Sdk.NewGamer();
            // A new purchase token on each run means the server has not seen it before
            // RegisterPurchase below; until then the same receipt fails validation.
            string purchaseToken = "purchase-" + Guid.NewGuid().ToString("N");
            string receipt = googleReceipt("gem_100", purchaseToken);

            Assert.False(_backend.Receipt.isValidateGooglePurchase(receipt, "gem_100").IsSuccess());
            BackendServer.Server.RegisterPurchase(purchaseToken);
            Assert.True(_backend.Receipt.isValidateGooglePurchase(receipt, "gem_100").IsSuccess());
        }

        /// <summary>
        /// Builds three layers of JSON, each serialised to a string inside the next: the purchase
        /// fields in "json", that string and a signature in "Payload", then the payload with the
        /// store and transaction id. ShopRuleTests.purchaseToken undoes the same nesting.
        /// </summary>
        private static string googleReceipt(string productId, string purchaseToken)
        {
            string json = JsonConvert.SerializeObject(new { orderId = "GPA.1", packageName = "com.example.game", productId, purchaseTime = 1L, purchaseState = 0, purchaseToken });
            string payload = JsonConvert.SerializeObject(new { json, signature = "signature" });
            return JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = "GPA.1", Payload = payload });
        }

        [Fact]
        public void ServerTime()
        {
            Sdk.NewGamer();
            BackendReturnObject time = _backend.Utils.ServerTime();
            Assert.True(time.IsSuccess());
            // The reported time, read as UTC, must be within a minute of this machine's clock, so
            // the server gives the current time rather than a fixed one.
            DateTime utc = DateTime.Parse(time.GetReturnValuetoJSON()["utcTime"].ToString()).ToUniversalTime();
            Assert.True(Math.Abs((utc - DateTime.UtcNow).TotalMinutes) < 1);
        }

        [Fact]
        public void AsyncForms_CallBack()
        {
            string id = Sdk.NewGamer();
            Param param = new Param();
            param.Add("level", "1");

            // Sdk.Wait supplies the callback as the last argument and fails the test if it is not
            // called within ten seconds.
            BackendReturnObject login = Sdk.Wait(done => _backend.BMember.customLogin(id, "pw", done));
            Assert.True(login.IsSuccess());
            Assert.Equal(login.getAccessToken(), PlayerPrefs.GetString("access_token"));
            Assert.True(Sdk.Wait(done => _backend.BMember.getTBC(done)).IsSuccess());
            Assert.True(Sdk.Wait(done => _backend.GameInfo.insert("item", param, done)).IsSuccess());
            // Clearing "itemChart" first shows that the callback form of getChart saves the chart
            // again.
            PlayerPrefs.SetString("itemChart", "");
            Assert.True(Sdk.Wait(done => _backend.GameInfo.getChart(done)).IsSuccess());
            Assert.Contains("Potion", PlayerPrefs.GetString("itemChart"));
            Assert.True(Sdk.Wait(done => _backend.Notice.noticeList(10, done)).IsSuccess());
            Assert.True(Sdk.Wait(done => _backend.Event.eventList(10, done)).IsSuccess());
            Assert.True(Sdk.Wait(done => _backend.Rank.rankList(done)).IsSuccess());
            Assert.True(Sdk.Wait(done => _backend.Coupon.couponList(done)).IsSuccess());
            Assert.True(Sdk.Wait(done => _backend.Room.getRommList(done)).IsSuccess());
            // The token "unpaid" was never registered, so the callback form of receipt validation
            // reports "400".
            Assert.Equal("400", Sdk.Wait(done => _backend.Receipt.isValidateGooglePurchase(googleReceipt("gem_100", "unpaid"), "gem_100", done)).GetStatusCode());
            Assert.True(Sdk.Wait(done => _backend.Utils.ServerTime(done)).IsSuccess());
            Assert.True(Sdk.Wait(done => _backend.BMember.Login(done)).IsSuccess());

            Sdk.LoginAs(id);
            Assert.True(Sdk.Wait(done => _backend.BMember.Logout(done)).IsSuccess());
        }

        [Fact]
        public void NoAccessToken_GivesEmptyResult()
        {
            // One Token with an empty access token is shared by new notice, rank and room clients
            // built on the SDK's own urls, so they reach the same server without credentials.
            Token none = new Token();
            _Notice notice = new _Notice(none, "test-app", "test-signature-key", "os", "device", _backend.urls);
            _Rank rank = new _Rank(none, "test-app", "test-signature-key", "os", "device", _backend.urls);
            _Room room = new _Room(none, "test-app", "test-signature-key", "os", "device", _backend.urls);
            none.setAccessToken("");

            // The direct calls and the callback forms must each return a result with no status
            // code that is not a success, unlike the "401" that a logged-out session gets.
            foreach (BackendReturnObject BRO in new[] { notice.noticeList(), rank.rankList(), room.getRommList(),
                Sdk.Wait(done => notice.noticeList(10, done)), Sdk.Wait(done => rank.rankList(done)), Sdk.Wait(done => room.getRommList(done)) })
            {
                Assert.Null(BRO.GetStatusCode());
                Assert.False(BRO.IsSuccess());
            }
        }
    }
}
