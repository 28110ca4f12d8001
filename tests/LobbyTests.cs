/*
 * Drives the title and lobby through scripts of commands (wait, tap, key, show) run by Play, and
 * checks the text dumps of the screens it returns. Most tests build a guest whose saved data is
 * extended by a JSON fragment that starts with a comma, run one script, and read the results by
 * index in the order of the script's show commands. The Jobs region follows what a player does by
 * tapping. The Rules region changes static game state in this process between commands to reach
 * cases that taps alone cannot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LobbyTests
    {
        // From the title into the lobby (the day animation ends about 3 s after it starts).
        const string Enter = "wait 4\ntap Play\nwait 9";

        // One trip into the tutorial stage and back to the lobby through the pause popup.
        const string Trip = "tap BtnDungeon\nwait 1\ntap StageBtn(Clone)#1\nwait 0.5\ntap BtnStart\nwait 5\ntap btn_Pause\nwait 0.5\ntap btn_Lobby\nwait 6";

        /// <summary>
        /// Joins the commands and splits them again on newlines, so multi-line scripts such as
        /// Enter or Trip become single commands among the others.
        /// </summary>
        static string[] screens(Play play, params string[] commands)
        {
            return play.Screens(string.Join("\n", commands).Split('\n'));
        }

        #region Jobs (through the start)
        [Fact]
        public void Entry_FirstVisitPlaysTheDayAnimationWithItsDayNumber_ThenTheMainLobby()
        {
            // The first show comes 2 s after Play, inside the day animation, and the second comes
            // after it ends. With a last-cleared scenario index of 7, the alert reads day 5.
            string[] s = screens(Play.Guest(",\"LocalUserData_LastClearScenarioStageIndex\":\"7\""), "wait 4", "tap Play", "wait 2", "show", "wait 5", "show");

            Assert.Contains("DayNum: 5", s[0]);
            Assert.DoesNotContain("MainLobby", s[0]);
            Assert.DoesNotContain("DayAlert", s[1]);
            Assert.Contains("BtnStory", s[1]);
        }

        [Fact]
        public void TopBar_ShowsTheSavedCounts_AndItsButtonsOpenTheShopTabsAndTheLoginPopup()
        {
            // Each shop button is followed by ShopExit, so the next button is tapped from the bare
            // lobby. The saved coin count 1234 must appear with a thousands separator.
            string[] s = screens(Play.Guest(",\"LocalUserData_CharacterHeartCnt\":\"4\",\"LocalUserData_LeafCnt\":\"12\",\"LocalUserData_CoinCnt\":\"1234\""),
                Enter, "show", "tap BtnHearts", "show", "tap ShopExit", "tap BtnLeaf", "show", "tap ShopExit", "tap BtnCoin", "show", "tap ShopExit", "tap BtnLogin", "show");

            Assert.Contains("Heart3: [sprite icon_hp_full]", s[0]);
            Assert.Contains("Heart4: [sprite icon_hp_lock]", s[0]);
            Assert.Contains("Label: 12", s[0]);
            Assert.Contains("Label: 1,234", s[0]);
            // A guest shows the inactive login sprite and GUEST as its id.
            Assert.Contains("BtnLogin: [sprite login_inactive]\n          UserID: GUEST", s[0]);
            Assert.Contains("StatGrid", s[1]);
            Assert.Contains("ItemGrid", s[2]);
            Assert.Contains("CoinGrid", s[3]);
            Assert.Contains("LoginStatus\n        Status: GUEST", s[4]);
        }

        [Fact]
        public void Options_ChangeAndAreKeptAfterARestart()
        {
            Play play = Play.Guest();
            // The same Play runs twice, so the second run starts again from the title and must
            // read back what the first run saved. before[0] holds the defaults: English checked,
            // the right-hand button dimmed and music on.
            string[] before = screens(play, Enter, "tap BtnOption", "show", "tap BtnKorean", "tap BtnVibrate", "tap BtnMusic", "tap BtnPush", "tap BtnRight", "tap BtnClose", "show");
            string[] after = screens(play, Enter, "tap BtnOption", "show");

            Assert.Contains("BtnEnglish\n          Label: English\n          Check", before[0]);
            Assert.Contains("BtnRight: [dimmed]", before[0]);
            Assert.DoesNotContain("BtnMusic: [dimmed]", before[0]);
            Assert.DoesNotContain("OptionPopup", before[1]);
            // Each of the four toggled switches must now be dimmed, and the hand setting must have
            // moved to the left.
            foreach (string dimmed in new[] { "BtnVibrate: [dimmed]", "BtnMusic: [dimmed]", "BtnPush: [dimmed]", "BtnLeft: [dimmed]" })
            {
                Assert.Contains(dimmed, after[0]);
            }
            Assert.Contains("BtnKorean\n          Label: 한국어\n          Check", after[0]);
            Assert.DoesNotContain("BtnRight: [dimmed]", after[0]);
        }

        [Fact]
        public void MusicOff_SilencesTheMusic_AndItStaysSilentUntilTurnedOn()
        {
            Play play = Play.Guest();
            // Boot and Do run commands on this one Play, so the sound state can be read directly
            // between them.
            play.Boot("wait 4", "tap Play", "wait 8");
            Assert.True(SoundManager.Instance._sourceBGM.isPlaying);

            play.Do("tap BtnOption", "tap BtnMusic");
            Assert.False(SoundManager.Instance._sourceBGM.isPlaying);
            // A new track request while music is off must also stay silent, not only the track
            // that was already playing.
            SoundManager.Instance.PlayBGM("LostHeart_Title");
            Assert.False(SoundManager.Instance._sourceBGM.isPlaying);

            play.Do("tap BtnMusic");
            Assert.True(SoundManager.Instance._sourceBGM.isPlaying);
        }

        [Fact]
        public void Story_ListsMove_ALockedStoryWarns_AnUnlockedOnePlaysAndCloses()
        {
            // The saved states open episode index 1 and organ index 0. StoryBtn(Clone)#1 must give
            // the locked warning and #2 must play episode_02.
            string[] s = screens(Play.Guest(",\"OptionSetting_EpisodeState_1\":\"1\",\"OptionSetting_OrganState_0\":\"1\""),
                Enter, "tap BtnStory", "show", "tap StoryRight", "show", "tap StoryLeft", "show", "tap StoryBtn(Clone)#1", "wait 1", "show", "tap BtnOk",
                "tap StoryBtn(Clone)#2", "wait 1", "show", "wait 5", "show", "tap BtnOrgan", "wait 0.1", "show", "tap StoryExit", "show");

            // The episode list holds 7 buttons, and the organ list checked at s[6] holds 8.
            Assert.Equal(7, s[0].Split('\n').Count(l => l.Trim() == "StoryBtn(Clone)"));
            Assert.Contains("Label: Ep.2", s[0]);
            // One tap on StoryRight scrolls by 230,0. StoryLeft returns to the start, where the
            // dump carries no scroll tag.
            Assert.Contains("Scroll: [scroll 230,0]", s[1]);
            Assert.DoesNotContain("[scroll", s[2]);
            Assert.Contains("Message: This story is still locked.", s[3]);
            Assert.Contains("episode_02\n        Cut: [sprite episode_02]", s[4]);
            Assert.DoesNotContain("Scroll", s[4]);
            Assert.DoesNotContain("episode_02", s[5]);
            Assert.Contains("Label: Ep.2", s[5]);
            Assert.Equal(8, s[6].Split('\n').Count(l => l.Trim() == "StoryBtn(Clone)"));
            Assert.Contains("Label: OrganEp.1", s[6]);
            Assert.Contains("BtnStory", s[7]);
        }

        [Fact]
        public void Donation_OpensWithItsProgress_AndCloses()
        {
            // A last-cleared scenario index of 9 must show the donation progress as 0.40.
            string[] s = screens(Play.Guest(",\"LocalUserData_LastClearScenarioStageIndex\":\"9\""), Enter, "tap BtnDonation", "show", "tap DonationExit", "show");

            Assert.Contains("DONATION\n    Title: DONATION\n    Progress: [slider 0.40]", s[0]);
            Assert.DoesNotContain("DonationExit", s[1]);
            Assert.Contains("BtnDonation", s[1]);
        }

        [Fact]
        public void Guide_TheInfoButtonShowsTheTranslatedGuide_AndATapHidesIt()
        {
            // The saved "I2 Language" value must make the guide's labels Korean.
            string[] s = screens(Play.Guest(",\"I2 Language\":\"Korean\""), Enter, "tap BtnInfo", "show", "tap Guide", "show");

            Assert.Contains("Guide\n        Energy: 에너지", s[0]);
            Assert.DoesNotContain("Guide", s[1]);
        }

        [Fact]
        public void EventPopup_ShowsAtMostThreeTimes_AndGoToStoreOpensItsShopTab_CancelClosesIt()
        {
            // Each of the eight rounds is a trip, a show, GoStore on even rounds or Cancel on odd
            // ones, and another show. Screens therefore come in pairs: s[2i] after the trip and
            // s[2i+1] after the button.
            string[] commands = Enumerable.Range(0, 8).SelectMany(i => new[] { Trip, "show", i % 2 == 0 ? "tap BtnGoStore" : "tap BtnEventCancel", "wait 0.5", "show", "tap ShopExit" }).ToArray();
            string[] s = screens(Play.Guest(), new[] { Enter }.Concat(commands).ToArray());

            int shown = 0;
            for (int i = 0; i < 8; i++)
            {
                string popup = s[2 * i], next = s[2 * i + 1];
                // A round where the popup did not appear has nothing to check.
                if (!popup.Contains("EventPopup"))
                {
                    continue;
                }
                shown++;
                Assert.DoesNotContain("EventPopup", next);
                if (i % 2 == 1)
                {
                    Assert.Contains("BtnStory", next);
                }
                else
                {
                    // The shop tab that must open depends on the content the popup showed:
                    // missile, stat, or otherwise special.
                    string grid = popup.Contains("Missile: ") ? "MissileGrid" : popup.Contains("Stat: ") ? "StatGrid" : "SpecialGrid";
                    Assert.Contains(grid, next);
                }
            }
            // Of the eight trips, at least one and at most three may show the popup.
            Assert.InRange(shown, 1, 3);
        }

        [Fact]
        public void BackKey_ClosesThePopupFirstThenThePanel_AndOnTheBareLobbyAsksToQuit()
        {
            string back = "key Escape\nwait 0.1\nkeyup Escape";
            // The first back press comes 2 s after Play, during the day animation, and must change
            // nothing. Later presses close, in turn: the playing story, the story panel, the
            // option popup, the quit question on the bare lobby, and that question itself.
            string[] s = screens(Play.Guest(), "wait 4", "tap Play", "wait 2", back, "show", "wait 7",
                "tap BtnStory", "tap StoryBtn(Clone)#1", "wait 1", back, "show", back, "show", "tap BtnOption", back, "show", back, "show", back, "show");

            Assert.Contains("DayNum", s[0]);
            Assert.DoesNotContain("GlobalPopup", s[0]);
            Assert.DoesNotContain("GlobalPopup", s[1]);
            Assert.Contains("STORY", s[1]);
            Assert.Contains("BtnStory", s[2]);
            Assert.DoesNotContain("OptionPopup", s[3]);
            Assert.Contains("Message: Do you want to quit the game?", s[4]);
            Assert.Contains("BtnOk\n      Label: Yes\n    BtnCancel\n      Label: No", s[4]);
            Assert.DoesNotContain("GlobalPopup", s[5]);
        }
        #endregion

        #region Rules
        // In this process, so that a test can set what a finished stage leaves behind before the lobby is entered.
        [Fact]
        public void NextFlow_AStoryUnlockedByAStageOpensByForceOnItsOwnSkeleton_UnlocksIt_AndThenDungeonSelectOpens()
        {
            // The story name is set after Play but before the lobby is reached, so entering the
            // lobby opens it by force. organ_03 maps to organ index 2, while episode index 0 stays
            // locked.
            Play play = Play.Guest();
            play.Boot("wait 4", "tap Play");
            UtilitySetting.openStoryObjName = "organ_03";
            string story = play.Do("wait 4", "show"), next = play.Do("wait 5", "show");
            Assert.Contains("organ_03\n        Cut: [sprite organ_03]", story);
            Assert.DoesNotContain("Scroll", story);
            Assert.Equal((int)STORY_STATE.OPEN, DataManager.Instance._optionSetting.GetOrganState(2));
            Assert.Equal((int)STORY_STATE.LOCK, DataManager.Instance._optionSetting.GetEpsideState(0));
            // After a forced story, dungeon select opens instead of the story panel.
            Assert.Contains("DungeonSelect", next);
            Assert.DoesNotContain("STORY", next);

            play = Play.Guest();
            play.Boot("wait 4", "tap Play");
            UtilitySetting.openStoryObjName = "episode_02";
            Assert.Contains("episode_02\n        Cut: [sprite episode_02]", play.Do("wait 4", "show"));
            // episode_02 must play the animation cut_2 on its own skeleton and open episode index
            // 1.
            Assert.Equal("cut_2", Player.Find("episode_02/Spine").GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName);
            Assert.Equal((int)STORY_STATE.OPEN, DataManager.Instance._optionSetting.GetEpsideState(1));
        }

        [Fact]
        public void NextFlow_TheGuideOpensOnceWhileTheTutorialFlagIsOn_AndAGameLeftForTheMapOpensDungeonSelect()
        {
            Play play = Play.Guest();
            play.Boot("wait 4", "tap Play");
            // The flag is set before the lobby is reached. The guide, in English by default, must
            // open and must clear the flag.
            DataManager.Instance._optionSetting.SetIsTutorialShow(true);
            Assert.Contains("Guide\n        Energy: Energy", play.Do("wait 9", "show"));
            Assert.False(DataManager.Instance._optionSetting.GetIsTutorialShow());
            // Leaving the stage through btn_Map instead of btn_Lobby must return to dungeon
            // select, and DungeonExit then leads back to the lobby.
            string[] map = screens(Play.Guest(), Enter, Trip.Replace("btn_Lobby", "btn_Map"), "show", "tap DungeonExit", "show");

            Assert.Contains("DungeonSelect", map[0]);
            Assert.DoesNotContain("BtnStory", map[0]);
            Assert.Contains("BtnStory", map[1]);
        }

        [Fact]
        public void EventPopup_TheSessionLimitCountsDown_AndAnEmptyLimitHidesThePopup()
        {
            // Resets the game without running a script and builds the popup directly, with a limit
            // of 2.
            new Play().Reset();
            UtilitySetting.MAX_EVENTPOPUP_ACTIVECNT = 2;
            EventShopPopup popup = new GameObject("EventPopup").AddComponent<EventShopPopup>();

            // Calls with 1 and 2 return true and leave the index at 2. A call with 0 returns
            // false, keeps the index and deactivates the object.
            Assert.True(popup.GetIsActiveEventPopup(1));
            Assert.True(popup.GetIsActiveEventPopup(2));
            Assert.Equal(2, popup._currActiveContentIndex);
            Assert.False(popup.GetIsActiveEventPopup(0));
            Assert.Equal(2, popup._currActiveContentIndex);
            Assert.False(popup.gameObject.activeSelf);
        }
        #endregion
    }
}
