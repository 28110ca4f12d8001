using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Issue 8: a stage played from the dungeon select to its result, as typed, then the rules it rests on.
    public class GameTests
    {
        internal static readonly string[] EnterPrologue = { "wait 4", "tap Play", "wait 6", "tap BtnDungeon", "wait 1", "tap StageRight", "wait 1", "tap BtnStart", "wait 1" };

        static string[] cmds(params object[] parts)
        {
            return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();
        }

        [Fact]
        public void Play_StageLoads_KeysAndButtonsDriveTheHero_HitsTakeHeartsAndCandles()
        {
            string[] s = Play.Guest().Screens(cmds(EnterPrologue, "show", "key RightArrow", "wait 0.3", "show", "keyup RightArrow",
                "tap btn_Jump", "wait 0.1", "show", "wait 1", "press btn_Shoot", "wait 0.3", "show", "release btn_Shoot",
                "key X", "wait 3", "keyup X", "wait 14", "show"));

            Assert.Contains("Name: Boss-01", s[0]);
            Assert.Contains("Map_01", s[0]);
            Assert.Equal(8, s[0].Split('\n').Count(l => l.Contains("icon_hp_full")));
            Assert.Equal(3, s[0].Split('\n').Count(l => l.Contains("candle_on")));
            Assert.Contains("Boss_01(Clone)", s[0]);
            Assert.Contains("[spine 02_run]", s[1]);
            Assert.Contains("[spine 03]", s[2].Substring(s[2].IndexOf("Hero(Clone)")));
            Assert.Contains("missile_0_3way", s[3]);
            Assert.True(s[4].Split('\n').Count(l => l.Contains("candle_on")) < 3);
            Assert.Contains("icon_hp_empty", s[4]);
            Assert.DoesNotContain("Timer: 00:00:00", s[4]);
        }

        [Fact]
        public void Win_BossDies_SuccessWithScoreRewardAndStory_ProgressKept()
        {
            Play play = Play.Guest(",\"LocalUserData_LastClearScenarioStageIndex\":\"4\"");
            string[] s = play.Screens(cmds(EnterPrologue, "key X", "wait 8", "keyup X", "wait 3", "show", "tap btn_Lobby", "wait 3", "show"));

            Assert.Contains("STAGE CLEAR", s[0]);
            Assert.Matches(@"Score: \d[\d,]*", s[0]);
            Assert.Contains("Reward", s[0]);
            Assert.Contains("episode_01", s[1]);
            Assert.Contains("\"LocalUserData_LastClearBossStageIndex\":\"19\"", File.ReadAllText(Path.Combine(play.PrefsDir, "PlayerPrefs.json")));
        }

        [Fact]
        public void Lose_FailResult_CoinRebirthRefusedWhenShort_AdRebirthContinues_ThenTheMap()
        {
            string[] s = Play.Guest().Screens(cmds(EnterPrologue, "wait 20", "show", "tap btn_Yes", "tap btn_Coin", "wait 0.5", "show",
                "tap BtnOk", "tap btn_Ads", "wait 1", "show", "wait 25", "show", "tap btn_Yes", "wait 3", "show"));

            Assert.Contains("STAGE FAILED", s[0]);
            Assert.Contains("Rise, if you would...", s[0]);
            Assert.Contains("100 \\n Coin", s[1]);
            Assert.Contains("You don't have enough coins.", s[1]);
            Assert.DoesNotContain("ResultFail", s[2]);
            Assert.Equal(1, s[2].Split('\n').Count(l => l.Contains("icon_hp_full")));
            Assert.Contains("The spirits carry on....", s[3]);
            Assert.Contains("DungeonSelect", s[4]);
        }

        [Fact]
        public void Pause_TogglesKept_ContinueResumes_RetryRestartsClean_LobbyLeaves()
        {
            Play play = Play.Guest();
            string[] s = play.Screens(cmds(EnterPrologue, "key X", "wait 1.5", "keyup X", "tap btn_Pause", "wait 2", "tap btn_Vibrate", "tap btn_Music", "show",
                "tap btn_Continue", "wait 2", "show", "tap btn_Pause", "tap btn_Retry", "wait 1", "show", "tap btn_Pause", "tap PausePopup/btn_Lobby", "wait 3", "show"));

            Assert.Contains("PAUSE", s[0]);
            Assert.Contains("btn_Vibrate: [dimmed]", s[0]);
            Assert.Contains("btn_Music: [dimmed]", s[0]);
            Assert.Contains("Timer: 00:00:02", s[0]);
            Assert.Contains("Timer: 00:00:04", s[1]);
            Assert.Matches("Timer: 00:00:0[01]", s[2]);
            Assert.Equal(3, s[2].Split('\n').Count(l => l.Contains("candle_on")));
            Assert.Equal(8, s[2].Split('\n').Count(l => l.Contains("icon_hp_full")));
            Assert.Equal(1, s[2].Split('\n').Count(l => l.Trim() == "Map_01"));
            Assert.Contains("MainLobby", s[3]);
            string prefs = File.ReadAllText(Path.Combine(play.PrefsDir, "PlayerPrefs.json"));
            Assert.Contains("\"OptionSetting_EnableVibrate\":\"0\"", prefs);
            Assert.Contains("\"OptionSetting_BGMEnable\":\"0\"", prefs);
        }
    }

    // The rules, in-process: the game booted on the stand-ins' player loop and brought into the Prologue stage.
    public class GameRuleTests
    {
        readonly GameManager _game;

        public GameRuleTests()
        {
            Play.Guest(",\"LocalUserData_CoinCnt\":\"150\"").Boot(GameTests.EnterPrologue);
            _game = GameManager.Instance;
        }

        string heartIcon(int i)
        {
            return _game.GAMEUI._energyRoot.GetChild(i).GetComponent<UISprite>().spriteName;
        }

        [Fact]
        public void AMissileTakesTheBossDamageInHearts_AHitWorthMoreEmptiesEveryLostHeart_HeroMissilesTakeBossHpAndCandles()
        {
            Assert.Equal(UtilitySetting.E_GAME_STATE.PLAY, _game.GetCurrentGameState());
            _game.SetHeroHitByMissile(null);
            Assert.Equal(8 - _game.BOSS.GetDamage(), _game.HERO.GetHeartCnt());
            Assert.True(_game.HERO.GetHit());

            _game.GAMEUI.SetHeroHeartCnt(5);
            Assert.Equal(new[] { "icon_hp_full", "icon_hp_empty", "icon_hp_empty", "icon_hp_empty" }, Enumerable.Range(4, 4).Select(heartIcon));

            float max = _game.BOSS.GetMAXHp();
            _game.SetEnemyHitByMissile(null, _game.BOSS);
            Assert.Equal(max - _game.HERO.GetDamage(), _game.BOSS.GetHp());
            Assert.Equal(3, _game.BACKGROUND.GetCandleCnt());
            while (_game.BOSS.GetHp() > max * 2 / 3)
            {
                _game.SetEnemyHitByMissile(null, _game.BOSS);
            }
            Assert.Equal(2, _game.BACKGROUND.GetCandleCnt());
        }

        [Fact]
        public void BossDeath_SuccessThenResult_ScoreIsBossAndHeartsTimesTimeScore()
        {
            while (_game.BOSS.GetHp() > 0f)
            {
                _game.SetEnemyHitByMissile(null, _game.BOSS);
            }
            Assert.Equal(UtilitySetting.E_GAME_STATE.SUCCESS, _game.GetCurrentGameState());
            Player.Wait(4);
            Assert.Equal(UtilitySetting.E_GAME_STATE.RESULT, _game.GetCurrentGameState());

            int timeScore = UtilitySetting.DefaultTimeScore - (int)_game._gameTimer;
            int perTimeScore = UtilitySetting.BossClearScore + 20 * _game.HERO.GetHeartCnt();
            Assert.InRange(_game.GAMEUI._totalScore, perTimeScore * (timeScore - 1), perTimeScore * timeScore);
            Assert.Equal(0, _game.GAMEUI._totalScore % perTimeScore);
        }

        [Fact]
        public void Death_FailThenResult_CoinRebirthCostsTheStageCostAndRefillsHearts_OnlyOnce()
        {
            _game.HERO.SetHeartCnt(0);
            Assert.Equal(UtilitySetting.E_GAME_STATE.FAIL, _game.GetCurrentGameState());
            Player.Wait(3);
            Assert.Equal(UtilitySetting.E_GAME_STATE.RESULT, _game.GetCurrentGameState());

            _game.GAMEUI._nextFlowPopup.OnClickCashRebirth();

            Assert.Equal(150 - LowData._stageLowData.DataInfoDic[2].RiseCost_s, LocalUserData.Instance.CoinCnt);
            Assert.Equal(UtilitySetting.E_GAME_STATE.PLAY, _game.GetCurrentGameState());
            Assert.Equal(8, _game.HERO.GetHeartCnt());
            Assert.False(UtilitySetting.IsPossibleToRise);
        }

        [Fact]
        public void PauseKeepsThePreviousState_AndTheStageClockStops()
        {
            _game.GAMEUI.SetActivePausePopup(true);
            float timer = _game._gameTimer;
            Player.Wait(1);
            Assert.Equal(UtilitySetting.E_GAME_STATE.PAUSE, _game.GetCurrentGameState());
            Assert.Equal(timer, _game._gameTimer);

            _game.GAMEUI.SetActivePausePopup(false);
            Player.Wait(1);
            Assert.Equal(UtilitySetting.E_GAME_STATE.PLAY, _game.GetCurrentGameState());
            Assert.True(_game._gameTimer > timer);
        }

        [Fact]
        public void TheHeroLandsOnTheGround_JumpsAboutSixtyPixels_AndTwiceAsHighWithADoubleJump()
        {
            Assert.Equal(-200f, _game.HERO.transform.localPosition.y, 0);
            float top = jumpTop(1);
            Assert.InRange(top, -200f + 40f, -200f + 90f);
            Assert.True(jumpTop(2) > top + 30f);
            Assert.Equal(-200f, _game.HERO.transform.localPosition.y, 0);
        }

        float jumpTop(int presses)
        {
            float top = float.MinValue;
            for (int frame = 0; frame < 120; frame++)
            {
                if (frame == 0 || (presses == 2 && frame == 15))
                {
                    _game.HERO.ChangeState(E_HERO_STATE.JUMP);
                }
                Player.Frame();
                top = Math.Max(top, _game.HERO.transform.localPosition.y);
            }
            return top;
        }
    }
}
