/*
 * Checks online play against the BackEnd server reached through Sdk.Backend. The test code signs
 * in directly to plant or read rows, while Play scripts and the game's own login drive the game
 * side. Each test starts with the game reset and the local player's rows deleted from the
 * character, item, stage and score tables, and Dispose deletes them again. All these tests use one
 * account, so they share the xUnit collection "BackEnd", whose tests xUnit does not run in
 * parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BackEnd;
using LitJson;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Playing online against the BackEnd server stand-in. The game signs in as the sign-in stand-in's one local
    // player ("LocalPlayer", one federation token), so every signed-in run shares that server account: each test
    // here starts from, and leaves, the account without rows (its next login is a first login).
    [Collection("BackEnd")]
    public class OnlineTests : IDisposable
    {
        /// <summary>
        /// One static Backend handle serves every test and helper in the class.
        /// </summary>
        private static readonly Backend _backend = Sdk.Backend;

        public OnlineTests()
        {
            // The game state is reset before the server rows are cleared, so each test starts
            // clean on both sides.
            new Play().Reset();
            ClearLocalPlayer();
        }

        public void Dispose() { ClearLocalPlayer(); }

        [Fact]
        public void SignedIn_TheLobbyShowsThePlayersName_AndAPurchaseComesBackFromTheServerAfterARestart()
        {
            // The lobby shows 3 leaves before the purchase and 1 after it, so Goods0 cost 2
            // leaves. Cp rises from the first-login default of 5 to 6.
            Play play = startInTheLobby();
            string[] screens = play.Screens("wait 4", "tap Play", "wait 5", "show",
                "tap BtnShop", "wait 2", "tap Goods0", "wait 1", "tap GoodsBuyOk", "wait 3", "show");
            // a restart on another device (no local data): what the lobby shows comes from the server
            string lobby = new Play().Screens("wait 4", "tap Play", "wait 5", "show")[0];

            Assert.Contains("UserID: LocalPlayer", screens[0]);
            Assert.Equal("3", label(screens[0], "BtnLeaf"));
            Assert.Equal("1", label(screens[1], "ShopLeaf"));
            Assert.Equal("1", label(lobby, "BtnLeaf"));
            Assert.Equal("6", column("character", "Cp"));
        }

        [Fact]
        public void Ranking_PagesShowTheStoredScoresInOrderWithThePlayersOwnRow_AndStopAtTheFirstAndLastDungeon()
        {
            Play play = startInTheLobby();
            // The random suffixes keep these names from matching rows left by other runs.
            string best = "Best-" + Guid.NewGuid().ToString("N").Substring(0, 6), low = "Low-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            insertScore(best, "rank14", 900);
            insertScore(low, "rank14", 100);
            // insertScore with a name signs in as a new gamer, so the local player signs in again
            // before inserting its own score.
            signInAsLocalPlayer();
            insertScore(null, "rank14", 500);

            List<string> commands = new List<string> { "wait 4", "tap Play", "wait 5", "tap BtnRank", "wait 1", "show" };
            // Fifteen taps starting from Dungeon-01 would pass Dungeon-15 if paging did not stop
            // there, and fifteen left taps check the stop at Dungeon-01. The rank14 column must
            // appear on the Dungeon-15 page.
            commands.AddRange(Enumerable.Repeat("tap RankRight", 15));
            commands.Add("show");
            commands.AddRange(Enumerable.Repeat("tap RankLeft", 15));
            commands.Add("show");
            string[] screens = play.Screens(commands.ToArray());

            Assert.Contains("Dungeon: Dungeon-01", screens[0]);
            Assert.Contains("Dungeon: Dungeon-15", screens[1]);
            // Scores of 900, 500 and 100 give ranks 1, 2 and 3. The local player's 500 shows both
            // in the list and in its own MyRank row.
            Assert.Matches("Rank: 1\\s+Name: " + best + "\\s+Score: 900\\s+Cell\\(Clone\\)\\s+Rank: 3\\s+Name: " + low + "\\s+Score: 100", screens[1]);
            Assert.Matches("MyRank\\s+Rank: 2\\s+Name: LocalPlayer\\s+Score: 500", screens[1]);
            Assert.Contains("Dungeon: Dungeon-01", screens[2]);
        }

        [Fact]
        public void Ranking_AGuestsPanelOpensOnTheLastClearedHellDungeon()
        {
            string fresh = Play.Guest().Screens("wait 4", "tap Play", "wait 8", "tap BtnRank", "wait 1", "show")[0];
            // A saved last-cleared boss index of 21 must open the panel on Dungeon-03.
            string cleared = Play.Guest(",\"LocalUserData_LastClearBossStageIndex\":\"21\"").Screens("wait 4", "tap Play", "wait 8", "tap BtnRank", "wait 1", "show")[0];

            Assert.Contains("Dungeon: Dungeon-01", fresh);
            Assert.Contains("Dungeon: Dungeon-03", cleared);
        }

        [Fact]
        public void ServerWaits_EachHasItsOwnTimeLimit_SoShortOnesInARowRaiseNoNetworkError()
        {
            Play.Guest().Boot("wait 4");
            // Three 4 s waits add up to 12 s without an error, while one 11 s wait raises it. So
            // the limit applies to each wait separately and lies between 4 and 11 s.
            for (int i = 0; i < 3; i++)
            {
                UIManager.Instance.SetActiveServerLoading(true);
                Player.Wait(4);
                UIManager.Instance.SetActiveServerLoading(false);
            }
            Assert.False(UIManager.Instance.IsActiveGlobalPopup());

            UIManager.Instance.SetActiveServerLoading(true);
            Player.Wait(11);
            Assert.True(UIManager.Instance.IsActiveGlobalPopup());
        }

        [Fact]
        public void FirstLogin_WritesServerUserDataDefaults_ALaterLoginReadsTheSameRows()
        {
            // column asserts exactly one row per table, so the second login must read the first
            // login's rows and add none.
            login();
            login();

            Assert.Equal("5", column("character", "Cp"));
            Assert.Equal("True", column("character", "IsTutorialShow"));
            Assert.Equal("3", column("item", "Leaf"));
            Assert.Equal("0", column("item", "Coin"));
            Assert.Equal("False", column("item", "IK"));
            Assert.Equal("0", column("stage", "Ls"));
            Assert.Equal("LocalPlayer", NetworkManager.Instance.UserNickName);
            Assert.Equal("GOOGLE", NetworkManager.Instance.LoginType);
            Assert.Equal(DateTime.UtcNow.Date, ServerUserData.Instance.ServerNOWDateDateTime.ToUniversalTime().Date);
        }

        [Fact]
        public void EachSaveReachesItsTable_AndTheNextLoginReadsItBack()
        {
            login();
            ServerUserData data = ServerUserData.Instance;
            // Each group of setters is followed by its own update call. The asserts then check
            // which table each value reached, with Ch in character and Coin in item.
            data.SetCp(7);
            data.SetIsTutorialShow(false);
            data.UpdateServerCharDate();
            data.SetCh(4);
            data.SetCoin(120);
            data.UpdateServerUserGoodsData();
            data.SetIK(true);
            data.UpdateServerItemData();
            DateTime day = new DateTime(2026, 3, 4, 5, 6, 7);
            data.SetIKUC(1);
            data.SetLs(9);
            data.SetLSD(day);
            data.UpdateServerStageEndDate();

            Assert.Equal(new[] { "7", "4", "False", "120", "True", "1", "9" },
                new[] { column("character", "Cp"), column("character", "Ch"), column("character", "IsTutorialShow"),
                        column("item", "Coin"), column("item", "IK"), column("item", "IKUC"), column("stage", "Ls") });
            // A fresh login builds a new instance, so these values come back from the server rows.
            login();
            data = ServerUserData.Instance;
            Assert.Equal(new object[] { 7, 4, false, 120, true, 1, 9, day }, new object[] { data.Cp, data.Ch, data.IsTutorialShow, data.Coin, data.IK, data.IKUC, data.Ls, data.LSD });
        }

        [Fact]
        public void SameDayChecks_CompareTheDate_SoTheSameDayOfAnotherMonthIsANewDay()
        {
            // The UtilitySetting checks below read the values set on this object, without any
            // login.
            ServerUserData data = new ServerUserData();
            data.SetLs(8);
            data.SetLSD(new DateTime(2026, 1, 15, 23, 0, 0));

            // A current time earlier on the same calendar date as LSD counts as the same day: goal
            // 5, check 2. The same day of the month one month later counts as a new day: goal 6,
            // check 1.
            data.SetServerNOWDateTime(new DateTime(2026, 1, 15, 1, 0, 0));
            Assert.Equal(5, UtilitySetting.GetTodayClearGoalStageIndex_SERVER());
            Assert.Equal(2, UtilitySetting.IsPossibletoPlayStage_SERVER(false, 9));

            data.SetServerNOWDateTime(new DateTime(2026, 2, 15, 1, 0, 0));
            Assert.Equal(6, UtilitySetting.GetTodayClearGoalStageIndex_SERVER());
            Assert.Equal(1, UtilitySetting.IsPossibletoPlayStage_SERVER(false, 9));
        }

        // The game's own login, in-process as the start joins it (NativeManager's sign-in, then NetworkManager's).
        private void login()
        {
            // The managers are created once per process and reused by later logins.
            if (null == NetworkManager.Instance)
            {
                GameObject main = new GameObject("Main");
                main.AddComponent<NativeManager>();
                main.AddComponent<NetworkManager>();
            }
            bool done = false;
            // The callback must have run within the 2 s wait, or the assertion fails.
            NetworkManager.Instance.Login(() => done = true);
            Player.Wait(2);
            Assert.True(done);
        }

        // A first login and the tutorial flag turned off on the server, so the next start goes to the lobby.
        private Play startInTheLobby()
        {
            Play play = new Play();
            // The game boots for 4 s and performs its own first login before the test reads the
            // row.
            play.Run("wait 4");
            signInAsLocalPlayer();
            Param param = new Param();
            param.Add("IsTutorialShow", "False");
            // column also asserts that the first login created exactly one character row, whose
            // inDate the update targets.
            Assert.True(_backend.GameInfo.update("character", column("character", "inDate"), param).IsSuccess());
            return play;
        }

        private static void signInAsLocalPlayer()
        {
            // Sign-up with the local user's federation token is asserted to succeed on every call,
            // including after the account already exists.
            GooglePlayGames.PlayGamesLocalUser user = new GooglePlayGames.PlayGamesLocalUser();
            user.Authenticate(null);
            Assert.True(_backend.BMember.SignUp(user.GetIdToken(), "google").IsSuccess());
        }

        internal static void ClearLocalPlayer()
        {
            signInAsLocalPlayer();
            foreach (string table in new[] { "character", "item", "stage", "score" })
            {
                // findList asks for at most 100 rows per table.
                JsonData rows = _backend.GameInfo.findList(table, 100).rows();
                for (int i = 0; i < rows.Count; i++)
                    _backend.GameInfo.delete(table, rows[i]["inDate"]["S"].ToString());
            }
        }

        // A column of the local player's one row of a table, as stored on the server.
        private string column(string table, string name)
        {
            signInAsLocalPlayer();
            JsonData rows = _backend.GameInfo.findList(table, 100).rows();
            Assert.Equal(1, rows.Count);
            // The value is taken from the "S" field as text, so numbers and flags compare as
            // strings such as "5" or "True".
            return rows[0][name]["S"].ToString();
        }

        private void insertScore(string nickname, string rank, int score)
        {
            if (nickname != null)
                Sdk.NewGamer(nickname);
            Param param = new Param();
            param.Add(rank, score.ToString());
            Assert.True(_backend.GameInfo.insert("score", param).IsSuccess());
        }

        // The label shown under an object of a screen.
        private static string label(string screen, string name)
        {
            // Searches from the first occurrence of name and returns the first Label value after
            // it, up to whitespace. It returns an empty string when no label follows. If name does
            // not appear at all, IndexOf gives -1 and Substring throws
            // ArgumentOutOfRangeException.
            return Regex.Match(screen.Substring(screen.IndexOf(name)), "Label: (\\S+)").Groups[1].Value;
        }
    }
}
