using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    // A stage played from the dungeon select to its result, as typed, then the rules it rests on.
    public class GameTests
    {
        /// <summary>
        /// Shared opening script: after fixed waits it taps Play, BtnDungeon, StageRight and
        /// BtnStart, and ends one second into the stage. GameTests prepends it to each script, and
        /// GameRuleTests runs it through Boot.
        /// </summary>
        internal static readonly string[] EnterPrologue = { "wait 4", "tap Play", "wait 6", "tap BtnDungeon", "wait 1", "tap StageRight", "wait 1", "tap BtnStart", "wait 1" };

        /// <summary>
        /// Flattens the arguments into one command list. A string[] such as EnterPrologue is
        /// spliced in element by element, and anything else is cast to string, so an argument of
        /// any other type throws InvalidCastException.
        /// </summary>
        static string[] cmds(params object[] parts)
        {
            return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();
        }

        [Fact]
        public void Play_StageLoads_KeysAndButtonsDriveTheHero_HitsTakeHeartsAndCandles()
        {
            // Five show commands give s[0] to s[4]: the stage on arrival, after 0.3 s of
            // RightArrow, 0.1 s after a jump, while btn_Shoot is held, and after 2 s of X followed
            // by 13 s of waiting.
            string[] s = Play.Guest().Screens(cmds(EnterPrologue, "show", "key RightArrow", "wait 0.3", "show", "keyup RightArrow",
                "tap btn_Jump", "wait 0.1", "show", "wait 1", "press btn_Shoot", "wait 0.3", "show", "release btn_Shoot",
                "key X", "wait 2", "keyup X", "wait 13", "show"));

            Assert.Contains("Name: Boss-01", s[0]);
            Assert.Contains("Map_01", s[0]);
            // Counted per line because Show writes each object on its own line, so eight full
            // heart icons and three lit candles mean eight and three objects.
            Assert.Equal(8, s[0].Split('\n').Count(l => l.Contains("icon_hp_full")));
            Assert.Equal(3, s[0].Split('\n').Count(l => l.Contains("candle_on")));
            Assert.Contains("Boss_01(Clone)", s[0]);
            Assert.Contains("[spine 02_run]", s[1]);
            // Reading only from the hero's line onward ties the spine animation to the hero. If
            // Hero(Clone) were missing, IndexOf gives -1 and Substring throws instead of failing
            // the assert.
            Assert.Contains("[spine 03]", s[2].Substring(s[2].IndexOf("Hero(Clone)")));
            Assert.Contains("missile_0_3way", s[3]);
            // By the last screen, fewer than three candles are lit, at least one heart is empty,
            // and the timer no longer reads zero.
            Assert.True(s[4].Split('\n').Count(l => l.Contains("candle_on")) < 3);
            Assert.Contains("icon_hp_empty", s[4]);
            Assert.DoesNotContain("Timer: 00:00:00", s[4]);
        }

        [Fact]
        public void Win_BossDies_SuccessWithScoreRewardAndStory_ProgressKept_AHellWinOpensNoStory()
        {
            // Holding X for 12 s and then waiting 3 s reaches the result screen s[0], and
            // btn_Lobby leads to s[1]. The same script is played by two separate guests.
            string[] win = cmds(EnterPrologue, "key X", "wait 12", "keyup X", "wait 3", "show", "tap btn_Lobby", "wait 3", "show");
            Play play = Play.Guest();
            string[] s = play.Screens(win);
            // This guest starts with LastClearScenarioStageIndex already at 4. Its win must save
            // LastClearBossStageIndex 19 and show no Stories in the lobby.
            Play hell = Play.Guest(",\"LocalUserData_LastClearScenarioStageIndex\":\"4\"");
            string[] h = hell.Screens(win);

            Assert.Contains("STAGE CLEAR", s[0]);
            Assert.Contains("episode_01", s[1]);
            // After the plain guest's win, the saved prefs hold the scenario index as the text
            // "2", since PlayerPrefs keeps every value as a string.
            Assert.Contains("\"LocalUserData_LastClearScenarioStageIndex\":\"2\"", File.ReadAllText(Path.Combine(play.PrefsDir, "PlayerPrefs.json")));
            Assert.Contains("STAGE CLEAR", h[0]);
            Assert.Matches(@"Score: \d[\d,]*", h[0]);
            Assert.Contains("Reward", h[0]);
            Assert.Contains("MainLobby", h[1]);
            Assert.DoesNotContain("Stories", h[1]);
            Assert.Contains("\"LocalUserData_LastClearBossStageIndex\":\"19\"", File.ReadAllText(Path.Combine(hell.PrefsDir, "PlayerPrefs.json")));
        }

        [Fact]
        public void Lose_FailResult_CoinRebirthRefusedWhenShort_AdRebirthContinues_ThenTheMap()
        {
            // Waiting 25 s with no input ends on the fail screen s[0]. btn_Yes then btn_Coin shows
            // s[1], and BtnOk then btn_Ads continue to s[2]. Another 25 s gives a second failure,
            // s[3], whose btn_Yes leads to the map, s[4].
            string[] s = Play.Guest().Screens(cmds(EnterPrologue, "wait 25", "show", "tap btn_Yes", "tap btn_Coin", "wait 0.5", "show",
                "tap BtnOk", "tap btn_Ads", "wait 1", "show", "wait 25", "show", "tap btn_Yes", "wait 3", "show"));

            Assert.Contains("STAGE FAILED", s[0]);
            Assert.Contains("Rise, if you would...", s[0]);
            // The escaped backslash matches the backslash-n pair that Show writes in place of each
            // line break inside a component's text.
            Assert.Contains("100 \\n Coin", s[1]);
            Assert.Contains("You don't have enough to pay for this.", s[1]);
            Assert.DoesNotContain("ResultFail", s[2]);
            // The ad rebirth comes back with a single full heart, whereas the coin rebirth in
            // GameRuleTests refills all eight.
            Assert.Equal(1, s[2].Split('\n').Count(l => l.Contains("icon_hp_full")));
            // The second failure shows a different message from the first screen's rise offer.
            Assert.Contains("The spirits carry on....", s[3]);
            Assert.Contains("DungeonSelect", s[4]);
        }

        [Fact]
        public void Pause_TogglesKept_ContinueResumes_RetryRestartsClean_LobbyLeaves()
        {
            Play play = Play.Guest();
            // Pausing after 1.5 s of fire, waiting 2 s and tapping both toggles gives s[0].
            // Continue plus 2 s gives s[1], and Retry plus 1 s gives s[2]. Then
            // "PausePopup/btn_Lobby" picks, by end of path, the lobby button under the pause
            // popup, and 3 s later gives s[3].
            string[] s = play.Screens(cmds(EnterPrologue, "key X", "wait 1.5", "keyup X", "tap btn_Pause", "wait 2", "tap btn_Vibrate", "tap btn_Music", "show",
                "tap btn_Continue", "wait 2", "show", "tap btn_Pause", "tap btn_Retry", "wait 1", "show", "tap btn_Pause", "tap PausePopup/btn_Lobby", "wait 3", "show"));

            Assert.Contains("PAUSE", s[0]);
            Assert.Contains("btn_Vibrate: [dimmed]", s[0]);
            Assert.Contains("btn_Music: [dimmed]", s[0]);
            // The clock reads 2 after at most about 2.5 s of unpaused stage time, even though 2
            // more seconds passed while paused, and it reads 4 after Continue adds 2 s. So paused
            // time is not counted.
            Assert.Contains("Timer: 00:00:02", s[0]);
            Assert.Contains("Timer: 00:00:04", s[1]);
            // After Retry the clock starts again, reading 0 or 1 one second in, with full hearts
            // and candles.
            Assert.Matches("Timer: 00:00:0[01]", s[2]);
            Assert.Equal(3, s[2].Split('\n').Count(l => l.Contains("candle_on")));
            Assert.Equal(8, s[2].Split('\n').Count(l => l.Contains("icon_hp_full")));
            // Exactly one line consisting only of Map_01, so the retry left no second map beside
            // the new one.
            Assert.Equal(1, s[2].Split('\n').Count(l => l.Trim() == "Map_01"));
            Assert.Contains("MainLobby", s[3]);
            string prefs = File.ReadAllText(Path.Combine(play.PrefsDir, "PlayerPrefs.json"));
            // The two toggles tapped while paused are saved as "0" and still hold after the trip
            // back to the lobby.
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
            // Each fact gets its own boot through EnterPrologue, seeded with 150 coins, which the
            // rebirth test counts down from. _game is the GameManager instance that the boot
            // leaves in place.
            Play.Guest(",\"LocalUserData_CoinCnt\":\"150\"").Boot(GameTests.EnterPrologue);
            _game = GameManager.Instance;
        }

        /// <summary>
        /// Sprite name of the i-th heart object under the UI's energy root, in child order.
        /// </summary>
        string heartIcon(int i)
        {
            return _game.GAMEUI._energyRoot.GetChild(i).GetComponent<UISprite>().spriteName;
        }

        [Fact]
        public void AMissileTakesTheBossDamageInHearts_AHitWorthMoreEmptiesEveryLostHeart_HeroMissilesTakeBossHpAndCandles()
        {
            Assert.Equal(UtilitySetting.E_GAME_STATE.PLAY, _game.GetCurrentGameState());
            // A hit with no missile object still takes the boss's damage value from the eight
            // starting hearts and leaves the hero marked as hit.
            _game.SetHeroHitByMissile(null);
            Assert.Equal(8 - _game.BOSS.GetDamage(), _game.HERO.GetHeartCnt());
            Assert.True(_game.HERO.GetHit());

            // With 5 hearts, children 4 to 7 must read full, empty, empty, empty. The fifth heart
            // stays full and all three hearts past it are empty.
            _game.GAMEUI.SetHeroHeartCnt(5);
            Assert.Equal(new[] { "icon_hp_full", "icon_hp_empty", "icon_hp_empty", "icon_hp_empty" }, Enumerable.Range(4, 4).Select(heartIcon));

            float max = _game.BOSS.GetMAXHp();
            _game.SetEnemyHitByMissile(null, _game.BOSS);
            Assert.Equal(max - _game.HERO.GetDamage(), _game.BOSS.GetHp());
            Assert.Equal(3, _game.BACKGROUND.GetCandleCnt());
            // After one hit (the boss loses the hero's damage value) the candles stay at three.
            // Hits then repeat until HP is at most two thirds of the maximum: with a maximum of
            // 90, until 60 or less. At that point exactly one candle has gone out.
            while (_game.BOSS.GetHp() > max * 2 / 3)
            {
                _game.SetEnemyHitByMissile(null, _game.BOSS);
            }
            Assert.Equal(2, _game.BACKGROUND.GetCandleCnt());
        }

        [Fact]
        public void ThePadDraggedSidewaysMovesTheHero_AndLettingGoStopsIt()
        {
            float start = _game.HERO.transform.localPosition.x;
            // Press, drag 80 units right and hold for half a second. The hero must end more than
            // 50 units right of where it started.
            Player.Press("Joystick");
            Player.Drag("Joystick", new Vector2(80f, 0f));
            Player.Wait(0.5f);
            float moved = _game.HERO.transform.localPosition.x;
            Player.Release("Joystick");
            // The position 0.1 s after release must equal, exactly as floats, the position another
            // 0.5 s later, so the hero has fully stopped.
            Player.Wait(0.1f);
            float stopped = _game.HERO.transform.localPosition.x;
            Player.Wait(0.5f);

            Assert.True(moved > start + 50f);
            Assert.Equal(stopped, _game.HERO.transform.localPosition.x);
        }

        [Fact]
        public void BossDeath_SuccessThenResult_ScoreIsBossAndHeartsTimesTimeScore()
        {
            // Hitting until HP reaches zero or below switches the state to SUCCESS at once, and
            // RESULT follows within 4 s of frames.
            while (_game.BOSS.GetHp() > 0f)
            {
                _game.SetEnemyHitByMissile(null, _game.BOSS);
            }
            Assert.Equal(UtilitySetting.E_GAME_STATE.SUCCESS, _game.GetCurrentGameState());
            Player.Wait(4);
            Assert.Equal(UtilitySetting.E_GAME_STATE.RESULT, _game.GetCurrentGameState());

            // Expected score is (BossClearScore + 20 per remaining heart) times the time score,
            // where the time score is DefaultTimeScore minus the whole seconds on the clock. For
            // instance, with 300 per time score and a time score of 100, the total must be 29,700
            // or 30,000. The range lets the scoring's time score be one below the one computed
            // here, and the modulo check rules out anything in between.
            int timeScore = UtilitySetting.DefaultTimeScore - (int)_game._gameTimer;
            int perTimeScore = UtilitySetting.BossClearScore + 20 * _game.HERO.GetHeartCnt();
            Assert.InRange(_game.GAMEUI._totalScore, perTimeScore * (timeScore - 1), perTimeScore * timeScore);
            Assert.Equal(0, _game.GAMEUI._totalScore % perTimeScore);
        }

        [Fact]
        public void Death_FailThenResult_CoinRebirthCostsTheStageCostAndRefillsHearts_OnlyOnce()
        {
            // Zero hearts gives FAIL at once, and the result follows 3 s of frames later.
            _game.HERO.SetHeartCnt(0);
            Assert.Equal(UtilitySetting.E_GAME_STATE.FAIL, _game.GetCurrentGameState());
            Player.Wait(3);
            Assert.Equal(UtilitySetting.E_GAME_STATE.RESULT, _game.GetCurrentGameState());

            // Coin rebirth from the result popup takes the RiseCost_s of stage entry 2 from the
            // 150 seeded coins. It returns to PLAY with all eight hearts and leaves
            // IsPossibleToRise false.
            _game.GAMEUI._nextFlowPopup.OnClickCashRebirth();

            Assert.Equal(150 - LowData._stageLowData.DataInfoDic[2].RiseCost_s, LocalUserData.Instance.CoinCnt);
            Assert.Equal(UtilitySetting.E_GAME_STATE.PLAY, _game.GetCurrentGameState());
            Assert.Equal(8, _game.HERO.GetHeartCnt());
            Assert.False(UtilitySetting.IsPossibleToRise);
        }

        [Fact]
        public void AttackOrders_ShootEachPatternOnceInRandomOrder_MaxCntShotsDelayApart_APauseBetween_AlsoAfterARestart()
        {
            // After BOSS.EndOfGame, the first monster is activated and given a MOVEATTACKOrder
            // beside its own ATTACKOrder. Both orders then run with patterns 101 to 103 and a
            // one-second pause between patterns.
            _game.BOSS.EndOfGame();
            Monster monster = _game.BOSS._monsters[0];
            monster.gameObject.SetActive(true);
            MOVEATTACKOrder moveAttack = monster.gameObject.AddComponent<MOVEATTACKOrder>();
            moveAttack.Initialize(0f);
            var orders = new List<string>();
            foreach (MOVEATTACKOrder o in new[] { monster.GetComponent<ATTACKOrder>(), moveAttack })
            {
                o.minPatternIndex = 101;
                o.maxPatternIndex = 103;
                o.limitPatternDelayTime = 1f;
                for (int run = 0; run < 4; run++)
                {
                    // Each order gets four runs. Before the second run, the order is started and
                    // left for 1.5 s, so schedule's own InitiateACTION restarts an order caught
                    // mid-attack.
                    if (run == 1)
                    {
                        o.InitiateACTION();
                        Player.Wait(1.5f);
                    }
                    List<KeyValuePair<int, float>> shots = schedule(o);
                    // The distinct patterns named by the shots, later joined into the order
                    // string. Sorted, they must be exactly 101, 102 and 103.
                    int[] order = shots.Select(s => s.Key).Distinct().ToArray();
                    Assert.Equal(new[] { 101, 102, 103 }, order.OrderBy(p => p));
                    // A pattern that once selects must fire a single time per run; every other
                    // pattern fires its table's MaxCnt_s times.
                    Assert.All(order, p => Assert.Equal(once(p) ? 1 : LowData._missilePatternLowData.DataInfoDic[p].MaxCnt_s, shots.Count(s => s.Key == p)));
                    for (int i = 0; i < shots.Count; i++)
                    {
                        int p = shots[i].Key, prev = i > 0 ? shots[i - 1].Key : 0;
                        // The gap before each shot is the pattern's DelayTime_i in hundredths of a
                        // second (one frame for a once pattern). Add the one-second pause when the
                        // pattern has just changed from one that is not once. With DelayTime_i 20,
                        // repeats come 0.2 s apart and a switch 1.2 s. The first shot, with prev
                        // 0, is measured from the order's start.
                        float delay = once(p) ? 1 / 60f : LowData._missilePatternLowData.DataInfoDic[p].DelayTime_i * 0.01f;
                        float gap = prev == p || prev == 0 || once(prev) ? delay : 1f + delay;
                        // Gaps come from the stored frame times, allowing 0.02 s early to 0.04 s
                        // late, about one and two frames.
                        Assert.InRange(shots[i].Value - (i > 0 ? shots[i - 1].Value : 0f), gap - 0.02f, gap + 0.04f);
                    }
                    orders.Add(string.Join(",", order));
                }
            }
            // Across the eight recorded runs, at least one ends on a pattern other than 103 and
            // the runs are not all identical, so the order is not fixed.
            Assert.Contains(orders, o => !o.EndsWith("103"));
            Assert.True(orders.Distinct().Count() > 1);
        }

        [Fact]
        public void StraightMissiles_FlyTheirLinesAtTheirSpeed_TheGuidedOneHomesUntilItsDeadTime_AllResetOffScreen()
        {
            _game.BOSS.EndOfGame();
            Vector3 hero = _game.HERO.transform.localPosition;
            // Six enemy missiles are shot at once from the given start points. After 30 frames
            // each must be within one unit of where a straight flight ends after 0.5 s.
            Missile horizon = shoot<MissileHorizon>(101, 0, 100), heroForm = shoot<MissileHorizon>(101, 0, 0), vertical = shoot<MissileVertical>(201, 100, 300);
            Missile target = shoot<MissileTarget>(102, 0, 0), arch = shoot<MissileArch>(103, 0, 0, 1f, 1), follow = shoot<MissileTargetFollow>(301, 600, 300);
            // Shot again through the direction-and-speed form from (0, -50) with (0.6, 0.8) at
            // 300. Half a second later it is at (-90, -170), 150 units along the opposite of the
            // given direction.
            heroForm.Shoot(new Vector3(0f, -50f, 0f), new Vector2(0.6f, 0.8f), 300f);
            Player.Wait(0.5f);
            // Pattern 101 goes 150 left of (0, 100), and pattern 201 goes 100 down from (100,
            // 300). Patterns 102 and 301 go 100 toward where the hero stood, and the index-1 arch
            // of 103 goes 100 along the 45-degree diagonal.
            near(new Vector3(-150f, 100f, 0f), horizon);
            near(new Vector3(-90f, -170f, 0f), heroForm);
            near(new Vector3(100f, 200f, 0f), vertical);
            near(100f * (hero - Vector3.zero).normalized, target);
            near(new Vector3(70.71f, 70.71f, 0f), arch);
            near(new Vector3(600f, 300f, 0f) + 100f * (hero - new Vector3(600f, 300f, 0f)).normalized, follow);

            // With the hero moved 200 to the right, the homing missile's next frame is one 200/60
            // step toward the new position.
            _game.HERO.transform.localPosition = hero + new Vector3(200f, 0f, 0f);
            Vector3 at = follow.transform.localPosition;
            Player.Frame();
            near(at + 200f / 60f * (hero + new Vector3(200f, 0f, 0f) - at).normalized, follow);
            // After 2.5 s more, two successive steps are compared, with the hero moved back
            // between them. The second step must equal the first, so the missile no longer turns.
            Player.Wait(2.5f);
            at = follow.transform.localPosition;
            Player.Frame();
            Vector3 step = follow.transform.localPosition - at;
            _game.HERO.transform.localPosition = hero;
            Player.Frame();
            near(at + 2 * step, follow);

            Player.Wait(4f);
            Assert.All(new[] { horizon, heroForm, vertical, target, arch, follow }, m => Assert.False(m.gameObject.activeSelf || m.IsShoot() || m.transform.localPosition != Vector3.zero));
        }

        [Fact]
        public void CurvedMissiles_TheLobPeaksAHundredAboveAndLands500Ahead_TheCurveBendsDownToItsEnd_TheArchBouncesUntilItsDeadTime()
        {
            _game.BOSS.EndOfGame();
            Missile lob = shoot<MissileParabola>(202, 300, -100), curve = shoot<MissileCurve>(203, 200, 0), bounce = shoot<MissileArch>(302, 0, 0);
            // The bouncing missile gets a radius-20 collider so it can hit the walls built below.
            bounce.gameObject.AddComponent<CircleCollider2D>().radius = 20f;
            // Each row is x, y, width, height. A floor at y -300 is named bottom, and a ceiling at
            // 300 plus side walls at x ±560 are named reflect, enclosing a box of ±560 by ±300.
            foreach (float[] w in new[] { new[] { 0f, -300f, 1200f, 20f }, new[] { 0f, 300f, 1200f, 20f }, new[] { -560f, 0f, 20f, 700f }, new[] { 560f, 0f, 20f, 700f } })
            {
                GameObject wall = new GameObject(w[1] < 0f ? "bottom" : "reflect");
                wall.transform.localPosition = new Vector3(w[0], w[1], 0f);
                wall.AddComponent<BoxCollider2D>().size = new Vector2(w[2], w[3]);
            }
            float top = float.MinValue, landX = 0f, curveMidY = 0f, curveMidX = 0f;
            Vector3 last = Vector3.zero, lastStep = Vector3.zero;
            int bounces = 0;
            // 1,200 frames make 20 s. Each frame samples positions before and after, tracking the
            // lob's highest y, the x where it falls back through -100, the curve at frames 150 and
            // 299, and the bounce's steps over the first 180 frames.
            for (int f = 1; f <= 1200; f++)
            {
                Vector3 lobAt = lob.transform.localPosition, curveAt = curve.transform.localPosition, bounceAt = bounce.transform.localPosition;
                Player.Frame();
                top = Math.Max(top, lob.transform.localPosition.y);
                // landX is the lob's x on the frame before it drops below its start height of
                // -100. The later assert wants it near -200, which is 500 left of its start at x
                // 300.
                landX = lobAt.y >= -100f && lob.transform.localPosition.y < -100f ? lobAt.x : landX;
                if (f == 150) { curveMidX = curve.transform.localPosition.x; curveMidY = curve.transform.localPosition.y; }
                if (f == 299) { last = curve.transform.localPosition; }
                if (f <= 180)
                {
                    Vector3 step = bounce.transform.localPosition - bounceAt;
                    // For the first 3 s, each bounce step is 200/60 long to one decimal place and
                    // never leaves the walled box.
                    Assert.Equal(200f / 60f, step.magnitude, 1);
                    Assert.InRange(bounce.transform.localPosition.x, -560f, 560f);
                    Assert.InRange(bounce.transform.localPosition.y, -300f, 300f);
                    // A step counts as a bounce when its dot product with the previous step is
                    // under 0.99 of its squared length. (3.33, 0) after (3.33, 0) gives equal
                    // values and does not count; (-3.33, 0) after it gives a negative dot and
                    // does.
                    bounces += f > 1 && Vector2.Dot(step, lastStep) < 0.99f * step.sqrMagnitude ? 1 : 0;
                    lastStep = step;
                }
                if (f == 60) near(new Vector3(300f - 500f / 15.65f, -100f + 76.68f - 4.9f, 0f), lob);
                // By frame 310 the curve missile is inactive.
                if (f == 310) Assert.False(curve.gameObject.activeSelf);
            }
            Assert.Equal(200f, top, 0);
            Assert.InRange(landX, -201f, -199f);
            // The curve's last sample before it goes lies within 3 above y -100, between x 0 and
            // 400. At frame 150 it was at y 75 and three quarters of the way in x from 200 to that
            // end: 125 if the end is at x 100.
            Assert.InRange(last.y, -100f, -97f);
            Assert.InRange(last.x, 0f, 400f);
            Assert.Equal(75f, curveMidY, 0);
            Assert.Equal(200f + 0.75f * (last.x - 200f), curveMidX, 0);
            // One to four bounces occur in the first 3 s, and both the lob and the bounce are
            // inactive by the end.
            Assert.InRange(bounces, 1, 4);
            Assert.All(new[] { lob, bounce }, m => Assert.False(m.gameObject.activeSelf));
        }

        [Fact]
        public void StepsLongerThanTheArrivalWindow_MoversLandOnTheirTargetAndAreDone_AnAlignedAxisStays()
        {
            // Steps of 10 a frame, past the arrival windows (1.5 for enemies, 0.5 for tiles), to a target 25 away.
            _game.BOSS.EndOfGame();
            Monster monster = _game.BOSS._monsters[0];
            monster.gameObject.SetActive(true);
            // The monster starts level with its target at y 50, so only x should change, and the
            // first frame must leave y exactly 50.
            monster.transform.localPosition = new Vector3(0f, 50f, -1f);
            MOVEATTACKOrder moveAttack = monster.gameObject.AddComponent<MOVEATTACKOrder>();
            moveAttack.Initialize(600f);
            moveAttack.minPatternIndex = moveAttack.maxPatternIndex = 101;
            moveAttack.DestnyPos = new Vector2(25f, 50f);
            MOVEOrder move = new GameObject("Mover").AddComponent<MOVEOrder>();
            move.Initialize(750f);
            move.DestnyPos = new Vector2(25f, 0f);
            MapTile[] tiles = { new GameObject("TileH").AddComponent<MapTile>(), new GameObject("TileV").AddComponent<MapTile>() };
            foreach (MapTile t in tiles)
            {
                t._collider = t.gameObject.AddComponent<BoxCollider2D>();
                t._type = t.name == "TileH" ? E_TILEMOVE_TYPE.MOVE_HORIZONTAL : E_TILEMOVE_TYPE.MOVE_VERTICAL;
                t.destinyPos = 25f;
                t.MoveSpeed = 600f;
            }
            moveAttack.InitiateACTION();
            move.InitiateACTION();

            Player.Frame();
            Assert.Equal(50f, monster.transform.localPosition.y);
            Player.Frame();
            Player.Frame();
            // Three frames bring both tiles exactly to 25: they land on the target instead of
            // stepping past it.
            Assert.Equal(25f, tiles[0].transform.localPosition.x);
            Assert.Equal(25f, tiles[1].transform.localPosition.y);
            Player.Frame();
            // After the fourth frame both orders report their move done.
            Assert.True(moveAttack.GetIsMovingDone());
            Assert.True(move.GetIsMovingDone());
            // Three frames later both tiles are exactly at the origin again. Assert.Equal goes
            // through Equals, which is exact here, not the tolerant ==.
            for (int f = 0; f < 3; f++) Player.Frame();
            Assert.Equal(Vector3.zero, tiles[0].transform.localPosition);
            Assert.Equal(Vector3.zero, tiles[1].transform.localPosition);

            Monster appearing = _game.BOSS._monsters[1];
            // A monster summoned from (0, 100) to (25, 100) runs 4 frames at six times the time
            // scale. It must finish appearing exactly on the target, with z -1.
            appearing.Summon(new Vector2(0f, 100f), new Vector2(25f, 100f));
            Time.timeScale = 6f;
            // timeScale is static, so finally sets it back to 1 even if a frame throws.
            try
            {
                for (int f = 0; f < 4; f++) Player.Frame();
            }
            finally
            {
                Time.timeScale = 1f;
            }
            Assert.False(appearing.IsAppearing());
            Assert.Equal(new Vector3(25f, 100f, -1f), appearing.transform.localPosition);
        }

        [Fact]
        public void HoldingFire_TheHeroShootsOncePerMissileDelay()
        {
            // Collects every missile under the first child of the hero's parent, inactive ones
            // included. A frame in which any of them turns from not shot to shot is recorded as
            // one firing frame.
            Missile[] missiles = _game.HERO.transform.parent.GetChild(0).gameObject.GetComponentsInChildren<Missile>(true);
            var shotAt = new List<int>();
            Player.KeyDown(KeyCode.X);
            for (int f = 1; f <= 90; f++)
            {
                bool[] before = missiles.Select(m => m.IsShoot()).ToArray();
                Player.Frame();
                if (missiles.Where((m, i) => m.IsShoot() && !before[i]).Any()) shotAt.Add(f);
            }
            Player.KeyUp(KeyCode.X);

            // the delay Hero gives the first stages' missiles
            float delay = UtilitySetting.GetCurrMissileDelay(7, 1) * 0.1f;
            // Over 90 frames (1.5 s) of held X: at least two shots, and at most one per delay plus
            // the first. Gaps, in frames divided by 60, run from the delay to just over one frame
            // more. With a 0.25 s delay that means gaps of 15 or 16 frames and at most 7 shots.
            Assert.InRange(shotAt.Count, 2, 1.5f / delay + 1);
            Assert.All(shotAt.Skip(1).Zip(shotAt, (b, a) => (b - a) / 60f), gap => Assert.InRange(gap, delay, delay + 1.01f / 60f));
        }

        [Fact]
        public void StageScrollView_ResetAgainAndAgain_OneSelectionPerCentering()
        {
            // A StageScrollView assembled by hand: a panel on it, and a grid child carrying a
            // UICenterOnChild. Initialize then gets a callback that counts selections.
            StageScrollView stages = new GameObject("Stages").AddComponent<StageScrollView>();
            stages.gameObject.AddComponent<UIPanel>();
            stages._grid = new GameObject("Grid").AddComponent<UIGrid>();
            stages._grid.transform.SetParent(stages.transform);
            UICenterOnChild center = stages._grid.gameObject.AddComponent<UICenterOnChild>();
            int selected = 0;
            stages.Initialize(i => selected++);
            // Reset twice before any centering. One Recenter must then call the callback exactly
            // once, not once per reset.
            stages.ResetSelectCellObj();
            stages.ResetSelectCellObj();

            center.Recenter();

            Assert.Equal(1, selected);
        }

        static void near(Vector3 expected, Missile m)
        {
            Assert.True((m.transform.localPosition - expected).magnitude < 1f, "at " + m.transform.localPosition + ", expected " + expected);
        }

        // An enemy missile of this kind and pattern, shot at the hero as Enemy.ShootMissile shoots it through its missile manager.
        static Missile shoot<T>(int pattern, float x, float y, float hostDir = 1f, int index = 0) where T : Missile
        {
            // A bare missile object with an Effect child, set up from the missile row its pattern
            // row names. Speed is MissileSpeed_i × 100, and it is fired as the boss's from (x, y)
            // toward the hero's current position, with the pattern's Direction_b.
            GameObject go = new GameObject("Shot");
            new GameObject("Effect").transform.SetParent(go.transform);
            LowData.MissilePatternLowData.DataInfo p = LowData._missilePatternLowData.DataInfoDic[pattern];
            LowData.MissileLowData.DataInfo m = LowData._missileLowData.DataInfoDic[p.MissileIndex_i];
            T missile = go.AddComponent<T>();
            missile.Initialize(E_HOST_TYPE.BOSS, m.MissileSpeed_i * 100, pattern, 1f, false, 0, m.MissileType_b);
            missile.Shoot(index, new Vector3(x, y, 0f), GameManager.Instance.HERO.transform.localPosition, hostDir, m.MissileSpeed_i * 100, p.Direction_b);
            return missile;
        }

        static bool once(int pattern)
        {
            LowData.MissilePatternLowData.DataInfo p = LowData._missilePatternLowData.DataInfoDic[pattern];
            // A FLY_SENJING pattern whose missile type is not NONE_LIVE. schedule records it
            // through GetIsShootOnce, the count check expects one shot, and the delay check gives
            // it one frame.
            return p.Direction_b == (int)LowData.MissilePatternLowData.E_MISSILE_PATTERN_DIRECTION.FLY_SENJING && LowData._missileLowData.DataInfoDic[p.MissileIndex_i].MissileType_b != (int)LowData.MissileLowData.E_LLOW_MISSILE_TYPE.NONE_LIVE;
        }

        // Runs an attack order from its start until done; each shot as (pattern, seconds after the one before), read as Boss.updateBossShoot reads it.
        static List<KeyValuePair<int, float>> schedule(MOVEATTACKOrder o)
        {
            var shots = new List<KeyValuePair<int, float>>();
            // Restarts the order and steps frames until it reports shooting done, giving up after
            // 2,999 frames (about 50 s). The once flag and pattern are read before each frame, so
            // a once shot is filed under the pattern current when its frame began; a regular shot
            // takes the pattern current after. Each stored value is the frame number divided by
            // 60, counted from the start, and the caller takes differences.
            o.InitiateACTION();
            for (int f = 1; !o.GetIsShootingDone() && f < 3000; f++)
            {
                bool shootOnce = o.GetIsShootOnce();
                int p = o.GetCurrentMissilePatternIndex();
                Player.Frame();
                if (shootOnce || o.GetIsCurrShootNow())
                {
                    shots.Add(new KeyValuePair<int, float>(shootOnce ? p : o.GetCurrentMissilePatternIndex(), f / 60f));
                }
            }
            return shots;
        }
    }
}
